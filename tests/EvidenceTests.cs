/*
 * Tests for the evidence screen, where completed levels unlock slots out of 7. Opening the screen
 * stores the count and sends one achievement action when the count grew, and a newly unlocked slot
 * plays an appearance effect. Hovering a slot shows its title popup above it, and back closes
 * both.
 */
using System.Linq;
using ni.controls;
using ni.debug;
using ni.events;
using ni.apps;
using ni.game.based;
using ni.game.based.events;
using ni.game.based.text;
using ni.game.based.ui;
using ni.leaderboard;
using ni.ui;
using rescueteam.logic;
using rescueteam.ui;
using UnityEngine;
using Xunit;

namespace rescueteam.tests
{
	public class EvidenceTests : World
	{
		/// <summary>
		/// Counts ActionEvents whose action is achiev_recieved, through the listener registered in
		/// the constructor.
		/// </summary>
		private int myAchievements;

		public EvidenceTests()
		{
			listeners.registerListener<ActionEvent>((evt) =>
			{
				if (evt.ACTION == "achiev_recieved")
				{
					myAchievements++;
				}
			});
		}

		private static MeshAnimatorObject effect(EvidenceWindow window, int index)
		{
			return window.getChildByName<MeshAnimatorObject>("appearanceEffect" + index);
		}

		[Fact]
		public void evidenceShowsTheUnlockedSlotsWithTheirEffectAndClosesOnBack()
		{
			completeLevels(1, 24);
			var window = new EvidenceWindowFabric().create();

			Assert.Equal("3/7", window.getChildByName<TextObjectTMP>("evidenceCounterText").text);
			Assert.Equal(3f / 7, window.getChildByName<NIProgressbarMesh>("evidencesProgress").value, 4);
			Assert.Equal(1, myAchievements);
			// The unlocked count is written to storage under the user's key.
			Assert.Equal(3, storage.readKey(UserUtil.getUserId() + "_EVIDENCE_COUNT"));
			Assert.True(RescueTeamLogicHelper.isEvidenceWasShown(2));
			Assert.False(RescueTeamLogicHelper.isEvidenceWasShown(3));
			// The effect rises from 0 to 0.12 within 0.5 s, holds there through 4.5 s, and is down
			// to 0.06 a quarter second later.
			Assert.Equal(0f, effect(window, 2).alpha);
			W.advanceTime(0.5f);
			Assert.Equal(0.12f, effect(window, 2).alpha, 4);
			W.advanceTime(4f);
			Assert.Equal(0.12f, effect(window, 2).alpha, 4);
			W.advanceTime(0.25f);
			Assert.Equal(0.06f, effect(window, 2).alpha, 4);

			var slot = window.getChildByName<MeshAnimatorObject>("evidenceTag1");
			slot.transform.position = new Vector3(1, 2, 3);
			slot.hoverEnter();
			var popup = log.gameObjects.OfType<MapInfoPopup>().Last();
			Assert.Equal("%evidence_title1%", popup.text);
			// The popup sits one unit above the slot: y 2 + 1 = 3.
			Assert.Equal(3f, popup.transform.position.y);
			Assert.True(popup.isActiveDeeply());
			slot.hoverLeave();
			Assert.False(popup.isActiveDeeply());

			slot.hoverEnter();
			window.getChildByName<NIButtonMesh>("BackButton").press();
			Assert.True(window.isDestroyed);
			// Closing resets the running effect to 0 and hides the popup that was open.
			Assert.Equal(0f, effect(window, 2).alpha);
			Assert.False(popup.isActiveDeeply());
		}

		[Fact]
		public void effectAndAchievementComeOnlyWhenTheCountGrows()
		{
			completeOnly(11, 23);
			var first = new EvidenceWindowFabric().create();
			Assert.Equal("2/7", first.getChildByName<TextObjectTMP>("evidenceCounterText").text);
			// With two slots unlocked, the effects of slots 0 and 2 start at 0 while slot 1's
			// stays at 1.
			Assert.Equal(0f, effect(first, 0).alpha);
			Assert.Equal(1f, effect(first, 1).alpha);
			Assert.Equal(0f, effect(first, 2).alpha);
			first.destroy();

			var again = new EvidenceWindowFabric().create();
			// Reopening with the same count replays no effect and sends no second achievement.
			Assert.Equal(1f, effect(again, 0).alpha);
			Assert.Equal(1, myAchievements);
			again.destroy();

			completeOnly(11, 23, 37);
			var grown = new EvidenceWindowFabric().create();
			// Level 37 adds a slot, so slot 3 gets a fresh effect and the achievement count grows
			// to 2.
			Assert.Equal(1f, effect(grown, 2).alpha);
			Assert.Equal(0f, effect(grown, 3).alpha);
			Assert.Equal(2, myAchievements);
		}
	}
}
