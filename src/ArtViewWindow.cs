/*
 * Shows a screen-covering picture that closes on a click. setPicturePath stores the sprite path,
 * then run pops the picture in. Mouse-ups are ignored while myBlock is set, and only that
 * animation's callback clears it, so the window cannot close mid-appear.
 */
using UnityEngine;
using ni.ui;
using ni.events;
using ni.game.based.events;
using ni.game.based;
using ni.utils;
using ni.utils.profile;
using ni.utils.str;
using ni;

namespace rescueteam.ui
{
	public class ArtViewWindow:UIWindowBaseObject
	{
		/// <summary>
		/// Starts true so clicks before run's animation ends do nothing. It is set again before
		/// destroy so a second mouse-up is ignored.
		/// </summary>
		private bool myBlock = true;
		private Str myPicturePath;

		protected override void onCreated()
		{
			base.onCreated();

			Vector3 sizeInWorld = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
			setWindowSize(new Vector2(sizeInWorld.x*2, sizeInWorld.y*2));

			registerHoverCollider(gameObject.GetComponent<Collider>());
		}


		protected override void onMouseUp(bool isRButton = false)
		{
			if (myBlock)
			{
				return;
			}

			myBlock = true;

			destroy();
		}


		public void setPicturePath(Str path)
		{
			myPicturePath = path;
		}


		public void run(VoidDelegate complete = null)
		{
			var picture = this.getChildByName<SpriteObject>("picture");
			if (picture != null)
			{
				picture.setSprite(myPicturePath);

				EffectsUtil.actionPopupAppear(picture, picture.transform.localPosition, () =>
				{
				    myBlock = false;
				    if (complete != null)
				    {
				        complete.Invoke();
				    }
				});
			}
		}
	}
}
