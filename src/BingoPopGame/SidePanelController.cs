/*
 * Drives the in-game side panel. SidePanelController keeps a list of panel views and shows one at
 * a time. The arrow buttons rotate through the views, and the controller passes game events (balls
 * called, winners, bingos, cell rewards, extra-call purchases) to the view that handles each.
 * SidePanelExtraCallsView runs the extra-calls purchase offer, pauses the game countdown while a
 * purchase is under way, and calls back into the controller to leave the rotation after a
 * successful buy. SidePanelWinners builds a scrolling list of winner rows, applies queued winners
 * in batches each frame and refills placeholder rows first. QuitStateController handles the two
 * buttons of the quit confirmation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Library.Animation;

namespace BingoPopGame
{
    public class SidePanelController : MonoBehaviour
    {
        public CallBoardView m_callBoardView;
        public SidePanelWinners m_sidePanelWinners;
        public SidePanelCollection m_sidePanelCollections;
        public SidePanelExtraCallsView m_sidePanelExtraCalls;
        /// <summary>
        /// Views in the rotation; activeIndex points into this list. Configure may remove the
        /// winners and collections views from it, and the extra-calls view is added and removed
        /// during play, so its length changes during a game.
        /// </summary>
        public List<GameObject> SidePanelViews;
        public Animator m_PanelAnimator;

        private int activeIndex = 0;
        private GameViewController m_gameViewController;
        private bool m_usingRightPanel;

        public TransitionView m_transitionView;
        private GameObject m_rightPanel;

        /// <summary>
        /// Set when the extra-calls view is added. HideMoreCallsPanel does not clear it, so after a
        /// purchase hides the view, UpdateExtraCalls does not add it again until Configure runs.
        /// </summary>
        private bool m_extraCallsActive = false;

        private bool m_hideWinnersPanel = false;

        public void TransitionIn()
        {
            m_transitionView.TransitionIn(true);
        }

        public void TransitionOut()
        {
            m_transitionView.TransitionOut();
        }

        /// <summary>
        /// Must run before the other methods, because it sets m_gameViewController and configures
        /// the child views. The winners view is taken out of the list before it is destroyed, so
        /// later loops never touch the destroyed object. Every view is deactivated before
        /// AnimSetPanel shows the one at activeIndex.
        /// </summary>
        public void Configure(GameViewController gameViewController, BPGameLogicConfig gameConfig, bool usingRightPanel)
        {
            m_hideWinnersPanel = gameConfig.StageData.hideWinnersPanel;
            if (m_hideWinnersPanel == true)
            {
                SidePanelViews.Remove(m_sidePanelWinners.gameObject);
                Destroy(m_sidePanelWinners.gameObject);
                m_sidePanelWinners = null;
            }

            for (int i = 0; i < this.SidePanelViews.Count; i++)
            {
                this.SidePanelViews[i].SetActive(false);
            }
            m_usingRightPanel = usingRightPanel;
            // With a right panel, the collections view lives there permanently and is taken out of
            // the rotation, which also makes TreasureChestClicked do nothing.
            if (m_usingRightPanel)
            {
                m_rightPanel = gameViewController.m_RightPanel;
                m_rightPanel.SetActive(true);
                m_sidePanelCollections.transform.SetParent(m_rightPanel.transform, false);
                m_sidePanelCollections.gameObject.SetActive(true);
                SidePanelViews.Remove(m_sidePanelCollections.gameObject);
            }

            // The extra-calls view starts hidden and outside the list; UpdateExtraCalls adds it
            // later.
            m_sidePanelExtraCalls.gameObject.SetActive(false);
            m_extraCallsActive = false;

            this.m_gameViewController = gameViewController;

            this.m_sidePanelCollections.Configure();
            this.m_callBoardView.Configure();
            if (m_hideWinnersPanel == false && m_sidePanelWinners != null)
            {
                this.m_sidePanelWinners.Configure();
            }
            AnimSetPanel();
        }

        public void OnBallCalled(Velrilix.Framework.Casual.Bingo.BallData ballData)
        {
            this.m_callBoardView.OnBallCalled(ballData);
        }

        public void OnWinnersChanged(WinnerData latestWinner)
        {
            if (m_hideWinnersPanel == false && m_sidePanelWinners != null)
            {
                this.m_sidePanelWinners.LatestWinnerChanged(latestWinner);
            }
        }

        public void OnPlayerBingosChanged(BPGameSummaryData summaryData)
        {
            this.m_sidePanelCollections.OnPlayerBingosChanged(summaryData);
        }

        public void OnCellRewarded(List<BPCardCellReward> gameRewards)
        {
            this.m_sidePanelCollections.onCellRewarded(gameRewards);
        }

        public void OnExtraCallsPurchased(bool bWasPurchased)
        {
            this.m_sidePanelExtraCalls.OnExtraCallsPurchased(bWasPurchased);
        }

        /// <summary>
        /// The arrow handlers only move activeIndex and fire the TransitionOut trigger. The views
        /// actually switch when AnimSetPanel runs, and that call also fires TransitionIn. The
        /// trigger is skipped while the animator's object is inactive.
        /// </summary>
        public void LeftArrowPressed()
        {
            PreviousPanel();          
            if (m_PanelAnimator.gameObject.activeSelf)
                m_PanelAnimator.SetTrigger("TransitionOut");
            BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewHide);
        }

        public void RightArrowPressed()
        {
            NextPanel();
            if (m_PanelAnimator.gameObject.activeSelf)
                m_PanelAnimator.SetTrigger("TransitionOut");
            BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewShow);
        }

        /// <summary>
        /// Appends the extra-calls view to the end of the rotation and jumps straight to it, with
        /// no animator trigger. Example: with views call board, winners and collections, the list
        /// grows to four and activeIndex becomes 3. Further calls while it is active are ignored,
        /// so the offer keeps the values from the first call.
        /// </summary>
        public void UpdateExtraCalls(int callCount, int potentialBingos, int extraCallsCost, Bingo.ReferenceData.StoreItem extraCallsStoreItem, bool extraCallsByIAP = false)
        {
            if (!m_extraCallsActive)
            {
                this.m_sidePanelExtraCalls.gameObject.SetActive(true);
                this.m_sidePanelExtraCalls.Configure(callCount, potentialBingos, extraCallsCost, extraCallsStoreItem, extraCallsByIAP, m_gameViewController, HideMoreCallsPanel);
                this.SidePanelViews.Add(m_sidePanelExtraCalls.gameObject);
                OverridePanelIndex(this.SidePanelViews.Count - 1);
                m_extraCallsActive = true;
            }
        }
        
        public void TreasureChestClicked()
        {
            if (!m_usingRightPanel)
            {
                // IndexOf returns -1 when the collections view is not in the list;
                // OverridePanelIndex then deactivates every view.
                OverridePanelIndex(this.SidePanelViews.IndexOf(m_sidePanelCollections.gameObject));
            }
        }

        /// <summary>
        /// Activates only the view at newActiveIndex and deactivates the rest, without firing any
        /// animator trigger.
        /// </summary>
        private void OverridePanelIndex(int newActiveIndex)
        {
            activeIndex = newActiveIndex;
            for (int i = 0; i < this.SidePanelViews.Count; i++)
            {
                if (i == activeIndex)
                {
                    this.SidePanelViews[i].SetActive(true);
                }
                else
                {
                    this.SidePanelViews[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Steps activeIndex down and wraps from 0 to the last index, while PreviousPanel steps up
        /// and wraps to 0. On an empty list this leaves it at -1.
        /// </summary>
        private void NextPanel()
        {
            activeIndex--;
            if (activeIndex < 0)
            {
                activeIndex = this.SidePanelViews.Count - 1;
            }
        }

        private void PreviousPanel()
        {
            activeIndex++;
            if (activeIndex >= this.SidePanelViews.Count)
            {
                activeIndex = 0;
            }
        }

        /// <summary>
        /// Applies activeIndex to the views and then fires TransitionIn. It is the step that makes
        /// an arrow press visible.
        /// </summary>
        public void AnimSetPanel()
        {
            for (int i = 0; i < this.SidePanelViews.Count; i++)
            {
                if (i == activeIndex)
                {
                    this.SidePanelViews[i].SetActive(true);
                }
                else
                {
                    this.SidePanelViews[i].SetActive(false);
                }
            }
            if(m_PanelAnimator.gameObject.activeSelf)
                m_PanelAnimator.SetTrigger("TransitionIn");
        }
        /// <summary>
        /// Passed to the extra-calls view as its hide callback. Stepping away before removing the
        /// view matters when the extra-calls view is the last entry and is active. Example: four
        /// views with activeIndex 3 moves to 2, which is still a valid index once the list shrinks
        /// to three.
        /// </summary>
        public void HideMoreCallsPanel()
        {
            NextPanel();
            if (m_PanelAnimator.gameObject.activeSelf)
                m_PanelAnimator.SetTrigger("TransitionOut");
            BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewHide);
            HideMoreCalls();
        }

        /// <summary>
        /// Removes the view from the rotation and hides it; m_extraCallsActive stays true.
        /// </summary>
        private void HideMoreCalls()
        {
            this.SidePanelViews.Remove(m_sidePanelExtraCalls.gameObject);
            m_sidePanelExtraCalls.gameObject.SetActive(false);
        }        
    }

    public class SidePanelExtraCallsView : MonoBehaviour
    {
        public BPText m_BingoCountText;
        public BPUIButton m_CurrencyButton;
        public BPText m_CurrencyButtonText;

        public BPUIButton m_IAPCurrencyButton;
        public BPText m_IAPCurrencyButtonText;

        public BPText m_HeaderText;
        public GameViewController m_gameViewController;

        public Image m_glow;
        public Image m_burst;

        /// <summary>
        /// The controller's HideMoreCallsPanel, run after the success effect finishes.
        /// </summary>
        private System.Action onPanelHidden;

        private bool m_extraCallsByIAP;

        private GenericWindowView m_purchasePendingView;

        /// <summary>
        /// Shows only one of the two buttons. In IAP mode it is the store button, with the price
        /// the payment provider formats for the item's vendor product id; otherwise it is the
        /// currency button labelled with cherryCost. The glow and burst start hidden, ready for the
        /// success effect.
        /// </summary>
        public void Configure(int callCount, int bingoCount, int cherryCost, Bingo.ReferenceData.StoreItem extraCallsStoreItem, bool extraCallsByIAP, GameViewController gameViewController, System.Action hidePanelCallback)
        {
            m_gameViewController = gameViewController;
            
            m_BingoCountText.SetText(bingoCount.ToString());

            m_extraCallsByIAP = extraCallsByIAP;

            if (m_extraCallsByIAP)
            {
                string price = BingoPop.Get().m_paymentProvider.GetFormattedPrice(extraCallsStoreItem.vendorProductId);
                m_IAPCurrencyButtonText.SetText(price);

                m_CurrencyButton.gameObject.SetActive(false);
                m_IAPCurrencyButton.gameObject.SetActive(true);
            }
            else
            {
                m_CurrencyButtonText.SetText(cherryCost.ToString());

                m_CurrencyButton.gameObject.SetActive(true);
                m_IAPCurrencyButton.gameObject.SetActive(false);
            }
        
            m_HeaderText.SetText(string.Format("{0} Extra Calls", callCount));
            m_glow.gameObject.SetActive(false);
            m_burst.gameObject.SetActive(false);
            onPanelHidden = hidePanelCallback;
        }

        public void ResumeGameCountdown()
        {
            m_gameViewController.ResumeGameCountdown();
        }

        public void PauseGameCountdown()
        {
            m_gameViewController.PauseGameCountdown();
        }

        /// <summary>
        /// Greys out the visible button so it cannot be pressed again during the purchase, pauses
        /// the countdown, and then asks the game view controller to buy. The result comes back
        /// through OnExtraCallsPurchased. In IAP mode the pending window is kept so it can be
        /// closed later.
        /// </summary>
        public void ButtonClicked()
        {
            if (m_extraCallsByIAP)
            {
                m_IAPCurrencyButton.SetState(false, BPButtonColor.BPButtonColors.Grey);
                m_purchasePendingView = GenericWindowView.ShowTransactionResult(Velrilix.Library.IAP.VelrilixPurchaseResult.Started);
            }
            else
            {
                m_CurrencyButton.SetState(false, BPButtonColor.BPButtonColors.Grey);
            }
            m_gameViewController.PauseGameCountdown();
            m_gameViewController.PurchaseExtraCalls();
            BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnButtonClick);
        }

        /// <summary>
        /// Closes any pending window first. Every failure branch ends in OnPurchaseFlowExit: at
        /// once when offline, or when the failure window or currency store closes. On success the
        /// glow and burst fade and scale in, and the burst fade's completion calls HidePanel.
        /// </summary>
        public void OnExtraCallsPurchased(bool bWasPurchased)
        {
            if(m_purchasePendingView != null)
            {
                m_purchasePendingView.Hide();
                m_purchasePendingView = null;
            }

            if (!bWasPurchased)
            {
                // check connection
                if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
                {
                    OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
                    OnPurchaseFlowExit();
                    return;
                }

                if(m_extraCallsByIAP)
                {
                    GenericWindowView view = GenericWindowView.ShowTransactionResult(Velrilix.Library.IAP.VelrilixPurchaseResult.Failed);
                    view.SetOnHidden(OnPurchaseFlowExit);
                }
                else
                {
                    BingoPop.Get().lobbyController.ShowCherryStore(OnPurchaseFlowExit, true);
                }
            }
            else
            {
                m_glow.gameObject.SetActive(true);
                m_burst.gameObject.SetActive(true);
                VelrilixAnim.Get().FadeInOut(m_glow.gameObject, Color.clear, Color.white, 1.2f, 1);
                VelrilixAnim.Get().FadeInOut(m_burst.gameObject, Color.clear, Color.white, 1.2f, 1, HidePanel);
                VelrilixAnim.Get().Scale(m_glow.gameObject, Vector3.zero, Vector3.one, 1f, null, 0, VelrilixAnimEaseType.EaseOutQuad);
                VelrilixAnim.Get().Scale(m_burst.gameObject, Vector3.zero, Vector3.one, 1f, null, 0, VelrilixAnimEaseType.EaseOutQuad);
            }
        }

        /// <summary>
        /// Resumes the countdown and re-enables both buttons, since it does not check which one was
        /// used.
        /// </summary>
        private void OnPurchaseFlowExit()
        {
            m_gameViewController.ResumeGameCountdown();
            m_CurrencyButton.SetState(true, BPButtonColor.BPButtonColors.Green);
            m_IAPCurrencyButton.SetState(true, BPButtonColor.BPButtonColors.Green);
        }

        private void HidePanel()
        {
            if (onPanelHidden != null)
            {
                onPanelHidden();
            }
        }
    }

    /// <summary>
    /// Shows a random player count and a list of winner rows that scrolls up by one row each time
    /// new winners land.
    /// </summary>
    public class SidePanelWinners : MonoBehaviour
    {
        public BPText PlayerCount;
        public LeftPanelNewWinnerObject Winner_Template;
        public GameObject disabledMessage;

        private RectTransform ListParent;

        /// <summary>
        /// The list's y position when the latest row was created; the scroll eases from here.
        /// </summary>
        private float yScrollStart;
        /// <summary>
        /// Anchored y for the next row. It drops by row height plus padding for each row created
        /// and also feeds the scroll target.
        /// </summary>
        private float nextObjectYPosition;

        /// <summary>
        /// Oldest row is at the front. Filled rows are queued again at the back, and rows are
        /// trimmed from the front once there are more than MaxWinnerObjects.
        /// </summary>
        private Queue<LeftPanelNewWinnerObject> ActiveWinnerObjects = new Queue<LeftPanelNewWinnerObject>();
        private Queue<WinnerData> QueuedWinners = new Queue<WinnerData>();

        private const int MinPlayerTotal = 40;
        private const int MaxPlayerTotal = 125;
        private const int VisibleCount = 5;
        private const int MaxWinnerObjects = 10;
        private const float WinnerObjectPadding = 10f;

        /// <summary>
        /// Scroll progress from 0 to 1. It starts at 1, meaning idle, and ProcessQueuedWinners
        /// resets it to 0 to start a one-second scroll.
        /// </summary>
        private float offsetCounter = 1.0f;

        /// <summary>
        /// The template stays inactive and is only cloned; its parent is the container that
        /// scrolls. For a resumed game, the disabled message replaces the list and the count and no
        /// rows are made, and LatestWinnerChanged and Update also do nothing.
        /// </summary>
        public void Configure()
        {
            Winner_Template.gameObject.SetActive(false);

            ListParent = Winner_Template.transform.parent.gameObject.GetRectTransform();
            
            if (IsResumedGame())
            {
                DisablePanel();
                return;
            }

            SetPlayerCount();
            CreateInitialWinnerObjects();
        }

        public void LatestWinnerChanged(WinnerData latestWinner)
        {
            if (IsResumedGame())
            {
                return;
            }

            QueuedWinners.Enqueue(latestWinner);
        }

        /// <summary>
        /// Winners queued during a frame are applied together here, not in LatestWinnerChanged.
        /// </summary>
        private void Update()
        {
            if (IsResumedGame())
            {
                return;
            }

            if (QueuedWinners.Count > 0)
            {
                UpdateWinnerObjects();
            }

            if (ShouldScroll())
            {
                AnimateScrollToBottom();
            }
        }

        private bool IsResumedGame()
        {
            return BingoPop.Get() != null && BingoPop.Get().m_CurrentGameConfig.isResumedGame;
        }

        private void DisablePanel()
        {
            PlayerCount.gameObject.SetActive(false);
            ListParent.gameObject.SetActive(false);
            disabledMessage.SetActive(true);
        }

        private void SetPlayerCount()
        {
            // Random.Range with int arguments excludes the upper bound, so the count falls between
            // 40 and 124.
            int count = UnityEngine.Random.Range(MinPlayerTotal, MaxPlayerTotal);
            
            PlayerCount.SetText("Players: " + count);
        }

        /// <summary>
        /// Creates five placeholder rows stacked downward from the template's y position; the first
        /// three get medals.
        /// </summary>
        private void CreateInitialWinnerObjects()
        {
            nextObjectYPosition = Winner_Template.GetRectTransform().anchoredPosition.y;

            for (int i = 0; i < VisibleCount; i++)
            {
                LeftPanelNewWinnerObject winnerObject = CreateWinnerObject();

                winnerObject.PrepPanelMedal(i < 3, i);

                ActiveWinnerObjects.Enqueue(winnerObject);
            }
        }

        private bool ShouldScroll()
        {
            return ActiveWinnerObjects.Count > VisibleCount;
        }

        /// <summary>
        /// Adds frame time to offsetCounter and eases the list's y from yScrollStart toward the
        /// target. Once a second has passed it snaps exactly onto the target.
        /// </summary>
        private void AnimateScrollToBottom()
        {
            if (offsetCounter < 1)
            {
                offsetCounter += Time.deltaTime;

                if (offsetCounter >= 1)
                {
                    offsetCounter = 1;
                    Vector2 listPosition = ListParent.anchoredPosition;
                    listPosition.y = GetYScrollTarget();
                    ListParent.anchoredPosition = listPosition;
                }
                else
                {
                    Vector2 listPosition = ListParent.anchoredPosition;
                    listPosition.y = Mathf.Lerp(yScrollStart, GetYScrollTarget(), VelrilixAnimEase.EaseInOutQuad(offsetCounter, 0f, 1f, 1f));
                    ListParent.anchoredPosition = listPosition;
                }
            }
        }

        /// <summary>
        /// Example: template y 0, row height 50, padding 10. After five rows, nextObjectYPosition
        /// is -300 and the target is -(-300 + 300) = 0. After a sixth row it is -360 and the target
        /// is 60, so the list moves up by one row plus padding.
        /// </summary>
        private float GetYScrollTarget()
        {
            float height = (VisibleCount + 1) * Winner_Template.GetRectTransform().rect.height;
            return -(nextObjectYPosition + height);
        }

        /// <summary>
        /// objectsNeeded starts at the queue count, and the reused rows plus the newly created rows
        /// add up to exactly that. ProcessQueuedWinners therefore dequeues every queued winner.
        /// </summary>
        private void UpdateWinnerObjects()
        {
            List<LeftPanelNewWinnerObject> winnerObjects = new List<LeftPanelNewWinnerObject>();

            int objectsNeeded = QueuedWinners.Count;

            AddUnusedWinnerObjects(winnerObjects, ref objectsNeeded);

            CreateNewWinnerObjects(winnerObjects, objectsNeeded);

            ProcessQueuedWinners(winnerObjects);

            DestroyExcessWinnerObjects();
        }

        /// <summary>
        /// Keeps at most ten rows, destroying the oldest first.
        /// </summary>
        private void DestroyExcessWinnerObjects()
        {
            while (ActiveWinnerObjects.Count > MaxWinnerObjects)
            {
                LeftPanelNewWinnerObject winnerObject = ActiveWinnerObjects.Dequeue();
                UnityEngine.Object.Destroy(winnerObject.gameObject);
            }
        }

        /// <summary>
        /// Takes unset rows from the front of the queue only and stops at the first row that is
        /// set. These are the placeholders made by CreateInitialWinnerObjects.
        /// </summary>
        private void AddUnusedWinnerObjects(List<LeftPanelNewWinnerObject> winnerObjects, ref int objectsNeeded)
        {
            while (objectsNeeded > 0 && ActiveWinnerObjects.Count > 0 && ActiveWinnerObjects.Peek().HasBeenSet == false)
            {
                LeftPanelNewWinnerObject winnerObject = ActiveWinnerObjects.Dequeue();
                winnerObjects.Add(winnerObject);

                objectsNeeded--;
            }
        }

        private void CreateNewWinnerObjects(List<LeftPanelNewWinnerObject> winnerObjects, int objectsNeeded)
        {
            for (; objectsNeeded > 0; objectsNeeded--)
            {
                LeftPanelNewWinnerObject newWinnerObject = CreateWinnerObject();
                winnerObjects.Add(newWinnerObject);
            }
        }

        private void ProcessQueuedWinners(List<LeftPanelNewWinnerObject> winnerObjects)
        {
            for (int k = 0; k < winnerObjects.Count; k++)
            {
                WinnerData data = QueuedWinners.Dequeue();
                LeftPanelNewWinnerObject winnerObject = winnerObjects[k];

                winnerObject.SetPanelWinner(data, true, true);
                ActiveWinnerObjects.Enqueue(winnerObject);
            }

            // Restarts the scroll. If rows arrive mid-scroll, the scroll starts again from the y
            // stored at the last row creation.
            offsetCounter = 0;
        }

        /// <summary>
        /// Each clone is placed at nextObjectYPosition, then UpdateScrollingOffsets moves that
        /// position down for the next clone.
        /// </summary>
        private LeftPanelNewWinnerObject CreateWinnerObject()
        {
            GameObject newObject = UnityEngine.Object.Instantiate(Winner_Template.gameObject);
            newObject.transform.SetParent(ListParent, false);
            newObject.SetActive(true);

            LeftPanelNewWinnerObject panel = newObject.GetComponent<LeftPanelNewWinnerObject>();

            RectTransform newWinnerObject = newObject.GetRectTransform();
            newWinnerObject.anchoredPosition = new Vector2(newWinnerObject.anchoredPosition.x, nextObjectYPosition);

            UpdateScrollingOffsets(newWinnerObject);

            return panel;
        }

        private void UpdateScrollingOffsets(RectTransform lastWinnerObject)
        {
            yScrollStart = ListParent.anchoredPosition.y;
            nextObjectYPosition -= WinnerObjectPadding + lastWinnerObject.rect.height;
        }
    }

    /// <summary>
    /// NoWayClicked switches back to the button state. ExitClicked hides the menu before quitting
    /// the game.
    /// </summary>
    public class QuitStateController : MonoBehaviour
    {
        public GameObject ButtonState;
        public GameObject QuitState;
        public InGameMenuView MenuView;

        public void NoWayClicked()
        {
            ButtonState.gameObject.SetActive(true);
            QuitState.gameObject.SetActive(false);
        }

        public void ExitClicked()
        {
            MenuView.Hide();
            MenuView.m_gameViewController.QuitGame();
        }
    }
}
