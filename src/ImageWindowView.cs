
/*
 * Window controller that shows one sprite: Setup(imagePath) runs the base setup, then loads that
 * path into imageView.
 */
using UnityEngine;

public class ImageWindowView : WindowController
{
    static public string imageWindowViewPrefab = "Prefabs/LobbyView/ImageWindowView";

    public BPDynamicImage imageView;

    public ImageWindowView()
    {
    }

    public override void Setup()
    {
        base.Setup();
    }

    public void Setup(string imagePath)
    {
        Setup();

        imageView.SetBaseSprite(imagePath);
    }

}
