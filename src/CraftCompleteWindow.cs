/*
 * Shows a popup announcing a finished craft, one at a time, with the part icons and the result
 * icon. A CraftCompletedEvent opens it only when no such window is up, the player is not in an
 * attraction and no tutorial is active. It then pauses the manuscript engine, marks the player in
 * attraction and shows itself. cancelShow undoes those steps and is reached from the OK button, a
 * levelCompleted action or destruction. onShow plays a scale overshoot and a rise from below on
 * each show, and onHide aborts both.
 */
using System.Collections.Generic;
using ni.events;
using ni.controls;
using ni.game.based;
using ni.game.based.events;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.tutorial;
using ni.manuscript;
using ni.ui;
using ni.utils.math;
using UnityEngine;
using ni;
using ni.game.logic;
using ni.utils.str;
using ni.utils;

namespace rescueteam.ui
{
	public class CraftCompleteWindow:UIWindowBaseObject
	{
		/// <summary>
		/// Static, so this guard is shared by every instance of this window. It is set after
		/// showNow and cleared only in cancelShow.
		/// </summary>
		private static bool isWindowShown = false;
		public Vector3 myPositionOffset = Vector3.zero;
		
		private Tween myTween1, myTween2;
		private IListenerHolder myActionEventListenerHolder;
		private IListenerHolder myCraftCompletedEventListenerHolder;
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
							// The zero-delay job runs cancelShow from the timer rather than inside
							// the event dispatch.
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

			myCraftCompletedEventListenerHolder = listeners.registerListener<CraftCompletedEvent>((evt) =>
			{
				// All three checks must pass; otherwise the event is dropped and nothing stores
				// it.
				if (isWindowShown == false && PlayerStateUtil.isInAttraction() == false && TutorialManager.isTutorialActive() == false)
				{
					ManuscriptEngine.allowExecution(false);

					PlayerStateUtil.setInAttraction(true);

					var three = this.getChildByName<DisplayObject>("three");
					var four = this.getChildByName<DisplayObject>("four");

					DisplayObject chosenOne = null;
					// Exactly three parts use the 'three' layout. Any other count goes to the
					// 'four' layout, which reads four part names.
					if (evt.myPartNames.Count == 3)
					{
						three.setActive(true);
						four.setActive(false);

						setupIconsForThree(three, evt);
						chosenOne = three;
					}
					else
					{
						three.setActive(false);
						four.setActive(true);

						setupIconsForFour(four, evt);
						chosenOne = four;
					}
	
					var titleText = chosenOne.getChildByName<TextObjectTMP>("TitleText");
					var descriptionText = chosenOne.getChildByName<TextObjectTMP>("DescriptionText");

					myOkButton = chosenOne.getChildByName<NIButtonMesh>("OkButton");

					// Localisation keys are built from the result name: a result X gives
					// %X_crafted_label% and %X_crafted_desc%.
					titleText.setText("%" + evt.myResultName + "_crafted_label%");
					descriptionText.setText("%" + evt.myResultName + "_crafted_desc%");

					if (myOkButton != null)
					{
						// Pressing OK goes through cancelShow, which restores the attraction flag
						// and manuscript execution.
						myOkButton.addListener((ib) => 
						{
							cancelShow();
						});
					}

					showNow();

					isWindowShown = true;
				}
			});

			// On destruction the window releases the locks it may hold, destroys its tweens and
			// stops both listeners, so no later event reaches a dead object.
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
				myCraftCompletedEventListenerHolder.unlisten();
			});
		}

		private void setupIconsForThree(DisplayObject chosenOne, CraftCompletedEvent evt)
		{
			var iconPart0 = chosenOne.getChildByName<MeshAnimatorObject>("Icon0");
			if (iconPart0 != null)
			{
				// A() takes the first item of each part pair, the Str name; the int is not read
				// here.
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
				// The result icon goes in the slot after the three parts.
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
			// Reset on each show to match the first tween's start value of 0.6.
			transform.localScale = new Vector3(0.6f, 0.6f, transform.localScale.z);
			TransformUtil.setPositionOffsetZ(transform, -0.3f);

			if (myTween1 == null)
			{
				// Built once and reused on later shows. The queue scales from 0.6 up to 1.06 with
				// ease-out, then back down to 1 with ease-in, giving a small overshoot; z scale is
				// kept.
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
				// Moves the window from 0.3 below myPositionOffset up to it by adding the tweened
				// value, which runs from -0.3 to 0, to its y.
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
		/// Aborts both animations so a hide during the appear stops them, and re-enables the OK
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
		/// Does nothing unless the window is shown, so repeated calls from OK, levelCompleted and
		/// destroy release the attraction flag and the manuscript lock only once.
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
    /// Carries the crafted result name and the part list. Each part is a pair whose first item is
    /// its Str name.
    /// </summary>
    public class CraftCompletedEvent : AbstractEvent
    {
		public Str  myResultName;
		public List<N<Str, int>> myPartNames;

		public CraftCompletedEvent(Str resultName, List<N<Str, int>> partNames)
		{
			myResultName = resultName;
			myPartNames = partNames;
        }
    }
}
