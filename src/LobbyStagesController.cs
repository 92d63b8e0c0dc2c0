/*
 * Switches the lobby between the common and high-roller stage lists. Setup restores the lobby key
 * saved on the lobby controller, creates that lobby's stages controller and forces a switch to it.
 * A switch plays the entry sound, logs, blocks touches on the outgoing stage views, hides the UI,
 * ensures the target controller exists and transitions to it. The outgoing controller is destroyed
 * when the transition completes, which also shows the UI again. Each frame in the common lobby,
 * the background offset follows the stage list's scroll position.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core;
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;


	public class LobbyStagesController : MonoBehaviour
	{
		public HighRollerStagesController highRollerStagesControllerPrefab;
		public GameObject commonStagesControllerPrefab;

		public Image backgroundImage;
		public TransitionView[] transitionableViews;

		private HighRollerStagesController highRollerStagesController;
		private StagesController commonStagesController;

		/// <summary>
		/// Reassigned on every switch and again from the incoming controller's lobbyKey once its
		/// transition starts.
		/// </summary>
		private RDStage.LobbyKey currentLobbyKey;
		private HighRollerVisualController hrVisualController;

        private LobbySceneController m_sceneController;
        public float commonParallaxDepth = 1f;
        public float commonBGParallaxMoveRange = 70f;
        public float foregroundParallaxMoveRange = 1f;

        public void Setup(LobbySceneController sceneController)
        {
            m_sceneController = sceneController;

            this.currentLobbyKey = BingoPop.Get().lobbyController.previousSceneLobbyKey;

            InstantiateController(currentLobbyKey);
            // forceLoad runs the switch even though the key already matches. The matching key also
            // marks this as the first location, so no entry sound plays.
            SwitchLobbyStage(currentLobbyKey, true);
		}

		public RDStage.LobbyKey GetCurrentLobbyKey()
		{
			return currentLobbyKey;
		}

		private void Update()
		{
			if (currentLobbyKey == RDStage.LobbyKey.CommonLobby)
			{
				this.DoParallaxHackCommon();
			}
		}

		public StagesController GetCurrentStageController()
		{
			if (currentLobbyKey == RDStage.LobbyKey.CommonLobby)
			{
				return commonStagesController;
			}

			return highRollerStagesController;
		}

		public void SwitchLobbyStage(RDStage.LobbyKey nextLobbyKey, bool forceLoad = false)
		{
			if (currentLobbyKey != nextLobbyKey || forceLoad)
			{
                // None is never saved as the previous lobby key.
                if (nextLobbyKey != RDStage.LobbyKey.None)
                {
                    BingoPop.Get().lobbyController.previousSceneLobbyKey = nextLobbyKey;
                }

                bool firstLocation = false;
                // True for the first lobby after None and for a forced reload of the same lobby;
                // only in those cases is the entry sound suppressed.
                if (currentLobbyKey == RDStage.LobbyKey.None || currentLobbyKey == nextLobbyKey)
                {
                    firstLocation = true;
                }

                currentLobbyKey = nextLobbyKey;

                if(currentLobbyKey == RDStage.LobbyKey.CommonLobby)
                {

                    if(!firstLocation)
                    {
                        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnStandardLobbyEnter, -1, SoundCategory.SFX);
                    }
                    BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "classic_path_button");
					if (highRollerStagesController != null) {
						this.HandleStageViewsTransitionToNextLobby (highRollerStagesController.stageViews);
					}
                }
                else if(currentLobbyKey == RDStage.LobbyKey.HighRollerLobby)
                {
                    if(!firstLocation)
                    {
                        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnHighrollerLobbyEnter, -1, SoundCategory.SFX);
                    }
					BingoPop.Get().analytics.SendLegacyLog (GameLogType.Lobby, "high_stakes_path_button");
					if (commonStagesController != null) {
						this.HandleStageViewsTransitionToNextLobby (commonStagesController.stageViews);
					}
                }
				
                // HideUI calls its completion right after starting the views' transitions, so
                // UIHidden runs immediately.
                HideUI(new Action(UIHidden));
			}

            // The background sprite and the stage snap run even when no switch happened.
            m_sceneController.ChangeBackgroundSprite(this.GetCurrentBackgroundPath());

            StagesController currentStage = this.GetCurrentStageController();
            if(currentStage != null)
            {
                currentStage.SnapToCurrentStage();
            }
		}

		/// <summary>
		/// Each outgoing stage view has touch disabled so it cannot be used during the lobby
		/// change.
		/// </summary>
		private void HandleStageViewsTransitionToNextLobby(List<StageView> stages)
		{
			foreach (StageView stage in stages) {
				stage.DisallowTouchForTwoSeconds ();
			}
		}

		/// <summary>
		/// Any key other than HighRollerLobby, including None, builds the common controller.
		/// </summary>
		private void InstantiateController(RDStage.LobbyKey key)
		{
			if (key == RDStage.LobbyKey.HighRollerLobby)
			{
				highRollerStagesController = Instantiate(highRollerStagesControllerPrefab);
				highRollerStagesController.InitializeVisuals(backgroundImage.gameObject.transform);
				highRollerStagesController.transform.SetParent(this.transform, false);
			}
			else
			{
				commonStagesController = Instantiate(commonStagesControllerPrefab).GetComponent<StagesController>();
				commonStagesController.transform.SetParent(this.transform, false);
                var stageTransitionView = commonStagesController.GetComponent<StagesTransitionView>();
                stageTransitionView.initializeInOutPosition = true;
			}
		}
			
		private void UIHidden()
		{
			switch (currentLobbyKey)
			{
                case RDStage.LobbyKey.CommonLobby:
					// A missing or destroyed controller is rebuilt before the transition.
					if (commonStagesController == null || !commonStagesController)
					{
						InstantiateController(currentLobbyKey);
					}
					transitionToCommonLobby();
					break;
                // Covers HighRollerLobby and also None.
                default:
					if (highRollerStagesController == null || !highRollerStagesController)
					{
						InstantiateController(currentLobbyKey);
					}
                    transitionToHighRollerLobby();

					break;
				}
		}
		public string GetCurrentBackgroundPath()
        {
            string path;
            switch (currentLobbyKey)
            {
                case RDStage.LobbyKey.HighRollerLobby:
                    path = "Sprites/Lobby/highrollerLobbyBG";
                    break;
                case RDStage.LobbyKey.CommonLobby:
                default:
                    path = "Sprites/Lobby/standardLobbyBG";
                    break;
            }

            return path;
        }

		private void transitionToHighRollerLobby()
		{
			// With a common controller present, it transitions out while the high-roller one
			// transitions in and calls DestroyCommon when done. Otherwise the high-roller
			// controller snaps in and cleanup runs at once.
			if (commonStagesController != null)
			{
				this.commonStagesController.transitionView.TransitionOut();

				this.highRollerStagesController.TransitionIn(DestroyCommon);
			}
			else
			{
				this.highRollerStagesController.QuickTransitionIn();
				this.DestroyCommon();
			}

            currentLobbyKey = this.highRollerStagesController.lobbyKey;
		}

		private void transitionToCommonLobby()
		{
			if (highRollerStagesController != null)
			{
				// Mirrors the high-roller path; DestroyHighRollers is the completion when a
				// high-roller controller exists.
				highRollerStagesController.TransitionOut(null);

				commonStagesController.TransitionIn(DestroyHighRollers);
			}
			else
			{
				commonStagesController.QuickTransitionIn();
				DestroyHighRollers();
			}

            currentLobbyKey = this.commonStagesController.lobbyKey;
		}

        private void DoParallaxHackCommon()
        {
            if (this.commonStagesController == null || this.commonStagesController.stageViews == null || this.commonStagesController.stageViews.Count <= 0)
            {
                return;
            }

            // A visual width of 6400 turns the list's local x into progress; e.g. x = -3200 gives
            // 0.5, and with a depth of 1 and a range of 70, the Lerp yields an offset of 0; x = 0
            // yields 70.
            float visualWidth = 6400f;

            float positionProgress = this.commonStagesController.stageViews[0].transform.parent.localPosition.x / -visualWidth;
            float bgPosition = positionProgress * commonParallaxDepth;

            // Mathf.Lerp clamps its factor to 0..1, so the offset stays between plus and minus the
            // move range.
            float bgOffset = Mathf.Lerp(this.commonBGParallaxMoveRange, -this.commonBGParallaxMoveRange, bgPosition);

            m_sceneController.SetBackgroundOffset(bgOffset);
        }

		private void DestroyHighRollers()
		{
			// Skipped entirely when no game instance is available, leaving the UI hidden and the
			// controller alive.
			if (BingoPop.Get() != null)
			{
				ShowUI();

				if (highRollerStagesController != null)
				{
					Destroy(this.highRollerStagesController.gameObject);
				}

				this.highRollerStagesController = null;
			}
		}

		private void DestroyCommon()
		{
			if (BingoPop.Get() != null)
			{
				ShowUI();

				if (commonStagesController != null)
				{
					Destroy(commonStagesController.gameObject);
				}

				this.commonStagesController = null;

				// Reached only from the high-roller transition, after that controller has been
				// created.
				highRollerStagesController.InitializeStageViews();
			}
		}

		public void HideUI(Action completion)
		{
			for (int i = 0; i < transitionableViews.Length; i++)
			{
				if (transitionableViews[i] != null)
				{
					// Null entries are skipped; every other view transitions out.
					transitionableViews[i].TransitionOut();
				}
			}

			if (completion != null)
			{
				completion();
			}
		}

		public void ShowUI()
		{
			for (int i = 0; i < transitionableViews.Length; i++)
			{
				if (transitionableViews[i] == null)
				{
					continue;
				}

				if (i == (transitionableViews.Length - 1))
				{
					transitionableViews[i].TransitionIn(true);
				}
				else
				{
					transitionableViews[i].TransitionIn(true);
				}
			}

            // The background sprite path is reset after the views start transitioning back in.
            m_sceneController.SetBackgroundSpritePath();
        }
	}
