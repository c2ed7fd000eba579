/*
 * Builds the criminal-tags screen. For each found tag it hides the marker of tags seen before and
 * plays a one-time tween on newly found ones. It then fills a found/total counter and a progress
 * bar. The layout of the bottom panel, back button and logo is applied on creation and again on
 * each screen resize.
 */
using ni.controls;
using ni.controls.resources;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.ui;
using ni.utils;
using UnityEngine;
using ni;
using CriminalTagsWindow = rescueteam.ui.CriminalTagsWindow;
using ni.camera;
using ni.debug;
using ni.game.gameresources;
using ni.utils.str;
using rescueteam.logic;
namespace rescueteam.ui
{
	public class CriminalTagsWindowFabric : BaseObjectFabric<CriminalTagsWindow>
	{
		public CriminalTagsWindowFabric() : base(false, true)
		{
		}
	}

	public class CriminalTagsWindow : UIWindowBase
	{
		private Multiline myTextBarMultiline;
		private TextObjectTMP myInfoText;
		private TextObjectTMP myCriminalTagsCounterText;
		private NIProgressbarMesh myCriminalTagsProgress;
		
		protected override void onCreated()
		{
			base.onCreated();

			myTextBarMultiline = this.getChildByName<Multiline>("TextBarMultiline");
			myInfoText = this.getChildByName<TextObjectTMP>("InfoText");

			setLogoPosition();

            RescueTeamUIHelper.setBottomPanelPositionAndSize(myTextBarMultiline, myInfoText);
			setBackButtonPosition();

			// Counts every found tag, whether it was shown earlier or is revealed now.
			int CriminalTagsFound = 0;
			for (int i = 0; i < RescueTeamResManager.getCriminalTagsCount(); ++i)
			{
				if (RescueTeamLogicHelper.isCriminalTagFound(i))
				{
					var criminalTag = this.getChildByName<MeshAnimatorObject>("criminalTag" + i);
					if (RescueTeamLogicHelper.isCriminalTagWasShown(i))
					{
						criminalTag.setActive(false);
					} 
					else
					{
						// For a newly found tag, the tween is stepped and destroyed when the
						// window is destroyed. The tag is marked shown, so later openings take the
						// hiding branch.
						var tween = TweenUtil.getTween(criminalTag, false, 1f, 0f, 2f, new TweenEase(TweenEase.easeOutCubic));
						TweenUtil.add(tween);

						addDestroyHandler(() =>
						{
							if (tween != null)
							{
								tween.step(false);
								tween.destroy();
							}
						});
						RescueTeamLogicHelper.setCriminalTagShown(i);
					}

					CriminalTagsFound++;
				}
			}

            myCriminalTagsCounterText = this.getChildByName<TextObjectTMP>("criminalTagsCounterText");
			if (myCriminalTagsCounterText != null)
			{
				myCriminalTagsCounterText.setTextAsIs(CriminalTagsFound.ToString() + "/" + RescueTeamResManager.getCriminalTagsCount());
			}

			myCriminalTagsProgress = this.getChildByName<NIProgressbarMesh>("criminalTagsProgress");
			if (myCriminalTagsProgress != null)
			{
				// The float cast keeps the fraction: 3 found of 12 gives 0.25, where integer
				// division would give 0.
				myCriminalTagsProgress.setValue((float)CriminalTagsFound / RescueTeamResManager.getCriminalTagsCount(), false);
			}
		}

		protected override void onChangeScreenSize(CameraResizedEvent evt)
		{
			base.onChangeScreenSize(evt);
			
            // Positions depend on screen size, so they are recomputed after each resize.
            RescueTeamUIHelper.setBottomPanelPositionAndSize(myTextBarMultiline, myInfoText);
			setBackButtonPosition();
		}
		
		protected override void setBackButtonPosition()
		{
			RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
		}
		
		protected override void setLogoPosition()
		{
			// The logo is hidden at a 4:3 or narrower aspect; otherwise it is shown at the
			// small-logo position.
			if (CameraUtils.isCurrentAspect_4x3_OrLess())
			{
				myLogo.setActive(false);
			}
			else
			{
				myLogo.setActive(true);
				RescueTeamUIHelper.setSmallLogoPosition(myLogo);
			}
		}
	}
}
