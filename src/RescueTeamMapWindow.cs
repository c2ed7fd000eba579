/*
 * Drives the level-select map screen. onCreated finds named children, makes the background
 * scrollable and centres it on the level to play. It wires up the level buttons, the bonus buttons
 * and three rows of item icons, with hover handlers that lock scrolling and show info popups. Both
 * popups are static, so each is created once and reused by later instances; each instance hides
 * them on creation and on destroy. Shop and evidence availability is computed in onCreated, cached
 * in fields and re-applied by onSetActive. A tutorial variable listener gates the bonus popups,
 * and onUpdateEvent keeps the level popup on the hovered button while the map scrolls.
 */
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.game.logic;
using ni.sound;
using System;
using UnityEngine;
using ni.ui;
using ni.utils.str;
using ni.utils.calc;
using ni.animation.mesh;
using rescueteam.patterns;
using ni.debug;
using ni.utils.math;
using rescueteam.logic;


namespace rescueteam.ui
{

    public class RescueTeamMapWindow : MapWindow
    {
        /// <summary>
        /// Background container made scrollable in onCreated; when it is missing,
        /// setLayerScrollable is skipped but initBack still positions the scrollable layer.
        /// </summary>
        private BaseObject myBackMap;
        private Multiline myTextBarMultiline;
        private NIButtonMesh myPlayButton;
        private NIButtonMesh myShopButton;
        private TextObjectTMP myShopPointsText;
        private NIButtonMesh myEvidenceButton;
        private NIButtonMesh myCriminalTagsButton;
        private NIContainer myItemsFoundContainer;
        /// <summary>
        /// Item rows named Standartright and Standartleft; the right one is anchored from the
        /// camera's right edge like myItemsFoundContainer, the left one from the left edge.
        /// </summary>
        private NIContainer myItemsFoundContainerStandartright;
        private NIContainer myItemsFoundContainerStandartleft;
        private TextObjectTMP myInfoText;
        /// <summary>
        /// Static, so it is shared by every instance of this window: it is created only while still
        /// null and is added as a child of W.game rather than of this window, so it outlives any
        /// single window.
        /// </summary>
        private static BonusButtonInfoPopup myBonusButtonInfoPopup;
        private static MapInfoPopup myMapInfoPopup;
        /// <summary>
        /// Transform of the level button last hovered while play was not pressed; onUpdateEvent
        /// reads it on every frame the map popup is active to re-place the popup.
        /// </summary>
        private static Transform myTransformForPopup;
        /// <summary>
        /// One hover highlight shared by all level buttons of this window, created on the first
        /// qualifying hover and then reparented to each hovered button.
        /// </summary>
        private BaseObject myLevelButtonHoverHighlight;
        /// <summary>
        /// X offsets from the camera edge, all -1.3: the right-hand rows add theirs to the camera's
        /// max X, and the left row subtracts its offset from the min X.
        /// </summary>
        private const float itemContainerXOffset = -1.3f;
        private const float itemContainerStandartrightXOffset = -1.3f;
        private const float itemContainerStandartleftXOffset = -1.3f;

        /// <summary>
        /// Icons the base class uses for open and locked map entries, taken from the static Str
        /// fields at the end of the class.
        /// </summary>
        protected override Str mapIconOpen { get { return myMapIconOpen; } }
        protected override Str mapIconLocked { get { return myMapIconLocked; } }

        /// <summary>
        /// Order matters here: both static popups exist before any hover delegate that uses them is
        /// registered, myIsPlayButtonPressed is reset before the level buttons are wired, and the
        /// background is made scrollable before initBack positions the layer.
        /// </summary>
        protected override void onCreated()
        {
            base.onCreated();
            this.myLogo = this.getChildByName<MeshAnimatorObject>("Logo");
            this.myBackMap = this.getChildByName<BaseObject>("backgroundContainer");
            if (this.myBackMap != null)
            {
                this.setLayerScrollable(this.myBackMap, 36.8f, 19.2f);
            }
            this.setLogoPosition();
            this.myTextBarMultiline = this.getChildByName<Multiline>("TextBarMultiline");
            this.myInfoText = this.getChildByName<TextObjectTMP>("InfoText");
            // The passed-levels line is only filled when both the bar and its text exist. The
            // total is the extra-mode level count while LogicHelper.isExtraMode() is true,
            // otherwise the normal count; with a template such as "{0} / {1}", 12 passed levels
            // out of 60 give "12 / 60".
            if (this.myTextBarMultiline && this.myInfoText != null)
            {
                RescueTeamUIHelper.setBottomPanelPositionAndSize(this.myTextBarMultiline, this.myInfoText, -1f);
                string stringFormatTemplate = W.texts.get(PASSED_LEVELS);
                stringFormatTemplate = string.Format(
                    stringFormatTemplate,
                    StringUtils.formatAsInt(LogicHelper.getPassedLevelsCount()),
                    ((LogicHelper.isExtraMode()) ? W.management.extraModeLevelCount() : W.management.levelCount()).ToString()
                );
                this.myInfoText.setTextAsIs(stringFormatTemplate);
            }
            if (myMapInfoPopup == null)
            {
                // Created with createObject and parented to W.game; later instances find the field
                // non-null and reuse the same popup.
                myMapInfoPopup = createObject<MapInfoPopup>(null, true);
                myMapInfoPopup.initialize(W.camera.getUICamera(), W.gameField.getUICanvas(), 0.25f);
                W.game.AddChild(myMapInfoPopup);
            }
            // Reset to hidden on every window creation because the popup may be reused from an
            // earlier instance; hidePopup(true, ...) is also called before each show, and
            // hidePopup(false, ...) on hover leave.
            myMapInfoPopup.hidePopup(true, -1);
            myMapInfoPopup.enablePopup(true);
            if (myBonusButtonInfoPopup == null)
            {
                myBonusButtonInfoPopup = createObject<BonusButtonInfoPopup>(null, true);
                myBonusButtonInfoPopup.initialize(W.camera.getUICamera(), W.gameField.getUICanvas(), 0.25f);
                W.game.AddChild(myBonusButtonInfoPopup);
            }
            myBonusButtonInfoPopup.hidePopup(true, -1);
            this.myIsPlayButtonPressed = false;
            this.initBack();
            // Only NIButtonMesh children whose names start with PlayLevelButton go to
            // setLevelButtonState, which reads the level number after that 15-character prefix.
            this.forEachChildren<NIButtonMesh>(delegate (BaseObject child)
            {
                if (child.name.StartsWith("PlayLevelButton"))
                {
                    this.setLevelButtonState((NIButtonMesh)child);
                }
                return true;
            }, true);
            this.myShopButton = this.getChildByName<NIButtonMesh>("ShopButton");
            if (this.myShopButton != null)
            {
                // Reads as (extra mode available and its page completed) or extra mode active or
                // first not-passed level >= unlockShopLevel. Example: threshold 10 and first
                // not-passed level 12 give !(10 > 12), so the shop is available; with level 9 it
                // is !(10 > 9), unavailable unless an extra-mode term holds.
                bool isShopAvailable = (W.management.isExtraModeAvailable() && W.management.isExtraModePageCompleted() || LogicHelper.isExtraMode() || !(W.configuration.unlockShopLevel() > LogicHelper.getFirstNotPassedLevel()));

                // Cached so that onSetActive can re-apply it each time the window is shown; the
                // hover delegate uses the captured local copy instead.
                this.myIsShopAvailable = isShopAvailable;
                this.myShopButton.setEnabled(isShopAvailable);
                // Hovering locks map scrolling. If bonus popups are enabled, it also shows the
                // shop title or the unavailable text 2 units below the button.
                this.myShopButton.addOnHoverEnterDelegate(delegate
                {
                    this.setScrollLocked(true);
                    if (myIsBonusButtonInfoPopupShowEnabled)
                    {
                        myBonusButtonInfoPopup.hidePopup(true, -1);
                        myBonusButtonInfoPopup.setTexts(isShopAvailable ? "%shop_title%" : "%shop_unavailable%");
                        Vector3 position = this.myShopButton.transform.position;
                        myBonusButtonInfoPopup.showPopup(new Vector3(position.x, position.y - 2f, position.z), -1);
                    }
                });
                // Leaving always unlocks scrolling and hides the popup, even when the enter
                // handler showed nothing because popups were disabled.
                this.myShopButton.addOnHoverLeaveDelegate(delegate
                {
                    this.setScrollLocked(false);
                    myBonusButtonInfoPopup.hidePopup(false, -1);
                });
            }

            this.myShopPointsText = this.getChildByName<TextObjectTMP>("ShopPointsText");
            RescueTeamLogicHelper.setTotalCoinsText(this.myShopPointsText);

            this.myEvidenceButton = this.getChildByName<NIButtonMesh>("EvidenceButton");
            if (this.myEvidenceButton != null)
            {
                // Same shape as the shop check, with lastLevelInMarkedArea as the threshold: a
                // first not-passed level of 20 against a threshold of 20 gives !(20 > 20), so
                // evidence is available.
                bool isEvidenceAvailable = (W.management.isExtraModeAvailable() && W.management.isExtraModePageCompleted() || LogicHelper.isExtraMode() || !(W.configuration.lastLevelInMarkedArea() > LogicHelper.getFirstNotPassedLevel()));

                this.myIsEvidenceAvailable = isEvidenceAvailable;
                this.myEvidenceButton.setEnabled(isEvidenceAvailable);
                this.myEvidenceButton.addOnHoverEnterDelegate(delegate
                {
                    this.setScrollLocked(true);
                    if (myIsBonusButtonInfoPopupShowEnabled)
                    {
                        myBonusButtonInfoPopup.hidePopup(true, -1);
                        myBonusButtonInfoPopup.setTexts(isEvidenceAvailable ? "%evidence_title%" : "%evidence_unavailable%");
                        Vector3 position = this.myEvidenceButton.transform.position;
                        myBonusButtonInfoPopup.showPopup(new Vector3(position.x, position.y - 2f, position.z), -1);
                    }
                });
                this.myEvidenceButton.addOnHoverLeaveDelegate(delegate
                {
                    this.setScrollLocked(false);
                    myBonusButtonInfoPopup.hidePopup(false, -1);
                });
            }
            
            this.myCriminalTagsButton = this.getChildByName<NIButtonMesh>("CriminalTagsButton");
            if (this.myCriminalTagsButton != null)
            {
                // Unlike the shop and evidence checks, this has no LogicHelper.isExtraMode() term
                // and uses the literal 51 as its threshold. The result is not cached, so
                // onSetActive does not re-apply it.
                bool isCrimeTagsAvailable = (W.management.isExtraModeAvailable() && W.management.isExtraModePageCompleted() || !(51 > LogicHelper.getFirstNotPassedLevel()));
                this.myCriminalTagsButton.setEnabled(isCrimeTagsAvailable);
                this.myCriminalTagsButton.addOnHoverEnterDelegate(delegate
                {
                    this.setScrollLocked(true);
                    if (myIsBonusButtonInfoPopupShowEnabled)
                    {
                        myBonusButtonInfoPopup.hidePopup(true, -1);
                        myBonusButtonInfoPopup.setTexts(isCrimeTagsAvailable ? "%Titletags%" : "%collection_unavailable%");
                        Vector3 position = this.myCriminalTagsButton.transform.position;
                        myBonusButtonInfoPopup.showPopup(new Vector3(position.x, position.y - 2f, position.z), -1);
                    }
                });
                this.myCriminalTagsButton.addOnHoverLeaveDelegate(delegate
                {
                    this.setScrollLocked(false);
                    myBonusButtonInfoPopup.hidePopup(false, -1);
                });
            }
            
            // Each bonus button gets a title index for its popup text key, an icon, and the level
            // number passed to LogicHelper.isLevelWasCompletedFullNumber; the container is then
            // anchored to the right camera edge.
            this.myItemsFoundContainer = this.getChildByName<NIContainer>("ItemsContainer");
            if (this.myItemsFoundContainer != null)
            {
                this.initBonusButton("BonusButton1", 1, Str.create("tube1icolarge"), 51);
                this.initBonusButton("BonusButton2", 2, Str.create("sourcesicolarge54"), 53);
                this.initBonusButton("BonusButton3", 3, Str.create("statuette4icolarge"), 55);
                this.initBonusButton("BonusButton4", 4, Str.create("tube2icolarge"), 58);
                this.initBonusButton("BonusButton5", 5, Str.create("statuette3icolarge"), 60);
                this.initBonusButton("BonusButton6", 6, Str.create("statuette2icolarge"), 63);
                this.initBonusButton("BonusButton7", 7, Str.create("dam2icolarge"), 64);
                this.setItemsFoundContainerPosition();
            }
            //мои контейнеры со стандартными баг-кнопками
            this.myItemsFoundContainerStandartright = this.getChildByName<NIContainer>("ItemsContainerStandartright");
            if (this.myItemsFoundContainerStandartright != null)
            {
                // Names in this row start at BonusButton0 while title indices start at 1, so
                // BonusButton0 shows the key %sert_bug_Standartright1%.
                this.initBonusButtonStandartright("BonusButton0", 1, Str.create("sourcesicolarge29"), 28);
                this.initBonusButtonStandartright("BonusButton1", 2, Str.create("lockpicksicolarge"), 29);
                this.initBonusButtonStandartright("BonusButton2", 3, Str.create("angrybugicolarge"), 35);
                this.initBonusButtonStandartright("BonusButton3", 4, Str.create("lanternicolarge"), 37);
                this.initBonusButtonStandartright("BonusButton4", 5, Str.create("sourcesicolarge27"), 40);

                this.initBonusButtonStandartright("BonusButton5", 6, Str.create("suctioncupicolarge"), 42);

                this.initBonusButtonStandartright("BonusButton6", 7, Str.create("sourcesicolarge30"), 44);
                this.initBonusButtonStandartright("BonusButton7", 8, Str.create("chequeicolarge"), 49);
                this.setItemsFoundContainerPositionStandartright();
            }
            this.myItemsFoundContainerStandartleft = this.getChildByName<NIContainer>("ItemsContainerStandartleft");
            if (this.myItemsFoundContainerStandartleft != null)
            {
                // The left row goes through initBonusButtonStandartleft and is anchored to the
                // left camera edge afterwards.
                this.initBonusButtonStandartleft("BonusButton1", 1, Str.create("statuette4icolarge"), 3);
                this.initBonusButtonStandartleft("BonusButton2", 2, Str.create("statuette5icolarge"), 3);
                this.initBonusButtonStandartleft("BonusButton3", 3, Str.create("sourcesicolarge28"), 4);
                this.initBonusButtonStandartleft("BonusButton4", 4, Str.create("drilicolarge"), 10);
                this.initBonusButtonStandartleft("BonusButton5", 5, Str.create("quadrocoptericolarge"), 15);
                this.initBonusButtonStandartleft("BonusButton6", 6, Str.create("metalcaticolarge"), 18);
                this.initBonusButtonStandartleft("BonusButton7", 7, Str.create("balaclavaicolarge"), 20);
                this.setItemsFoundContainerPositionStandartleft();
            }
            this.myPlayButton = this.getChildByName<NIButtonMesh>("PlayButton");
            if (this.myPlayButton != null)
            {
                // myIsPlayButtonPressed blocks repeated clicks: the first click sets it, locks all
                // buttons and starts LogicHelper.getLevelToPlay() through the
                // RescueTeamBootManager cast. The same flag stops level hover popups from
                // appearing afterwards.
                this.myPlayButton.addListener(delegate (NIButtonBaseMesh btn)
                {
                    if (!this.myIsPlayButtonPressed)
                    {
                        this.myIsPlayButtonPressed = true;
                        this.lockAllButtons();
                        (W.bootManager as RescueTeamBootManager).playLevel(LogicHelper.getLevelToPlay().ToString());
                    }
                });
            }
            this.setPlayButtonPosition();
            // OlympusButton only locks and unlocks scrolling on hover; no click handler is added
            // to it here.
            NIButtonMesh olympusButton = this.getChildByName<NIButtonMesh>("OlympusButton");
            if (olympusButton != null)
            {
                olympusButton.addOnHoverEnterDelegate(delegate
                {
                    this.setScrollLocked(true);
                });
                olympusButton.addOnHoverLeaveDelegate(delegate
                {
                    this.setScrollLocked(false);
                });
            }
            // The listener keeps myIsBonusButtonInfoPopupShowEnabled in step with the tutorial
            // flag. Any new value above 0 hides both popups and disables bonus popups; 0 or below
            // enables them again.
            CalcVarBase tutorialVar = W.fieldData.getVariable(SystemStrings.str_IsTutorialActive);
            ulong tutorialVarListenerId = tutorialVar.addValueListener(delegate (CalcVarBase calcVar, float oldValue, float newValue)
            {
                if (newValue > 0f)
                {
                    myMapInfoPopup.hidePopup(true, -1);
                    myBonusButtonInfoPopup.hidePopup(true, -1);
                    this.myIsBonusButtonInfoPopupShowEnabled = false;
                    return;
                }
                this.myIsBonusButtonInfoPopupShowEnabled = true;
            });
            // On destroy both shared popups are hidden and the listener is removed by its id, so
            // the tutorial variable stops calling into this window once it is gone.
            this.addDestroyHandler(new HookHandler(delegate ()
            {
                myMapInfoPopup.hidePopup(true, -1);
                myBonusButtonInfoPopup.hidePopup(true, -1);
                tutorialVar.removeValueListener(tutorialVarListenerId);
            }), null);
        }
        
        /// <summary>
        /// The button is looked up by name inside myItemsFoundContainer only. Unlocked buttons get
        /// their icon and a popup keyed %sert_bug&lt;titleIndex&gt;%, placed 1.8 to the left of the
        /// button and 1 lower in z; locked buttons get the lock icon and no popup.
        /// </summary>
        private void initBonusButton(string buttonName, int titleIndex, Str iconName, int showAfterLevel)
        {
            if (this.myItemsFoundContainer != null)
            {
                NIButtonMesh bonusButton = this.myItemsFoundContainer.getChildByName<NIButtonMesh>(buttonName);
                // Example: ("BonusButton3", 3, statuette icon, 55) shows the statuette and, on
                // hover, the key %sert_bug3% once level 55 counts as completed; otherwise the
                // button shows the lock icon.
                if (LogicHelper.isLevelWasCompletedFullNumber(showAfterLevel))
                {
                    bonusButton.setMesh(iconName);
                    bonusButton.addOnHoverEnterDelegate(delegate
                    {
                        if (this.myIsBonusButtonInfoPopupShowEnabled)
                        {
                            myBonusButtonInfoPopup.hidePopup(true, -1);
                            myBonusButtonInfoPopup.setTexts("%sert_bug" + titleIndex.ToString() + "%");
                            Vector3 position = bonusButton.transform.position;
                            myBonusButtonInfoPopup.showPopup(new Vector3(position.x - 1.8f, position.y, position.z - 1f), -1);
                        }
                    });
                    bonusButton.addOnHoverLeaveDelegate(delegate
                    {
                        myBonusButtonInfoPopup.hidePopup(false, -1);
                    });
                }
                else
                {
                    bonusButton.setMesh(Str.create("smextraencyclopedialock2ico"));
                }
                // Added for locked and unlocked buttons alike, so an unlocked button carries two
                // enter and two leave handlers, and scrolling is locked over any bonus button.
                bonusButton.addOnHoverEnterDelegate(delegate
                {
                    this.setScrollLocked(true);
                });
                bonusButton.addOnHoverLeaveDelegate(delegate
                {
                    this.setScrollLocked(false);
                });
            }
        }

        private void setItemsFoundContainerPosition()
        {
            if (this.myItemsFoundContainer != null)
            {
                // Anchors the container to the right camera edge: with CameraUtils.getMaxX() at 8,
                // the x handed to W.math.getVec3 is 8 + (-1.3) = 6.7.
                this.myItemsFoundContainer.transform.position = W.math.getVec3(this.myItemsFoundContainer.transform.position, CameraUtils.getMaxX() + itemContainerXOffset);
            }
        }

        /// <summary>
        /// Same flow as initBonusButton, but it works on myItemsFoundContainerStandartright and
        /// uses the popup keys %sert_bug_Standartright&lt;titleIndex&gt;%.
        /// </summary>
        private void initBonusButtonStandartright(string buttonNameStandartright, int titleIndex, Str iconName, int showAfterLevel)
        {
            if (this.myItemsFoundContainerStandartright != null)
            {
                NIButtonMesh bonusButton = this.myItemsFoundContainerStandartright.getChildByName<NIButtonMesh>(buttonNameStandartright);
                if (LogicHelper.isLevelWasCompletedFullNumber(showAfterLevel))
                {
                    bonusButton.setMesh(iconName);
                    bonusButton.addOnHoverEnterDelegate(delegate
                    {
                        if (this.myIsBonusButtonInfoPopupShowEnabled)
                        {
                            myBonusButtonInfoPopup.hidePopup(true, -1);
                            myBonusButtonInfoPopup.setTexts("%sert_bug_Standartright" + titleIndex.ToString() + "%");
                            Vector3 position = bonusButton.transform.position;
                            myBonusButtonInfoPopup.showPopup(new Vector3(position.x - 1.8f, position.y, position.z - 1f), -1);
                        }
                    });
                    bonusButton.addOnHoverLeaveDelegate(delegate
                    {
                        myBonusButtonInfoPopup.hidePopup(false, -1);
                    });
                }
                else
                {
                    bonusButton.setMesh(Str.create("smextraencyclopedialock2ico"));
                }
                bonusButton.addOnHoverEnterDelegate(delegate
                {
                    this.setScrollLocked(true);
                });
                bonusButton.addOnHoverLeaveDelegate(delegate
                {
                    this.setScrollLocked(false);
                });
            }
        }

        private void setItemsFoundContainerPositionStandartright()
        {
            if (this.myItemsFoundContainerStandartright != null)
            {
                // Uses the right camera edge like setItemsFoundContainerPosition, with its own
                // offset constant of the same value.
                this.myItemsFoundContainerStandartright.transform.position = W.math.getVec3(this.myItemsFoundContainerStandartright.transform.position, CameraUtils.getMaxX() + itemContainerStandartrightXOffset);
            }
        }

        /// <summary>
        /// Same flow as initBonusButton for the left row, with the keys
        /// %sert_bug_Standartleft&lt;titleIndex&gt;%; the popup still opens 1.8 to the left of the
        /// button.
        /// </summary>
        private void initBonusButtonStandartleft(string buttonNameStandartleft, int titleIndex, Str iconName, int showAfterLevel)
        {
            if (this.myItemsFoundContainerStandartleft != null)
            {
                NIButtonMesh bonusButton = this.myItemsFoundContainerStandartleft.getChildByName<NIButtonMesh>(buttonNameStandartleft);
                if (LogicHelper.isLevelWasCompletedFullNumber(showAfterLevel))
                {
                    bonusButton.setMesh(iconName);
                    bonusButton.addOnHoverEnterDelegate(delegate
                    {
                        if (this.myIsBonusButtonInfoPopupShowEnabled)
                        {
                            myBonusButtonInfoPopup.hidePopup(true, -1);
                            myBonusButtonInfoPopup.setTexts("%sert_bug_Standartleft" + titleIndex.ToString() + "%");
                            Vector3 position = bonusButton.transform.position;
                            myBonusButtonInfoPopup.showPopup(new Vector3(position.x - 1.8f, position.y, position.z - 1f), -1);
                        }
                    });
                    bonusButton.addOnHoverLeaveDelegate(delegate
                    {
                        myBonusButtonInfoPopup.hidePopup(false, -1);
                    });
                }
                else
                {
                    bonusButton.setMesh(Str.create("smextraencyclopedialock2ico"));
                }
                bonusButton.addOnHoverEnterDelegate(delegate
                {
                    this.setScrollLocked(true);
                });
                bonusButton.addOnHoverLeaveDelegate(delegate
                {
                    this.setScrollLocked(false);
                });
            }
        }

        private void setItemsFoundContainerPositionStandartleft()
        {
            // With CameraUtils.getMinX() at -8, the x is -8 - (-1.3) = -6.7.
            if (this.myItemsFoundContainerStandartleft != null)
            {
                // Subtracting the -1.3 offset puts this container 1.3 units inside the left edge
                // of the camera, mirroring the right-hand ones.
                this.myItemsFoundContainerStandartleft.transform.position = W.math.getVec3(this.myItemsFoundContainerStandartleft.transform.position, CameraUtils.getMinX() - itemContainerStandartleftXOffset);
            }
        }

        /// <summary>
        /// The level number is the text after the 15-character PlayLevelButton prefix, so
        /// PlayLevelButton12 gives 12. A name with no valid number there leaves levelNum at 0; such
        /// buttons get only the base-class state, with no highlight or hover handlers.
        /// </summary>
        protected override void setLevelButtonState(NIButtonMesh b)
        {
            base.setLevelButtonState(b);
            int levelNum = 0;
            int.TryParse(b.name.Substring(15), out levelNum);
            if (levelNum > 0)
            {
                if (levelNum == this.myLevelToPlay)
                {
                    // The button for myLevelToPlay gets a permanent highlight from the
                    // levelToPlayHighlightName animation. It is built inside
                    // W.loadingManager.assetAction under the label "highlight button" and attached
                    // 0.001 in z from the button.
                    W.loadingManager.assetAction(0, delegate
                    {
                        D.T entityForAnimator = EELevelObject.createEntityForAnimator(levelToPlayHighlightName, SystemStrings.str_idle0, null, SequenceSwitchType.Normal);
                        e.b levelFactory = entityForAnimator.a<e.b>(e.b.ebx);
                        entityForAnimator.a<E.S>(E.S.dyt).B(false);
                        b.addChild(levelFactory.d(), new Vector3(0f, 0f, 0.001f), false);
                        levelFactory.a(0.5f, 0.4f);
                    }, "highlight button");
                }
                
                // Hovering shows the small highlight only on buttons other than the level to play.
                // It then re-shows the map popup for this level, unless play was already pressed.
                b.addOnHoverEnterDelegate(delegate
                {
                    //##9493## do not show selectorSmall for the level which is selected already
                    if (levelNum != this.myLevelToPlay)
                    {
                        // Created lazily on the first hover and kept; later hovers reparent this
                        // same object to the new button instead of creating another.
                        if (this.myLevelButtonHoverHighlight == null)
                        {
                            D.T entityForAnimator = EELevelObject.createEntityForAnimator(levelHoveredHighlightName, SystemStrings.str_idle0, null, SequenceSwitchType.Normal);
                            e.b levelFactory = entityForAnimator.a<e.b>(e.b.ebx);
                            levelFactory.a(0.62f, 0.496f);
                            
                            E.S hideable = entityForAnimator.a<E.S>(E.S.dyt);
                            hideable.B(false);

                            this.myLevelButtonHoverHighlight = levelFactory.d();
                        }

                        b.addChild(this.myLevelButtonHoverHighlight, new Vector3(0, 0, 0.001f), false);

                        this.myLevelButtonHoverHighlight.setActive(true);
                    }
                    
                    // The popup is hidden first so that it re-opens at the new button. Its
                    // position here (y + 0.65, z 100) must match onUpdateEvent, which recomputes
                    // it on every frame.
                    myMapInfoPopup.hidePopup(true, -1);
                    if (!this.myIsPlayButtonPressed)
                    {
                        myMapInfoPopup.setTexts(levelNum);
                        // Stored so that onUpdateEvent can track this button while the map
                        // scrolls.
                        myTransformForPopup = b._sys_transform;
                        Vector3 position = b._sys_transform.position;
                        myMapInfoPopup.showPopup(new Vector3(position.x, position.y + 0.65f, 100f), -1);
                    }
                });
                // Leaving hides the popup and deactivates the shared highlight, but keeps the
                // highlight for the next hover.
                b.addOnHoverLeaveDelegate(delegate
                {
                    myMapInfoPopup.hidePopup(false, -1);

                    if (this.myLevelButtonHoverHighlight != null)
                    {
                        this.myLevelButtonHoverHighlight.setActive(false);
                    }
                });
            }
        }

        protected override void setLogoPosition()
        {
            if (this.myLogo != null)
            {
                // The logo is hidden on screens of 4:3 or narrower; otherwise it is shown and
                // placed by RescueTeamUIHelper.setSmallLogoPosition.
                if (CameraUtils.isCurrentAspect_4x3_OrLess())
                {
                    this.myLogo.setActive(false);
                    return;
                }
                this.myLogo.setActive(true);
                RescueTeamUIHelper.setSmallLogoPosition(this.myLogo);
            }
        }

        /// <summary>
        /// After a resize the bottom panel is re-laid out, the map is re-centred on the level to
        /// play via initBack, and the play button is re-anchored; the item containers are not
        /// repositioned here.
        /// </summary>
        protected override void onChangeScreenSize(c.X evt)
        {
            base.onChangeScreenSize(evt);
            if (this.myTextBarMultiline && this.myInfoText != null)
            {
                RescueTeamUIHelper.setBottomPanelPositionAndSize(this.myTextBarMultiline, this.myInfoText, -1f);
            }
            this.initBack();
            this.setPlayButtonPosition();
        }

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            // While the map popup is active it is re-placed on every frame at the stored button's
            // position plus 0.65 in y and z 100, with the camera's min and max X passed along;
            // myTransformForPopup is set by the level hover handler.
            if (myMapInfoPopup != null && myMapInfoPopup.isActiveDeeply())
            {
                Vector3 position = myTransformForPopup.position;
                myMapInfoPopup.setPosition(new Vector3(position.x, position.y + 0.65f, 100f),
                    CameraUtils.getMinX(),
                    CameraUtils.getMaxX()
                );
            }
        }

        /// <summary>
        /// Each time the window is shown again, the shop and evidence buttons get back the
        /// availability computed in onCreated, and the coin total is refreshed, since it may have
        /// changed while the window was hidden.
        /// </summary>
        protected override void onSetActive(bool isActive)
        {
            base.onSetActive(isActive);
            if (isActive)
            {
                if (this.myShopButton != null)
                {
                    this.myShopButton.setEnabled(this.myIsShopAvailable);
                }
                if (this.myEvidenceButton != null)
                {
                    this.myEvidenceButton.setEnabled(this.myIsEvidenceAvailable);
                }
            }
            
            // Runs on deactivation too, not only when the window is shown.
            RescueTeamLogicHelper.setTotalCoinsText(this.myShopPointsText);
        }

        private void initBack()
        {
            int levelToPlay = LogicHelper.getLevelToPlay();
            
            NIButtonMesh levelToPlayButton = this.getChildByName<NIButtonMesh>("PlayLevelButton" + levelToPlay.ToString());
            if (levelToPlayButton != null)
            {
                // Centres the map on the level to play by moving the scrollable layer opposite to
                // its button's local position: a button at (5, -2) puts the layer at (-5, 2).
                // Without such a button the layer goes back to (0, 0).
                this.setScrollableLayerPosition(-levelToPlayButton.transform.localPosition.x, -levelToPlayButton.transform.localPosition.y);
                return;
            }
            this.setScrollableLayerPosition(0f, 0f);
        }

        private void setPlayButtonPosition()
        {
            RescueTeamUIHelper.setRightBottomButtonPosition(this.myPlayButton);
        }

        protected override void setBackButtonPosition()
        {
            // Places the back button at the bottom left, mirroring the play button at the bottom
            // right.
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }

        /// <summary>
        /// Default true; set by the tutorial listener and read by the bonus, shop, evidence and tag
        /// hover handlers, but not by the level popup handler.
        /// </summary>
        private bool myIsBonusButtonInfoPopupShowEnabled = true;
        private bool myIsShopAvailable;
        private bool myIsEvidenceAvailable;

        /// <summary>
        /// Key looked up through W.texts.get and filled with string.Format in onCreated for the
        /// passed-levels line.
        /// </summary>
        private static readonly Str PASSED_LEVELS = Str.create("%passed_levels%");

        private static readonly Str myMapIconOpen = Str.create("mapico0");

        private static readonly Str myMapIconLocked = Str.create("gmapico0");

        /// <summary>
        /// Animation names for the permanent level-to-play highlight and for the shared hover
        /// highlight.
        /// </summary>
        private static readonly Str levelToPlayHighlightName = Str.create("blueselector");
        private static readonly Str levelHoveredHighlightName = Str.create("selectorSmall");
    }
}
