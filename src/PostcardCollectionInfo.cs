/*
 * Shows a stage's collection message. Once every puzzle is completed, it shows the congratulations
 * text with the total puzzle count; otherwise it shows the localized collect-all text with the
 * current postcard's piece count. Start looks up the stage from the lobby's current stage
 * reference, and CompletedStateChanged re-renders with that stage.
 */
using UnityEngine;

public class PostcardCollectionInfo : MonoBehaviour
{

	/* Public Variables */
	public BPText bPText;

	/* Private Variables */
	string format = "BP#Collect all {0} puzzle pieces to unlock an awesome prize!";
	string completed = "Congratulations!  You've achieved all {0} stars!";
	private Stage stage = null;
	
	void Start()
	{
		UpdateText(BingoPop.Get().lobbyController.currentStage.stageRef);
    }
	
	void UpdateText(string stageKey)
	{
        stage = BingoPop.Get().stages.GetStage(stageKey);
        UpdateText();
	}

    void UpdateText()
    {
		int completions = BingoPop.Get().Inventory.QuantityOfItem(stage.CompletedPuzzleName());
		if(completions >= stage.GetTotalPuzzleCount()){
			bPText.SetText(string.Format(completed, stage.GetTotalPuzzleCount()), false, false);
		}
		else {
        	bPText.SetText(string.Format(LM.Text(format), stage.CurrentPostcardPieceCount()), false, false);
		}
    }

    public void CompletedStateChanged(object sender, object key, string state, string oldState)
    {
        UpdateText();
    }
}
