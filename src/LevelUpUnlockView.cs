/*
 * On start, shows the bubble logo of the stage unlocked at the player's current level, with the
 * sprite path built from the stage ref. If no stage unlocks at that level, the view hides itself.
 */
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Framework.Casual;

public class LevelUpUnlockView : MonoBehaviour
{
	public BPDynamicImage stageLogo;

	// Use this for initialization
	void Start ()
    {
        Stage stage = BingoPop.Get().userController.StageUnlockedAtLevel(BingoPop.Get().Inventory.Level);	

        if (stage == null)
        {
            gameObject.SetActive(false);
		}
        else
        {
            stageLogo.SetBaseSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + stage.stageRef + "Bubble.png");
		}
	}
}
