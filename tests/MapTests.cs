/*
 * Tests for the level map opened by the boot manager's start. They cover the texts and buttons it
 * fills from progress and coins, and the level popup and bonus tooltip, which live under W's UI
 * canvas. They also cover the rules that open the corner buttons, the tutorial flag that hides
 * popups, and how resizing, reactivation and destroy lay out and release the map.
 */
using System.Linq;
using ni.apps;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.leaderboard;
using ni.sound;
using ni.ui;
using ni.utils.str;
using rescueteam.patterns;
using rescueteam.ui;
using UnityEngine;
using Xunit;

namespace rescueteam.tests
{
	public class MapTests : World
	{
		private static RescueTeamMapWindow openMap()
		{
			// start returns the boot manager, and the map is its child named RescueTeamMapWindow.
			return start().getChildByName<RescueTeamMapWindow>("RescueTeamMapWindow");
		}

		private static MapInfoPopup levelPopup()
		{
			// Exactly one level popup is expected under the canvas; Single throws if there are
			// none or several.
			return existing<MapInfoPopup>(W.gameField.getUICanvas(), "MapInfoPopup").Single();
		}

		private static BonusButtonInfoPopup tooltip()
		{
			return existing<BonusButtonInfoPopup>(W.gameField.getUICanvas()).Single();
		}

		[Fact]
		public void startOpensTheMapAndThePopupsWaitHidden()
		{
			var boot = start();

			// start also stores the boot manager in W.bootManager.
			Assert.Same(boot, W.bootManager);
			Assert.True(existing<RescueTeamMapWindow>(boot).Single().isActiveDeeply());
			var craft = existing<CraftCompleteWindow>(boot).Single();
			var tagFound = existing<CriminalTagsFoundWindow>(boot).Single();
			Assert.False(craft.isActiveDeeply());
			Assert.False(tagFound.isActiveDeeply());

			// The tag found popup shows on its event alone; OK then closes it again.
			ni.events.events.send(new CriminalTagsFoundEvent(Str.create("tag"), false));
			Assert.True(tagFound.isActiveDeeply());
			tagFound.getChildByName<NIButtonMesh>("OkButton").press();
		}

		[Fact]
		public void mapShowsTheProgressAndPlaysTheLevelToPlayOnce()
		{
			completeLevels(1, 24);
			storage.writeKey(UserUtil.getUserId() + "_COINS", 1250);
			var map = openMap();

			// With 24 levels passed, the info text and the coin count are filled in when the map
			// opens.
			Assert.Equal("Levels passed: 24 of 65", map.getChildByName<TextObjectTMP>("InfoText").text);
			Assert.Equal("1250", map.getChildByName<TextObjectTMP>("ShopPointsText").text);

			var shop = map.getChildByName<NIButtonMesh>("ShopButton");
			shop.transform.position = new Vector3(3, 4, 0);
			shop.hoverEnter();
			Assert.Equal("%shop_title%", tooltip().text);
			// The tooltip sits two units below the hovered button, y 4 − 2 = 2, and the map's
			// scrolling stays locked while it shows.
			Assert.Equal(2f, tooltip().transform.position.y);
			Assert.True(map.isScrollLocked);
			shop.hoverLeave();
			Assert.False(tooltip().isActiveDeeply());
			Assert.False(map.isScrollLocked);

			var levelButton = map.getChildByName<NIButtonMesh>("PlayLevelButton25");
			// Level 25 is the first one not passed after 24, so it carries the blue selector and
			// the open icon.
			Assert.Single(existing<MeshAnimatorObject>(levelButton, "blueselector"));
			Assert.Equal("mapico0", levelButton.mesh.ToString());
			levelButton.hoverEnter();
			Assert.Equal("25", levelPopup().text);
			levelButton.transform.localPosition = new Vector3(2, 1, 0);
			// The popup follows the moved button on the next time step: x 2 and y 1 + 0.65 = 1.65.
			W.advanceTime(0.1f);
			Assert.Equal(2f, levelPopup().transform.position.x);
			Assert.Equal(1.65f, levelPopup().transform.position.y, 3);

			var play = map.getChildByName<NIButtonMesh>("PlayButton");
			// Pressing play twice loads level 25 only once, and after the first press the shop and
			// level buttons are disabled.
			play.press();
			play.press();
			Assert.Equal(new[] { "25" }, W.loadingManager.loadedLevels);
			Assert.False(shop.isEnabled);
			Assert.False(levelButton.isEnabled);
		}

		/// <summary>
		/// The shop opens between 8 and 9 completed levels, evidence between 9 and 19, and criminal
		/// tags between 19 and 50; in extra mode, 3 completed levels already open the shop and
		/// evidence but not criminal tags.
		/// </summary>
		[Theory]
		[InlineData(8, false, false, false, false)]
		[InlineData(9, false, true, false, false)]
		[InlineData(19, false, true, true, false)]
		[InlineData(50, false, true, true, true)]
		[InlineData(3, true, true, true, false)]
		public void cornerButtonsOpenByTheirRules(int lastCompleted, bool isExtraMode, bool isShop, bool isEvidence, bool isCriminalTags)
		{
			ni.game.logic.LogicHelper.setProgress(Enumerable.Range(1, lastCompleted), isExtraMode);
			var map = openMap();

			Assert.Equal(isShop, map.getChildByName<NIButtonMesh>("ShopButton").isEnabled);
			Assert.Equal(isEvidence, map.getChildByName<NIButtonMesh>("EvidenceButton").isEnabled);
			// Reactivating the map must keep the same button states.
			map.setActive(true);
			Assert.Equal(isShop, map.getChildByName<NIButtonMesh>("ShopButton").isEnabled);
			Assert.Equal(isEvidence, map.getChildByName<NIButtonMesh>("EvidenceButton").isEnabled);
			var criminalTags = map.getChildByName<NIButtonMesh>("CriminalTagsButton");
			Assert.Equal(isCriminalTags, criminalTags.isEnabled);
			criminalTags.hoverEnter();
			// A locked criminal tags button still shows a tooltip, with the unavailable text.
			Assert.Equal(isCriminalTags ? "%Titletags%" : "%collection_unavailable%", tooltip().text);
		}

		[Fact]
		public void bonusItemsUnlockByLevelInsideTheCameraEdges()
		{
			completeLevels(1, 51);
			var map = openMap();

			var unlocked = map.getChildByName<NIContainer>("ItemsContainer").getChildByName<NIButtonMesh>("BonusButton1");
			// With 51 levels passed, bonus item 1 shows its unlocked icon and tooltip while item 2
			// keeps its locked icon.
			Assert.Equal("tube1icolarge", unlocked.mesh.ToString());
			unlocked.hoverEnter();
			Assert.Equal("%sert_bug1%", tooltip().text);
			Assert.True(tooltip().isActiveDeeply());

			var locked = map.getChildByName<NIContainer>("ItemsContainer").getChildByName<NIButtonMesh>("BonusButton2");
			Assert.Equal("smextraencyclopedialock2ico", locked.mesh.ToString());
			unlocked.hoverLeave();
			locked.hoverEnter();
			// Hovering a locked item shows no tooltip yet still locks scrolling.
			Assert.False(tooltip().isActiveDeeply());
			Assert.True(map.isScrollLocked);

			// The two side containers sit 1.3 units inside the camera's right and left edges.
			Assert.Equal(CameraUtils.getMaxX() - 1.3f, map.getChildByName<NIContainer>("ItemsContainerStandartright").transform.position.x, 3);
			Assert.Equal(CameraUtils.getMinX() + 1.3f, map.getChildByName<NIContainer>("ItemsContainerStandartleft").transform.position.x, 3);
		}

		[Fact]
		public void tutorialHidesThePopupsAndStopsBonusTooltips()
		{
			completeLevels(1, 24);
			var map = openMap();
			var tutorial = W.fieldData.getVariable(SystemStrings.str_IsTutorialActive);
			var levelButton = map.getChildByName<NIButtonMesh>("PlayLevelButton25");
			levelButton.hoverEnter();

			// Turning the tutorial flag on hides the level popup that was already shown and stops
			// hover from showing the tooltip; turning it off lets hover show it again.
			tutorial.setValue(1);
			Assert.False(levelPopup().isActiveDeeply());
			var shop = map.getChildByName<NIButtonMesh>("ShopButton");
			shop.hoverEnter();
			Assert.False(tooltip().isActiveDeeply());

			tutorial.setValue(0);
			shop.hoverEnter();
			Assert.True(tooltip().isActiveDeeply());
		}

		[Fact]
		public void resizeReactivationAndDestroyRelayTheMap()
		{
			completeLevels(1, 24);
			storage.writeKey(UserUtil.getUserId() + "_COINS", 10);
			var map = openMap();
			var logo = map.getChildByName<MeshAnimatorObject>("Logo");
			var levelButton = map.getChildByName<NIButtonMesh>("PlayLevelButton25");
			levelButton.transform.localPosition = new Vector3(5, -3, 0);

			// At 1024×768 the logo is hidden, the background moves to x −5, play sits 1 unit
			// inside the right edge and the text bar spans the camera's width. Back at 1920×1080
			// the logo returns 1.5 units inside the left edge.
			W.resizeScreen(1024, 768);
			Assert.False(logo.isActiveDeeply());
			Assert.Equal(-5f, map.getChildByName<BaseObject>("backgroundContainer").transform.localPosition.x);
			Assert.Equal(CameraUtils.getMaxX() - 1f, map.getChildByName<NIButtonMesh>("PlayButton").transform.position.x, 3);
			Assert.Equal(CameraUtils.getMaxX() - CameraUtils.getMinX(), map.getChildByName<Multiline>("TextBarMultiline").transform.localScale.x, 3);
			W.resizeScreen(1920, 1080);
			Assert.True(logo.isActiveDeeply());
			Assert.Equal(CameraUtils.getMinX() + 1.5f, logo.transform.position.x, 3);

			storage.writeKey(UserUtil.getUserId() + "_COINS", 40);
			// Reactivating the map reads the coins again, so the new value 40 shows.
			map.setActive(true);
			Assert.Equal("40", map.getChildByName<TextObjectTMP>("ShopPointsText").text);

			levelButton.hoverEnter();
			// Destroying the map hides its level popup and unhooks it from the tutorial flag, so a
			// tooltip shown afterwards stays active when the flag is set.
			map.destroy();
			Assert.False(levelPopup().isActiveDeeply());
			tooltip().showPopup(Vector3.zero);
			W.fieldData.getVariable(SystemStrings.str_IsTutorialActive).setValue(1);
			Assert.True(tooltip().isActiveDeeply());
		}
	}
}
