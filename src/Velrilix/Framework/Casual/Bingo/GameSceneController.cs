/*
 * Builds and runs a game: StartGame creates the shared summary data, gives it to a new
 * GameController, wires in the view controller, this scene and audio, then starts a new game and
 * its countdown. Update ticks the controller every frame.
 */
using UnityEngine;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.Bingo
{
    public class GameSceneController : CasualSceneController
    {
        protected GameSummaryData m_gameSummaryData;

        protected GameController m_gameController;

        protected VelrilixSoundController m_audioController;

        public GameViewController m_gameViewController;

        public virtual void QuitGame()
        {
        }

        protected virtual void StartGame(GameLogicConfig config)
        {
            m_gameSummaryData = new GameSummaryData(config);

            m_gameController = new GameController(m_gameSummaryData);

            m_gameController.SetControllers(m_gameViewController, this, m_audioController);

            m_gameController.NewGame(config);

            m_gameController.StartGameCountdown();
        }

        protected override void Update()
        {
            // This stays null until StartGame runs, so earlier frames only run the base update.
            if (m_gameController != null)
            {
                m_gameController.Update(Time.deltaTime);
            }

            base.Update();
        }
    }
}
