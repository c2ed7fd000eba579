/*
 * Shows a popup for a found criminal-tags item with fixed title texts, one at a time. A
 * CriminalTagsFoundEvent opens it only when it is not already shown, the player is not in an
 * attraction and no tutorial is active. It then pauses the manuscript engine and marks the player
 * in attraction. cancelShow reverses those steps and is reached from the OK button, a
 * levelCompleted action or destruction. onShow runs the grow-and-rise animation, and onHide aborts
 * it.
 */
using ni.events;
using ni.controls;
using ni.game.based;
using ni.game.based.events;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.tutorial;
using ni.manuscript;
using ni.ui;
using ni.utils.math;
using UnityEngine;
using ni;
using ni.utils.str;
using ni.utils;

namespace rescueteam.ui
{
	public class CriminalTagsFoundWindow:UIWindowBaseObject
	{
		/// <summary>
		/// Public and static, so there is one flag for all instances and other code can read it. It
		/// is set after showNow and cleared in cancelShow.
		/// </summary>
		public static bool isWindowShown = false;
		public Vector3 myPositionOffset = Vector3.zero;
		
		private Tween myTween1, myTween2;
		private IListenerHolder myActionEventListenerHolder;
		private IListenerHolder myCriminalTagsFoundEventListenerHolder;
		private NIButtonMesh myOkButton;

		protected override void onCreated()
		{
			base.onCreated();
			
			myActionEventListenerHolder = listeners.registerListener<ActionEvent>((evt) => 
			{
				switch (evt.ACTION)
				{
					case "levelCompleted":
						{
							// Deferred by a zero-delay timer job, so the hide happens outside the
							// event callback.
							TimerUtil.schedule(0, new VoidDelegate(() =>
							{
								cancelShow(); //Скрываем плашку если GameLogicDone раньше наступил чем открытие плашки закончилась.
							}), "CancelShowCraftCompleteWindowJob", false, 0);
							break;
						}
					default:
						{
							break;
						}
				}
			});

			myCriminalTagsFoundEventListenerHolder = listeners.registerListener<CriminalTagsFoundEvent>((evt) =>
			{
				// If any check fails the event is ignored and nothing about it is kept.
				if (isWindowShown == false && PlayerStateUtil.isInAttraction() == false && TutorialManager.isTutorialActive() == false)
				{ 
					ManuscriptEngine.allowExecution(false);

					PlayerStateUtil.setInAttraction(true);

					// These text objects and the OK button are looked up directly on this window,
					// not inside a chosen layout child.
					var titleWindowText = this.getChildByName<TextObjectTMP>("WindowTitleText");
					var titleText = this.getChildByName<TextObjectTMP>("TitleText");

					myOkButton = this.getChildByName<NIButtonMesh>("OkButton");

					// Fixed localisation keys, so every found event shows the same title and
					// description.
					titleWindowText.setText("%rare_plant_found%");
					titleText.setText("%Collectible_desc_collector%");

					if (myOkButton != null)
					{
						myOkButton.addListener((ib) => 
						{
							cancelShow();
						});
					}

					showNow();

					isWindowShown = true;
				}
			});

			// Releases the attraction and manuscript locks if they are still held, destroys both
			// tweens and unregisters both listeners.
			addDestroyHandler(() => 
			{
				cancelShow();

				if (myTween1 != null)
				{
					myTween1.destroy();
				}

				if (myTween2 != null)
				{
					myTween2.destroy();
				}

				myActionEventListenerHolder.unlisten();
				myCriminalTagsFoundEventListenerHolder.unlisten();
			});
		}

		private void setupIconsForThree(DisplayObject chosenOne, CraftCompletedEvent evt)
		{
			var iconPart0 = chosenOne.getChildByName<MeshAnimatorObject>("Icon0");
			if (iconPart0 != null)
			{
				Str iconName = LogicHelper.getIcon2Name(evt.myPartNames[0].A());
				iconPart0.setMesh(iconName);
			}

			var iconPart1 = chosenOne.getChildByName<MeshAnimatorObject>("Icon1");
			if (iconPart1 != null)
			{
				Str iconName = LogicHelper.getIcon2Name(evt.myPartNames[1].A());
				iconPart1.setMesh(iconName);
			}

			var iconPart2 = chosenOne.getChildByName<MeshAnimatorObject>("Icon2");
			if (iconPart2 != null)
			{
				Str iconName = LogicHelper.getIcon2Name(evt.myPartNames[2].A());
				iconPart2.setMesh(iconName);
			}

			var iconResult = chosenOne.getChildByName<MeshAnimatorObject>("Icon3");
			if (iconResult != null)
			{
				Str icon = LogicHelper.getIcon2Name(evt.myResultName);
				iconResult.setMesh(icon);
			}
		}

		private void setupIconsForFour(DisplayObject chosenOne, CraftCompletedEvent evt)
		{
			var iconPart0 = chosenOne.getChildByName<MeshAnimatorObject>("Icon0");
			if (iconPart0 != null)
			{
				Str iconName = LogicHelper.getIcon2Name(evt.myPartNames[0].A());
				iconPart0.setMesh(iconName);
			}

			var iconPart1 = chosenOne.getChildByName<MeshAnimatorObject>("Icon1");
			if (iconPart1 != null)
			{
				Str iconName = LogicHelper.getIcon2Name(evt.myPartNames[1].A());
				iconPart1.setMesh(iconName);
			}

			var iconPart2 = chosenOne.getChildByName<MeshAnimatorObject>("Icon2");
			if (iconPart2 != null)
			{
				Str iconName = LogicHelper.getIcon2Name(evt.myPartNames[2].A());
				iconPart2.setMesh(iconName);
			}

			var iconPart3 = chosenOne.getChildByName<MeshAnimatorObject>("Icon3");
			if (iconPart3 != null)
			{
				Str iconName = LogicHelper.getIcon2Name(evt.myPartNames[3].A());
				iconPart3.setMesh(iconName);
			}
			
			var iconResult = chosenOne.getChildByName<MeshAnimatorObject>("Icon4");
			if (iconResult != null)
			{
				Str icon = LogicHelper.getIcon2Name(evt.myResultName);
				iconResult.setMesh(icon);
			}
		}

		protected override void onShow()
		{
			// The starting scale of 0.6 equals the first tween's start value.
			transform.localScale = new Vector3(0.6f, 0.6f, transform.localScale.z);
			TransformUtil.setPositionOffsetZ(transform, -0.3f);

			if (myTween1 == null)
			{
				// Created on the first show only; later shows rerun the same objects. Scale goes
				// from 0.6 to 1.06 with ease-out, then from 1.06 to 1 with ease-in.
				Tween tween1 = new TweenVO(0.5f, 0.6f, 1.06f, new TweenEase(TweenEase.easeOutQuad), new TweenUpdater((object value) => 
				{
					float f = (float)value;
					transform.localScale = new Vector3(f, f, transform.localScale.z);
				}));

				Tween tween2 = new TweenVO(0.1f, 1.06f, 1f, new TweenEase(TweenEase.easeInQuad), new TweenUpdater((object value) => 
				{
					float f = (float)value;
					transform.localScale = new Vector3(f, f, transform.localScale.z);
				}));

				myTween1 = new TweenQueue(new Tween[] { tween1, tween2 });
			}

			myTween1.run();
			TweenUtil.add(myTween1);

			if (myTween2 == null)
			{
				// Raises the window from myPositionOffset.y - 0.3 to myPositionOffset.y,
				// overwriting localPosition on each step.
				myTween2 = new TweenVO(0.5f, -0.3f, 0, null, new TweenUpdater((object value) => 
				{
					float f = (float)value;
					transform.localPosition = new Vector3(myPositionOffset.x, myPositionOffset.y + f, myPositionOffset.z);
				}));
			}

			myTween2.run();
			TweenUtil.add(myTween2);
		}

		/// <summary>
		/// Stops both animations if the window hides before they finish, and re-enables the OK
		/// button.
		/// </summary>
		protected override void onHide()
		{
			if (myTween1 != null)
			{
				TweenUtil.abort(myTween1);
			}

			if (myTween2 != null)
			{
				TweenUtil.abort(myTween2);
			}
			
			if (myOkButton != null)
			{
				myOkButton.setEnabled(true);
			}
		}

		/// <summary>
		/// Guarded by isWindowShown, so only the first of several calls hides the window and
		/// releases the locks.
		/// </summary>
		public void cancelShow()
		{
			if (isWindowShown)
			{
				hideNow();

				isWindowShown = false;

                PlayerStateUtil.setInAttraction(false); 
				
				ManuscriptEngine.allowExecution(true);
			}
		}
	}
	
    /// <summary>
    /// Carries the found tags' name; the constructor stores only that and not the bool.
    /// </summary>
    public class CriminalTagsFoundEvent : AbstractEvent
    {
		public Str  myCriminalTagsName;

		public CriminalTagsFoundEvent(Str criminalTagsName, bool isPlant)
		{
			myCriminalTagsName = criminalTagsName;
		}
    }
}
