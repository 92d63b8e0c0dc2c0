/*
 * Intro screen for creating or joining a club. Setup shows the creation cost, loads its currency
 * icon asynchronously and stores the create and join callbacks. The two buttons call those
 * callbacks only when they are set.
 */
using System;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;

public class ClubIntroView : CasualView
{
    public BPText creationCostText;
    public Image creationCurrencyIcon;
    private Action createCallback;
    private Action joinCallback;

    public void Setup(ClubConfiguration clubConfig, Action onCreate, Action onJoin)
    {
        creationCostText.SetText(clubConfig.CreationCost.ToString());

        // An empty icon path skips loading, so the icon keeps the prefab's sprite.
        string iconPath = InventoryHelper.GetIconPath(clubConfig.CreationCurrency, string.Empty);

        if (string.IsNullOrEmpty(iconPath) == false)
        {
            BingoPop.Get().Resources.LoadSprite(iconPath, (success, sprite) =>
            {
                // just ignore the image if it fails
                if (success == true && sprite != null)
                {
                    if (creationCurrencyIcon != null)
                    {
                        creationCurrencyIcon.sprite = sprite;
                    }
                }
            });
        }

        createCallback = onCreate;
        joinCallback = onJoin;
    }

    public void OnCreateClick()
    {
        if (createCallback != null)
        {
            createCallback();
        }
    }

    public void OnJoinClick()
    {
        if (joinCallback != null)
        {
            joinCallback();
        }
    }
}
