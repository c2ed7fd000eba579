/*
 * Builds the evidence screen, where each evidence slot is unlocked by fully completing a set
 * level. onCreated gathers four parallel per-index object lists, hooks a shared hover popup to
 * each icon and reveals the unlocked slots. It plays an appearance effect the first time a slot is
 * seen. It then stores the highest found count per user, raising an achievement event when that
 * count grows, and fills a counter and a progress bar. Layout is redone on screen resize.
 */
using System.Collections.Generic;
using ni.controls;
using ni.controls.resources;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.leaderboard;
using ni.ui;
using ni.utils;
using ni.utils.math;
using UnityEngine;
using ni;
using ni.apps;
using ni.camera;
using ni.debug;
using ni.game.gameresources;
using ni.manuscript;
using ni.utils.str;
using rescueteam.logic;


namespace rescueteam.ui
{
	public class EvidenceWindowFabric : BaseObjectFabric<EvidenceWindow>
	{
		public EvidenceWindowFabric() : base(false, true)
		{
		}
	}

	public class EvidenceWindow : UIWindowBase
	{
		/// <summary>
		/// Entry i is the level whose full completion unlocks evidence i.
		/// </summary>
		private static int[] evidenceUnlockLevels = new int[] { 11, 18, 23, 37, 41, 46, 50 };

		/// <summary>
		/// Static, so one popup is created by the first window and reused by later ones. Each
		/// window hides it on creation and on destruction.
		/// </summary>
		protected static MapInfoPopup myEvidenceInfoPopup;

		private Multiline myTextBarMultiline;
		private TextObjectTMP myInfoText;
		private TextObjectTMP myEvidencesCounterText;
		private NIProgressbarMesh myEvidencesProgress;

		private readonly List<MeshAnimatorObject> myEvidenceIcons= new List<MeshAnimatorObject>();
		private readonly List<MeshAnimatorObject> myEvidenceHighlights = new List<MeshAnimatorObject>();
		private readonly List<MeshAnimatorObject> mySensorLights = new List<MeshAnimatorObject>();
		private readonly List<MeshAnimatorObject> myAppearanceEffect = new List<MeshAnimatorObject>();
		
		protected override void onCreated()
		{
			base.onCreated();

			// collecting of long lists
			for (int i = 0; i < RescueTeamResManager.getEvidenceCount(); ++i)
			{
				// Each list is indexed by evidence number, so index i of all four lists refers to
				// the same slot.
				var evidenceIcon = this.getChildByName<MeshAnimatorObject>("evidenceTag" + i);
				myEvidenceIcons.Add(evidenceIcon);
				setupPopup(evidenceIcon, i);
			}

			for (int i = 0; i < RescueTeamResManager.getEvidenceCount(); ++i)
			{
				var evidenceHighlight = this.getChildByName<MeshAnimatorObject>("itemHighlight" + i);
				myEvidenceHighlights.Add(evidenceHighlight);
			}
			
			for (int i = 0; i < RescueTeamResManager.getEvidenceCount(); ++i)
			{
				var sensorLight = this.getChildByName<MeshAnimatorObject>("sensorLight" + i);
				mySensorLights.Add(sensorLight);
			}
			
			for (int i = 0; i < RescueTeamResManager.getEvidenceCount(); ++i)
			{
				var appearanceEffect = this.getChildByName<MeshAnimatorObject>("appearanceEffect" + i);
				myAppearanceEffect.Add(appearanceEffect);
			}

			if (myEvidenceInfoPopup == null)
			{
				myEvidenceInfoPopup = BaseObject.createObject<MapInfoPopup>();
				myEvidenceInfoPopup.initialize(RescueTeamResManager.mapBigFonts, RescueTeamResManager.mapSmallFonts);
				log.addGameObject(myEvidenceInfoPopup);
			}
			// Hides any popup left over from an earlier window.
			myEvidenceInfoPopup.hidePopup(true);
			addDestroyHandler(() =>
			{
				myEvidenceInfoPopup.hidePopup(true);
			});

			myTextBarMultiline = this.getChildByName<Multiline>("TextBarMultiline");
			myInfoText = this.getChildByName<TextObjectTMP>("InfoText");

			setLogoPosition();

            RescueTeamUIHelper.setBottomPanelPositionAndSize(myTextBarMultiline, myInfoText);
			setBackButtonPosition();
			
			int evidenceFound = 0;
			for (int i = 0; i < RescueTeamResManager.getEvidenceCount(); ++i)
			{
				// Slot i shows when level evidenceUnlockLevels[i] was fully completed; for
				// example, slot 2 needs level 23.
				if (LogicHelper.isLevelWasCompletedFullNumber(evidenceUnlockLevels[i]))
				{
					showEvidence(i);
					evidenceFound++;
				}
			}

			// checking of evidenceCount
			{
				// Keeps a per-user high-water mark. With 2 stored and 3 found, 3 is written and
				// achiev_recieved is sent once; reopening with 3 found does nothing.
				var uId = UserUtil.getUserId();
				if (storage.readKey(uId + "_EVIDENCE_COUNT") < evidenceFound)
				{
					storage.writeKey(uId + "_EVIDENCE_COUNT", evidenceFound);
					events.send("achiev_recieved");
				}
			}
			
			myEvidencesCounterText = this.getChildByName<TextObjectTMP>("evidenceCounterText");
			if (myEvidencesCounterText != null)
			{
				myEvidencesCounterText.setTextAsIs(evidenceFound.ToString() + "/" + RescueTeamResManager.getEvidenceCount());
			}

			myEvidencesProgress = this.getChildByName<NIProgressbarMesh>("evidencesProgress");
			if (myEvidencesProgress != null)
			{
				myEvidencesProgress.setValue((float)evidenceFound / RescueTeamResManager.getEvidenceCount(), false);
			}
		}

		private int getFoundEvidenceCount()
		{
			int numberOfLevelCompleting = LogicHelper.getFirstNotPassedLevel();
			if (numberOfLevelCompleting > 50)
			{
				return 10;
			}
			if (numberOfLevelCompleting > 46)
			{
				return 8;
			}
			if (numberOfLevelCompleting > 41)
			{
				return 6; 
			}
			if (numberOfLevelCompleting > 37)
			{
				return 4; 
			}
			if (numberOfLevelCompleting > 23)
			{
				return 3;
			}
			if (numberOfLevelCompleting > 18)
			{
				return 2;
			}
			if (numberOfLevelCompleting > 11)
			{
				return 1;
			}
			return 0;
		}
		
		
		private void setupNotFoundPopup(MeshAnimatorObject evidenceIcon)
		{
			evidenceIcon.addOnHoverEnterDelegate(() =>
			{
				myEvidenceInfoPopup.hidePopup(true);

				myEvidenceInfoPopup.setTexts("%evidence_not_found%");

				Vector3 pos = evidenceIcon._sys_transform.position;
				myEvidenceInfoPopup.showPopup(new Vector3(pos.x, pos.y+1, pos.z-2));
			});
				
			evidenceIcon.addOnHoverLeaveDelegate(() =>
			{
				myEvidenceInfoPopup.hidePopup();
			});
		}

		/// <summary>
		/// On hover enter the popup is hidden first, then its text is set to the key for this
		/// index, for example %evidence_title2% for index 2. It is shown one unit above the icon
		/// and two units nearer on z. Hover leave hides it.
		/// </summary>
		private void setupPopup(MeshAnimatorObject evidenceIcon, int index)
		{
			evidenceIcon.addOnHoverEnterDelegate(() =>
				{
					myEvidenceInfoPopup.hidePopup(true);

					myEvidenceInfoPopup.setTexts("%evidence_title" + index + "%");
					
					Vector3 pos = evidenceIcon._sys_transform.position;
					myEvidenceInfoPopup.showPopup(new Vector3(pos.x, pos.y+1, pos.z-2));
				});
				
			evidenceIcon.addOnHoverLeaveDelegate(() =>
				{
					myEvidenceInfoPopup.hidePopup();
				});
		}

		private void showEvidence(int index)
		{
			// Icon, highlight and sensor light appear on every opening; only the appearance effect
			// depends on the stored shown flag.
			myEvidenceIcons[index].setActive(true);
			myEvidenceHighlights[index].setActive(true);
			mySensorLights[index].setActive(true);

			if (!RescueTeamLogicHelper.isEvidenceWasShown(index))
			{
				// The flag is set before the effect plays, so the effect plays only on the first
				// opening after unlock, even if the window is closed mid-effect.
				RescueTeamLogicHelper.setEvidenceTagShown(index);

				var appearanceEffect = myAppearanceEffect[index];
				// A slot without an appearanceEffect child is marked shown with no effect.
				if (appearanceEffect != null)
				{
					showEvidenceWithSpecialEffects(appearanceEffect);
				}
			}
		}

		private void showEvidenceWithSpecialEffects(MeshAnimatorObject appearanceEffect)
		{
			// Alpha starts at 0 so the queued fade-in begins from invisible.
			appearanceEffect.setActive(true);
			appearanceEffect.setAlpha(0);

			// Fades in to alpha 0.12, holds through a TweenVO whose updater does nothing, then
			// fades back to 0.
			var tween = new TweenQueue(new Tween[]
			{
				TweenUtil.getTween(appearanceEffect, true,0 , 0.12f, 0.5f),
				new TweenVO(4, 0, 1, null, (value) =>
				{
				}
				),
				TweenUtil.getTween(appearanceEffect, true,0.12f , 0f, 0.5f)
			});
			TweenUtil.add(tween);
		
			// If the window closes mid-effect, the queue is stepped and destroyed along with it.
			addDestroyHandler(() =>
			{
				tween.step(false);
				tween.destroy();
				tween = null;
			});
		
			addDestroyHandler(() =>
			{
				if (tween != null)
				{
					tween.step(false);
					tween.destroy();
				}
			});
		}

		protected override void onChangeScreenSize(CameraResizedEvent evt)
		{
			base.onChangeScreenSize(evt);
			
            // Re-applies the size-dependent layout after a resize.
            RescueTeamUIHelper.setBottomPanelPositionAndSize(myTextBarMultiline, myInfoText);
			setBackButtonPosition();
		}
		
		protected override void setBackButtonPosition()
		{
			RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
		}
		
		protected override void setLogoPosition()
		{
			// At 4:3 or narrower the logo is hidden; wider screens show it at the small-logo
			// position.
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
