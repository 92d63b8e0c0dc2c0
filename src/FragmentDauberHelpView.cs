/*
 * Help window whose dauber images all show one sprite: Initialize sets it on each entry of
 * dauberImages and does nothing for an empty list.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class FragmentDauberHelpView : WindowController
{
    public List<Image> dauberImages = new List<Image>();
    public static string prefab = "Prefabs/CollectionEvent/FragmentDauberHelpView";

    public void Initialize(Sprite sprite)
    {
        for (int i = 0; i < dauberImages.Count; i++)
        {
            dauberImages[i].sprite = sprite;
        }
    }
}
