/*
 * Forms the view side of a bonus round. OnGameCreated caches the round controller and audio
 * controller and shows the game view; after that, PresentationFinished forwards to that
 * controller. The round, bonus-end and menu hooks are virtual, and only the menu hooks do anything
 * here, by logging. GetTestConfig returns null unless overridden.
 */
using UnityEngine;
using Velrilix.Framework.Casual.View;
using Velrilix.Framework.Casual.BonusRound.Logic;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.BonusRound.GameScene
{
	public class BonusRoundViewController : CasualViewController
	{
        protected BonusRoundController  m_controller = null;    //cached from the beginning of the round, not set on multiple rounds.
        protected VelrilixSoundController   m_audioController = null;

        /// <summary>
        /// Optional; when set, BonusRoundSceneController.StartGame initializes it and OnGameCreated
        /// shows it.
        /// </summary>
        public CasualView m_gameView = null;

        public BonusRoundViewController()
        {
        }

        public virtual void OnGameCreated( BonusRoundController cntrl, BonusRoundSceneController sceneCntrl, VelrilixSoundController audioCntrl)
        {
            m_controller = cntrl;
            m_audioController = audioCntrl;
            if( null != m_gameView )
            {
                m_gameView.Show();
            }
        }

        public virtual void OnRoundEnded(int nRound, BonusRoundData.WinResult result)
        {
        }

        public virtual void OnBonusEnded()
        {
        }

        /// <summary>
        /// OnGameCreated must run first, since m_controller starts as null.
        /// </summary>
        public void PresentationFinished()
        {
            m_controller.PresentationFinished();
        }

        //right now these are generally for testing
        public virtual BonusRoundLogicConfig GetTestConfig()
        {
            return null;
        }

		//derived classes override these to handle ui stuff

		#region Events
		public virtual void OnMenuResume()
        {
            Debug.Log("Clicked on Resume from Menu");
        }
        public virtual void OnMenuSettings()
        {
            Debug.Log("Clicked on Settings Menu");
        }
        public virtual void OnMenuHelp()
        {
            Debug.Log("Clicked on Help Menu");
        }

        public virtual void OnMenuExit()
        {
            Debug.Log("Clicked on Exit Menu");
        }
        #endregion
    }
}
