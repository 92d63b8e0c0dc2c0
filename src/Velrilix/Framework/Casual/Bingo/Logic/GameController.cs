/*
 * Drives one bingo round frame by frame. It builds a game logic object, wires that logic's cell,
 * card and powerup events to its own handlers, and passes each event on to the view controller
 * when one is set. NewGame must run before any other call that touches the logic, and
 * StartGameCountdown then moves the round from Waiting to Starting. Update counts that countdown
 * down and starts play when it reaches zero. Once the logic reports RoundOver, Update counts down
 * the logic's round end time and then asks the scene controller to quit. Player touches flow the
 * other way, from OnCellTouched into the logic.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Logic;
using Velrilix.Framework.Casual.Bingo.Game;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class GameController : LogicController
    {
        /// <summary>
        /// NewGame creates this object fresh for each game. Every other method uses it without a
        /// null check, so they all need NewGame to have run first.
        /// </summary>
        private GameLogic m_activeLogic;

        private GameViewController m_gameViewController;
        private GameSceneController m_gameSceneController;
        private VelrilixSoundController m_audioController;

        public GameLogicConfig m_gameConfig;
        public GameSummaryData m_gameSummaryData;

        /// <summary>
        /// Set by the first OnGameEnded so the scene quits once, even though Update keeps reaching
        /// the RoundOver branch on later frames. Nothing here clears it.
        /// </summary>
        private bool bIsQuitting = false;
        /// <summary>
        /// Seconds left in the Starting countdown. StartGameCountdown resets it to 5 before each
        /// countdown.
        /// </summary>
        private float m_timeUntilRoundStart = 5f;
        /// <summary>
        /// Seconds spent in RoundOver. It only grows while in that state, and StartGame sets it
        /// back to zero.
        /// </summary>
        private float m_timeSinceRoundEnded = 0;

        public GameController (GameSummaryData gameSummaryData)
        {
            m_gameSummaryData = gameSummaryData;
        }

        /// <summary>
        /// The view controller may be null, and then every view notification is skipped. The scene
        /// controller is used without a null check in OnGameEnded.
        /// </summary>
        public void SetControllers(GameViewController gameViewController, GameSceneController gameSceneController, VelrilixSoundController audioController)
        {
            m_gameSceneController = gameSceneController;
            m_gameViewController = gameViewController;
            m_audioController = audioController;
        }

        /// <summary>
        /// Factory hook for subclasses. NewGame calls it once per game.
        /// </summary>
        protected virtual GameLogic CreateGameLogic()
        {
            return new TimedBingoLogic();
        }

        public virtual void NewGame(GameLogicConfig config)
        {
            m_gameConfig = config;
            m_activeLogic = CreateGameLogic();

            // Setup the logic callbacks
            BingoCallbackData callbacks = new BingoCallbackData()
            {
                m_cellCallbacks = new CellCallbackData() 
                { 
                    m_OnCellStateChanged = OnCellStateChanged,
                    m_OnCellRewardAdded = OnCellRewardAdded
                },
                m_cardCallbacks = new CardCallbackData() 
                {
                    m_OnCardStateChanged = OnCardStateChanged,
                    m_OnBallCalled = OnBallCalled,
                    m_OnBingosChanged = OnBingosChanged
                },
                m_powerupCallbacks = new PowerupCallbackData() 
                {
                    m_OnPowerupActivated = OnPowerupActivated,
                    m_OnPowerupLevelChanged = OnPowerupLevelChanged,
                }
            };

            // The callbacks must be stored before Configure, because Configure reads them to build
            // the internal callbacks it hands to the game data and the powerup logic.
            m_activeLogic.SetupCallbacks(callbacks);

            // Configure the logic using the config data
            m_activeLogic.Configure(config, m_gameSummaryData);

            // A new logic starts in Idle, the enum's default value, so this change always takes
            // effect. Waiting holds the round until StartGameCountdown is called.
            m_activeLogic.SetGameState(GameLogic.GameState.Waiting);

            // Runs after Configure, so the view receives the cards the card generator has just
            // built.
            OnGameCreated();
        }

        public void StartGameCountdown()
        {
            m_activeLogic.SetGameState(GameLogic.GameState.Starting);

            m_timeUntilRoundStart = 5f;
        }

        /// <summary>
        /// Entering InProgress makes the logic start its powerup logic. SetGameState ignores a
        /// repeat of the current state, so a second call does not restart the powerups.
        /// </summary>
        public void StartGame()
        {
            m_activeLogic.SetGameState(GameLogic.GameState.InProgress);

            m_timeSinceRoundEnded = 0;
        }

        public void OnGameCreated()
        {
            if (m_gameViewController != null)
            {
                m_gameViewController.OnGameCreated(m_activeLogic.GetCards(), this, m_gameSceneController, m_audioController);
            }
        }

        public void OnRoundStarting(float timeUntilStart)
        {
            if (m_gameViewController != null)
            {
                m_gameViewController.OnRoundStarting(timeUntilStart);
            }
        }

        public void OnRoundEnded(float timeUntilQuit)
        {
            if (m_gameViewController != null)
            {
                m_gameViewController.OnRoundEnded(timeUntilQuit);
            }
        }

        public virtual void OnGameEnded()
        {
            // Make sure we only quit when we should.
            if (bIsQuitting)
            {
                return;
            }

            bIsQuitting = true;

            // There is no null check here, so a scene controller must have been supplied through
            // SetControllers.
            m_gameSceneController.QuitGame();
        }

        public virtual void OnBingosChanged(int nNumBingos)
        {
            if (null != m_gameViewController)
            {
                // The payout is recomputed from the whole summary each time. It does not come from
                // nNumBingos, which is the count for the one card that just changed.
                int totalPayout = m_gameSummaryData.GetTotalBingoPayout();
                m_gameViewController.OnBingosChanged(nNumBingos, totalPayout);
            }
        }

        public virtual void OnCellRewardAdded(CardCellData cellData)
        {
            if (null != m_gameViewController)
            {
                m_gameViewController.OnCellRewardAdded(cellData);
            }
        }

        public virtual void OnPowerupActivated(PowerupData pd)
        {
            if (null != m_gameViewController)
            {
                m_gameViewController.OnPowerupActivated(pd);
            }
        }

        public virtual void OnPowerupLevelChanged(PowerupData pd)
        {
            if (null != m_gameViewController)
            {
                m_gameViewController.OnPowerupLevelChanged(pd);
            }
        }

        /// <summary>
        /// Passed straight to the logic, which rejects touches on cards already at their bingo
        /// limit and on numbers not yet called.
        /// </summary>
        public void OnCellTouched(int column, int row, int cardIndex)
        {
            m_activeLogic.OnCellTouched(column, row, cardIndex);
        }

        protected void OnBallCalled(BallData ballData, BallData nextBallData)
        {
            if (m_gameViewController != null)
            {
                m_gameViewController.OnBallCalled( ballData, nextBallData );
            }
        }

        /// <summary>
        /// The logic has already used validateBingo before this point; the view only receives the
        /// cell.
        /// </summary>
        protected void OnCellStateChanged(CardCellData cellData, bool validateBingo)
        {
            if (m_gameViewController != null)
            {
                m_gameViewController.OnCellStateChanged( cellData );
            }
        }

        protected void OnCardStateChanged(CardData cardData)
        {
            if (m_gameViewController != null)
            {
                m_gameViewController.OnCardStateChanged( cardData );
            }
        }

        public int UpdateNearBingos()
        {
            return m_activeLogic.UpdateNearBingos();
        }

        public int GetPowerupInterval()
        {
            return m_activeLogic.GetPowerupInterval();
        }

        public GameLogic.GameState GetState()
        {
            return m_activeLogic.GetGameState();
        }

        /// <summary>
        /// The logic is updated first, and the state it then reports picks the branch. InProgress
        /// and Idle need no per-frame work here.
        /// </summary>
        public override void Update(float deltaTime)
        {
            m_activeLogic.Update(deltaTime);

            switch (m_activeLogic.GetGameState())
            {
                // This state is possible if you enter from the ad screen offline.
                case GameLogic.GameState.Waiting:
                    break;
                case GameLogic.GameState.Starting:

                    m_timeUntilRoundStart -= deltaTime;

                    // The view gets the value before it is clamped, so on the last countdown frame
                    // it can see a small negative number. For example, 0.01 minus a 0.016 step
                    // gives -0.006.
                    OnRoundStarting(m_timeUntilRoundStart);

                    if (m_timeUntilRoundStart < 0)
                    {
                        m_timeUntilRoundStart = 0;
                    }

                    // After the clamp, this fires on the frame the timer reaches or passes zero.
                    // StartGame switches the state to InProgress, so this branch is not entered
                    // again.
                    if (m_timeUntilRoundStart <= 0)
                    {
                        StartGame();
                    }

                    break;
                case GameLogic.GameState.InProgress:
                    break;
                case GameLogic.GameState.Idle:
                    break;
                case GameLogic.GameState.RoundOver:

                    m_timeSinceRoundEnded += deltaTime;

                    // The logic copies m_roundEndTime from the config when it enters RoundOver.
                    // With 10 seconds and frames of 0.5, the value reaches 0 and the quit happens
                    // on the twentieth RoundOver frame.
                    float timeUntilQuit = m_activeLogic.GetGameData().m_roundEndTime - m_timeSinceRoundEnded;

                    OnRoundEnded(timeUntilQuit);

                    if (timeUntilQuit <= 0)
                    {
                        OnGameEnded();
                    }

                    break;
            }
         }
    }
}
