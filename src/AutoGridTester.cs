/*
 * Test button. On click it creates a bingo card prefab from Resources, makes its Image keep its
 * aspect ratio, and adds the card to the grid.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoGridTester : ButtonDelegate 
{
    public BPAutoGrid grid;
    
    override public void OnClick()
    {
        base.OnClick();

        string path = "Prefabs/GameView/bingoCard5x5";
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(path));
        
        Image image = go.GetComponent<Image>();
        if(image == null)
        {
            // When the root has no Image, the first child's Image is used instead.
            image = go.transform.GetChild(0).GetComponent<Image>();
        }
        
        image.preserveAspect = true;

        grid.AddObject(go);
    }
}
