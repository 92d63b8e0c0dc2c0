/*
 * Picks the postcard frame for the lobby's current stage: the gold sprite once every puzzle is
 * completed and the bronze one otherwise, loaded through Resources.Load from paths under a
 * Resources folder. It runs in Start and again whenever UpdateValues is called.
 */
using UnityEngine;

public class PuzzleFrame : MonoBehaviour 
{

    public UnityEngine.UI.Image FrameImage;

    private string GoldFramePath = "Sprites/Postcards/frameGold";
	private string BronzeFramePath = "Sprites/Postcards/frameBronze";


	void Start()
	{
		UpdateValues();
	}

    public void UpdateValues()
    {
        int completed = BingoPop.Get().Inventory.QuantityOfItem(BingoPop.Get().lobbyController.currentStage.CompletedPuzzleName());
        
        if(completed >= BingoPop.Get().lobbyController.currentStage.GetTotalPuzzleCount()){
            FrameImage.enabled = true;
            FrameImage.sprite = Resources.Load<Sprite>(GoldFramePath);
        } else {
            FrameImage.enabled = true;
            FrameImage.sprite = Resources.Load<Sprite>(BronzeFramePath);
        }
    }
}
