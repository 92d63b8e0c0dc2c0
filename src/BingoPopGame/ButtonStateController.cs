/*
 * Runs the in-game menu buttons: resume hides the menu, exit swaps the button panel for the quit
 * panel, and help hides the menu before creating, setting up and showing a rules window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BingoPopGame
{
	public class ButtonStateController : MonoBehaviour {

		public InGameMenuView MenuView;

		public GameObject ButtonState;
		public GameObject QuitState;

        private GameRulesView rulesView;

		public void Start () {
		}
	
		public void ResumeClicked(){
			MenuView.Hide();
		}
		public void ExitClicked(){
			ButtonState.gameObject.SetActive(false);
			QuitState.gameObject.SetActive(true);
		}
		public void HelpClicked(){
			MenuView.Hide();
            rulesView = (GameRulesView)WindowController.InstantiateWindowController(GameRulesView.WindowPrefab);
            rulesView.Setup();
            rulesView.Show();
		}
	}
}
