/*
 * Hosts a bonus round in a scene. StartGame creates the summary data and the controller,
 * initializes the view's game view when one is set, wires the view, scene and audio controllers,
 * and starts the game. Update then ticks the controller with the frame time before running the
 * base update.
 */
using UnityEngine;
using Velrilix.Framework.Casual.BonusRound.Logic;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.BonusRound.GameScene
{
	public class BonusRoundSceneController : CasualSceneController
	{
		protected BonusRoundSummaryData m_summaryData = null;
		protected BonusRoundController m_controller = null;
		protected VelrilixSoundController m_audioController = null;
        public BonusRoundViewController m_viewController = null;

		public BonusRoundSceneController()
		{			
		}

		public virtual void QuitGame()
		{
		}

        /// <summary>
        /// m_viewController must be assigned before this is called, since its m_gameView is read
        /// here.
        /// </summary>
        protected virtual void StartGame(BonusRoundLogicConfig config)
		{
			m_summaryData = new BonusRoundSummaryData(config);
			m_controller = new BonusRoundController(m_summaryData);

            if (null != m_viewController.m_gameView)    //if we have a pixel-based game view, we want the logic to know about it.
            {
                m_viewController.m_gameView.Initialize(m_viewController, null, true);
            }
			
			m_controller.SetControllers(m_viewController, this, m_audioController);
            m_controller.NewGame(config);
		}

		public virtual void TestGame()
		{
		}

        public virtual void TestFiftyFiftyGame()
        {
        }
        public virtual void TestPrizeWheelGame()
        {
        }

        protected override void Update()
        {
            // No controller exists until StartGame runs, so frames before that only run the base
            // update.
            if (null != m_controller)
            {
                m_controller.Update(Time.deltaTime);
            }
            base.Update();
        }
    }
}
