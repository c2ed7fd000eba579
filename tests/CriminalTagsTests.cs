/*
 * Tests for the criminal tags screen, opened through its fabric. Tags are marked found in storage
 * before opening, and the counter and progress bar show how many of 8 are found. Each newly found
 * tag's cover fades away once; a reopened screen hides the covers already shown instead.
 */
using ni.apps;
using ni.controls;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.leaderboard;
using rescueteam.logic;
using rescueteam.ui;
using Xunit;

namespace rescueteam.tests
{
	public class CriminalTagsTests : World
	{
		private static void findTags(params int[] indices)
		{
			foreach (int index in indices)
			{
				// Marks the tag at this index as found for the current user.
				storage.writeKey(UserUtil.getUserId() + "_CRIMINAL_TAG_FOUND" + index, 1);
			}
		}

		private static MeshAnimatorObject cover(CriminalTagsWindow window, int index)
		{
			return window.getChildByName<MeshAnimatorObject>("criminalTag" + index);
		}

		[Fact]
		public void foundTagsAreCountedAndANewOneAnimatesOnce()
		{
			findTags(0, 2, 5);
			var window = new CriminalTagsWindowFabric().create();

			Assert.Equal("3/8", window.getChildByName<TextObjectTMP>("criminalTagsCounterText").text);
			// 3 found of 8 gives 0.375.
			Assert.Equal(0.375f, window.getChildByName<NIProgressbarMesh>("criminalTagsProgress").value);
			Assert.True(RescueTeamLogicHelper.isCriminalTagWasShown(5));
			Assert.False(RescueTeamLogicHelper.isCriminalTagWasShown(1));
			W.advanceTime(1f);
			// After 1 s the cover of found tag 2 is down to 0.125, while unfound tag 1 keeps its
			// opaque cover.
			Assert.Equal(0.125f, cover(window, 2).alpha, 4);
			Assert.Equal(1f, cover(window, 1).alpha);
			W.advanceTime(1f);
			Assert.Equal(0f, cover(window, 5).alpha);
			window.destroy();

			var again = new CriminalTagsWindowFabric().create();
			// Tag 2 was shown at the first opening, so its cover is now inactive rather than
			// animated, and its alpha stays at 1.
			Assert.False(cover(again, 2).isActiveDeeply());
			Assert.True(cover(again, 1).isActiveDeeply());
			W.advanceTime(1f);
			Assert.Equal(1f, cover(again, 2).alpha);
		}

		[Fact]
		public void closingFinishesTheTweenAndNoTagCountsZero()
		{
			var empty = new CriminalTagsWindowFabric().create();
			Assert.Equal("0/8", empty.getChildByName<TextObjectTMP>("criminalTagsCounterText").text);
			W.advanceTime(1f);
			// With nothing found, cover 0 stays opaque.
			Assert.Equal(1f, cover(empty, 0).alpha);
			empty.destroy();

			findTags(3);
			var window = new CriminalTagsWindowFabric().create();
			W.advanceTime(0.5f);
			window.getChildByName<NIButtonMesh>("BackButton").press();
			// Half a second into the fade, pressing back ends it at its final alpha of 0.
			Assert.Equal(0f, cover(window, 3).alpha);
		}
	}
}
