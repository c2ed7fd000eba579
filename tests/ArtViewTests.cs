/*
 * Tests for the picture viewer. It opens sized to the screen and grows its picture in over a short
 * effect. Clicks are ignored until that effect has ended and its run callback has fired; the next
 * click after that closes the window, once.
 */
using ni.game.based;
using ni.utils.str;
using rescueteam.ui;
using Xunit;

namespace rescueteam.tests
{
	public class ArtViewTests : World
	{
		/// <summary>
		/// Counts calls of the callback passed to run, over every window this test instance shows.
		/// </summary>
		private int myCompleted;

		private ArtViewWindow show(string picture)
		{
			var window = BaseObject.createObject<ArtViewWindow>();
			window.setPicturePath(Str.create(picture));
			window.run(() =>
			{
				myCompleted++;
			});
			return window;
		}

		[Fact]
		public void pictureAppearsAndAClickAfterTheEffectClosesIt()
		{
			var window = show("art1");

			// 2 × 5 × 1920/1080 ≈ 17.778, the height of 10 widened by a 1920×1080 aspect.
			Assert.Equal(2 * 5f * 1920 / 1080, window.windowSize.x, 3);
			Assert.Equal(10f, window.windowSize.y, 3);
			var picture = window.getChildByName<SpriteObject>("picture");
			Assert.Equal("art1", picture.sprite.ToString());
			W.advanceTime(0.15f);
			Assert.InRange(picture.transform.localScale.x, 0.5f, 0.9f);
			// At 0.15 s the effect is still running, so this click neither closes the window nor
			// completes it.
			window.mouseUp();
			Assert.False(window.isDestroyed);
			Assert.Equal(0, myCompleted);

			W.advanceTime(0.2f);
			Assert.Equal(1, myCompleted);
			Assert.Equal(1f, picture.transform.localScale.x);
			window.mouseUp();
			Assert.True(window.isDestroyed);
		}

		[Fact]
		public void eachPictureClosesOnlyOnce()
		{
			int closed = 0;
			var first = show("art1");
			first.addDestroyHandler(() =>
			{
				closed++;
			});
			W.advanceTime(1f);
			first.mouseUp();
			// A click on the already destroyed window must not fire its destroy handler again.
			first.mouseUp();
			W.advanceTime(1f);

			var second = show("art2");
			// Clicked during its effect, the second picture stays open until the later click.
			second.mouseUp();
			W.advanceTime(1f);
			second.mouseUp();
			Assert.Equal(1, closed);
			Assert.Equal(2, myCompleted);
			Assert.True(second.isDestroyed);
			Assert.Equal("art2", second.getChildByName<SpriteObject>("picture").sprite.ToString());
		}
	}
}
