/*
 * Window whose prefab path is in WindowPrefab; it adds nothing to base setup or hiding, and the
 * continue button just hides it.
 */
using UnityEngine;

public class InsufficientCherriesView : WindowController
{
    public static string WindowPrefab = "Prefabs/GameView/NotEnoughCherriesView";

    public InsufficientCherriesView()
    {
    }
   
    public override void Setup()
    {
        base.Setup();
    }
   
    public override void Hide(float delay = 0)
    {
        base.Hide(delay);
    }

    public void OnContinueClicked()
    {
        Hide();
    }
}
