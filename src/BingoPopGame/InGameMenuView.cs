/*
 * Menu window that stores the game view controller passed to its Setup overload, then runs the
 * base window setup and reads the current flow's default theme.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BingoPopGame {
	public class InGameMenuView : WindowController
	{
        public static string WindowPrefab = "Prefabs/GameView/NewUI/InGameMenu";

		public GameViewController m_gameViewController;

		public void Setup(GameViewController gameViewController)
		{
			m_gameViewController = gameViewController;
			Setup();
		}

		public override void Setup()
		{
			base.Setup();

			string color = BingoPop.Get().gameFlowController.DefaultThemeForCurrentFlow();
		}
	}
}
