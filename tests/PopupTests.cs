/*
 * Tests for the two popups the boot manager keeps: the craft result and the criminal tag found
 * window. Each test starts a boot manager in the constructor and finds the popups under it by
 * type. Events show the popups, and while one shows, scripts are paused and the player is held in
 * attraction. OK, a completed level or destroying the popup releases both. Popups are dropped
 * while the tutorial runs, while the player is already held, or while the tag found popup is open.
 */
using System.Linq;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.manuscript;
using ni.sound;
using ni.utils.math;
using ni.utils.str;
using rescueteam.ui;
using Xunit;

namespace rescueteam.tests
{
	public class PopupTests : World
	{
		private readonly RescueTeamBootManager myBoot;

		public PopupTests()
		{
			myBoot = start();
		}

		private CraftCompleteWindow craft
		{
			get { return existing<CraftCompleteWindow>(myBoot).Single(); }
		}

		private CriminalTagsFoundWindow tagFound
		{
			get { return existing<CriminalTagsFoundWindow>(myBoot).Single(); }
		}

		private static void sendCraft(string result, params string[] parts)
		{
			// Each part is paired with a count of 1 to build the event's part list.
			var partNames = parts.Select((part) => new N<Str, int>(Str.create(part), 1)).ToList();
			events.send(new CraftCompletedEvent(Str.create(result), partNames));
		}

		private static string mesh(DisplayObject layout, string icon)
		{
			return layout.getChildByName<MeshAnimatorObject>(icon).mesh.ToString();
		}

		/// <summary>OK hides the pop-up and releases the attraction and the scripts; a second OK does nothing.</summary>
		private static void assertOkClosesOnce(DisplayObject popup, NIButtonMesh ok)
		{
			ok.press();
			Assert.False(popup.isActiveDeeply());
			Assert.False(PlayerStateUtil.isInAttraction());
			Assert.True(ManuscriptEngine.isExecutionAllowed());
			// The player is held again by hand, so a second press that released the player would
			// show.
			PlayerStateUtil.setInAttraction(true);
			ok.press();
			Assert.True(PlayerStateUtil.isInAttraction());
		}

		[Fact]
		public void craftCompleteShowsThreePartsAndClosesOnOk()
		{
			sendCraft("radio", "floppy", "topcube", "antenna");

			// Three parts pick the three layout. Its icons are the parts, then the result, each
			// with the ico2 suffix, and its texts come from the result's keys.
			var three = craft.getChildByName<DisplayObject>("three");
			Assert.True(craft.isActiveDeeply());
			Assert.True(three.isActiveDeeply());
			Assert.False(craft.getChildByName<DisplayObject>("four").isActiveDeeply());
			Assert.Equal(new[] { "floppyico2", "topcubeico2", "antennaico2", "radioico2" }, new[] { "Icon0", "Icon1", "Icon2", "Icon3" }.Select((icon) => mesh(three, icon)));
			Assert.Equal("%radio_crafted_label%", three.getChildByName<TextObjectTMP>("TitleText").text);
			Assert.Equal("%radio_crafted_desc%", three.getChildByName<TextObjectTMP>("DescriptionText").text);
			// While shown, the popup pauses scripts and holds the player in attraction.
			Assert.False(ManuscriptEngine.isExecutionAllowed());
			Assert.True(PlayerStateUtil.isInAttraction());

			// The popup starts at scale 0.6, overshoots to 1.06 at 0.5 s and settles at 1 by 0.6
			// s, without moving vertically.
			Assert.Equal(0.6f, craft.transform.localScale.x);
			W.advanceTime(0.5f);
			Assert.Equal(1.06f, craft.transform.localScale.x, 4);
			Assert.Equal(0f, craft.transform.localPosition.y);
			W.advanceTime(0.1f);
			Assert.Equal(1f, craft.transform.localScale.x, 4);

			assertOkClosesOnce(craft, three.getChildByName<NIButtonMesh>("OkButton"));
		}

		[Fact]
		public void craftCompleteTakesTheFourPartLayoutAndClosesOnLevelCompleted()
		{
			sendCraft("kit", "box", "packet", "radio", "watering");

			var four = craft.getChildByName<DisplayObject>("four");
			Assert.False(craft.getChildByName<DisplayObject>("three").isActiveDeeply());
			// Four parts pick the four layout, with five icons and the result last.
			Assert.Equal(new[] { "boxico2", "packetico2", "radioico2", "wateringico2", "kitico2" }, new[] { "Icon0", "Icon1", "Icon2", "Icon3", "Icon4" }.Select((icon) => mesh(four, icon)));

			// levelCompleted closes the popup only on the next time step, hence the zero-length
			// advance.
			events.send("levelCompleted");
			Assert.True(craft.isActiveDeeply());
			W.advanceTime(0);
			Assert.False(craft.isActiveDeeply());
			Assert.True(ManuscriptEngine.isExecutionAllowed());
		}

		[Fact]
		public void tagFoundShowsItsTextsAndClosesOnOk()
		{
			events.send(new CriminalTagsFoundEvent(Str.create("tag"), false));

			Assert.True(tagFound.isActiveDeeply());
			Assert.Equal("%rare_plant_found%", tagFound.getChildByName<TextObjectTMP>("WindowTitleText").text);
			Assert.Equal("%Collectible_desc_collector%", tagFound.getChildByName<TextObjectTMP>("TitleText").text);
			Assert.False(ManuscriptEngine.isExecutionAllowed());
			Assert.True(PlayerStateUtil.isInAttraction());
			W.advanceTime(0.6f);
			// The tag found popup grows in too and is at full scale by 0.6 s.
			Assert.Equal(1f, tagFound.transform.localScale.x, 4);

			assertOkClosesOnce(tagFound, tagFound.getChildByName<NIButtonMesh>("OkButton"));
		}

		[Fact]
		public void tagFoundKeepsTheCraftPopupOutAndClosesOnLevelCompleted()
		{
			events.send(new CriminalTagsFoundEvent(Str.create("tag"), false));
			sendCraft("radio", "floppy", "topcube", "antenna");
			// While the tag found popup is open, a craft result is dropped.
			Assert.False(craft.isActiveDeeply());

			events.send("levelCompleted");
			Assert.True(tagFound.isActiveDeeply());
			W.advanceTime(0);
			Assert.False(tagFound.isActiveDeeply());
			Assert.False(PlayerStateUtil.isInAttraction());
		}

		[Fact]
		public void popupsAreDroppedWhileBlocked()
		{
			// With the tutorial flag on, both events are ignored.
			W.fieldData.getVariable(SystemStrings.str_IsTutorialActive).setValue(1);
			sendCraft("radio", "floppy", "topcube", "antenna");
			events.send(new CriminalTagsFoundEvent(Str.create("tag"), false));
			Assert.False(craft.isActiveDeeply());
			Assert.False(tagFound.isActiveDeeply());
			W.fieldData.getVariable(SystemStrings.str_IsTutorialActive).setValue(0);

			// With the player already held, a craft result is dropped and scripts stay allowed.
			PlayerStateUtil.setInAttraction(true);
			sendCraft("radio", "floppy", "topcube", "antenna");
			Assert.False(craft.isActiveDeeply());
			Assert.True(ManuscriptEngine.isExecutionAllowed());
		}

		[Fact]
		public void popupsDestroyedWhileOpenReleaseThePlayer()
		{
			sendCraft("radio", "floppy", "topcube", "antenna");
			// Destroying an open popup still releases the player and the scripts.
			craft.destroy();
			Assert.False(PlayerStateUtil.isInAttraction());
			Assert.True(ManuscriptEngine.isExecutionAllowed());
			events.send(new CriminalTagsFoundEvent(Str.create("tag"), false));
			tagFound.destroy();
			Assert.False(PlayerStateUtil.isInAttraction());

			// A second start makes its own popups, which show and close as before.
			var boot = start();
			events.send(new CriminalTagsFoundEvent(Str.create("tag"), false));
			var newTagFound = existing<CriminalTagsFoundWindow>(boot).Single();
			Assert.True(newTagFound.isActiveDeeply());
			newTagFound.getChildByName<NIButtonMesh>("OkButton").press();
			sendCraft("radio", "floppy", "topcube", "antenna");
			var newCraft = existing<CraftCompleteWindow>(boot).Single();
			Assert.True(newCraft.isActiveDeeply());
			newCraft.destroy();
		}
	}
}
