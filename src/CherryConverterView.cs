/*
 * Window that turns the player's cherry tokens into coins. Setup reads the converter data, caches
 * the coin rate and sizes the slider to the token count. The slider picks how many cherries to
 * convert, and the two labels mirror that amount and its coin value. The convert button debits
 * tokens, credits coins to the reward wallet and refreshes the view after two seconds. Update
 * polls network status twice a second and reports only changes.
 */
using Bingo.ReferenceData;
using System;
using Velrilix.Core;
using UnityEngine;
using UnityEngine.UI;

public class CherryConverterView : WindowController
{
    public static string CherryConverterPrefab = "Prefabs/LobbyView/CherryConverterView";

    public WindowStateController windowStateController;

    public GameObject spinner;

    public LobbySceneController lobbySceneController;

    public BPText cherryValueText;

    public BPText coinValueText;

    public Image coinImage;

    public Slider slider;

    public BPUIButton convertButton;
    
    private RDCherryConverter cherryConverterData;
    
    private int coinsPerCherry;

    private bool lastOnlineStatus;
    /// <summary>
    /// Seconds since the last online check. Setup starts it at 1.0, which is above the 0.5
    /// threshold, so the first Update checks at once.
    /// </summary>
    private float timeSinceLastCheck;

    public override void Setup()
    {
        base.Setup();
        lobbySceneController = BingoPop.Get().lobbyController.lobbySceneController;
        OfflineWarningHelper.RegisterOnlineOnlyWindow(this);

        cherryConverterData = BingoPop.Get().cherryConverter.GetCherryConverterData();
        coinsPerCherry = cherryConverterData.coinsPerCherry;

        RefreshView(true);

        // Set after RefreshView so the first frame runs an online check immediately.
        this.timeSinceLastCheck = 1.0f;
    }

    protected override void Update()
    {
        base.Update();

        timeSinceLastCheck += Time.deltaTime;
        if (timeSinceLastCheck > 0.5f)
        {
            RefreshOnlineStatus();
            timeSinceLastCheck = 0.0f;
        }
    }

    private void RefreshOnlineStatus()
    {
        bool isOnline = (BingoPop.Get() != null && BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid());
        // NetworkStatusChanged fires only on a change. lastOnlineStatus starts false, so opening
        // while offline sends no call until the network comes back.
        if (isOnline != lastOnlineStatus)
        {
            lastOnlineStatus = isOnline;
            NetworkStatusChanged(isOnline);
        }
    }

    public override void Hide(float delay)
    {
        BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "cherry_converter_close");
        base.Hide(delay);
    }

    public void SliderValueChanged()
    {
        cherryValueText.GetTextComponent().text = TextHelper.AbbreviateWithThousandsThreshold(slider.value);
        // Coin label is cherries times the cached rate. For example, 12 cherries at 50 coins each
        // shows 600.
        coinValueText.GetTextComponent().text = TextHelper.AbbreviateWithThousandsThreshold(slider.value * coinsPerCherry);
    }

    public void IncrementCherryValue(int incrementAmount = 1)
    {
        // Allows the value to reach the player's full token count but never go past it.
        if(this.slider.value + incrementAmount <= BingoPop.Get().Inventory.Tokens)
        {
            this.slider.value += incrementAmount;
        }
    }

    public void DecrementCherryValue(int decrementAmount = 1)
    {
        // Uses a strict check, so the slider never steps down to 0 or below. From 1, a decrement
        // of 1 is ignored.
        if(this.slider.value - decrementAmount > 0)
        {
            this.slider.value -= decrementAmount;
        }
    }

    public void RefreshView(bool firstLoad = false)
    {
        int playerTokens = BingoPop.Get().Inventory.Tokens;
        // With no tokens the slider is pinned at 0 and the convert button is greyed and disabled.
        if (playerTokens <= 0)
        {
            slider.interactable = false;
            slider.minValue = 0;
            slider.maxValue = 0;
            slider.value = 0;
            convertButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
            convertButton.interactable = false;
        }
        else
        {
            //Make sure the slider starts at the min value, but never below min.
            slider.interactable = true;
            slider.minValue = 1;
            slider.maxValue = playerTokens;

            if (firstLoad)
            {
                float startingValue = 0.3f;
                // Only a positive configured percentage replaces the 0.3 default.
                if(cherryConverterData.startingCherryPercentage != 0 && cherryConverterData.startingCherryPercentage > 0)
                {
                    startingValue = cherryConverterData.startingCherryPercentage;
                }
                // Rounds up, so the start is at least 1. For example, 7 tokens at 0.3 gives 2.1,
                // shown as 3.
                slider.value = Mathf.CeilToInt(playerTokens * startingValue);
                SliderValueChanged();
            }
            else
            {
                // On later refreshes the token count may have dropped, so the current value is
                // clamped to the new maximum.
                slider.value = Mathf.Min(slider.value, slider.maxValue);
            }

            convertButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
            // Re-enables the button that ConvertCherriesToCoins disabled, once tokens remain.
            convertButton.interactable = true;
        }
    }

    public void ConvertCherriesToCoins()
    {
        // Does nothing when the converter is inactive or the player holds fewer tokens than the
        // slider shows.
        if (cherryConverterData.active)
        {
            int cherryValue = (int)slider.value;
            if(BingoPop.Get().Inventory.Tokens >= cherryValue)
            {
                //Disable convert actions
                convertButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
                // The button stays disabled until the delayed RefreshView runs, which blocks
                // repeat conversions during the reward animation.
                convertButton.interactable = false;

                BingoPop.Get().Inventory.Transaction("tokens", -cherryValue, "cherry_converter", "debit_cherries");
                // Coins equal cherries times the rate from the converter data. For example, 10
                // cherries at 50 gives 500.
                int coinValue = (cherryValue * cherryConverterData.coinsPerCherry);

                BingoPop.Get().rewardWalletController.CreditToRewardWallet("cash", coinValue, convertButton.GetRectTransform().position, "cherry_converter", "cherry_converter");
                // The refresh after 2 seconds resizes the slider to the reduced token count and
                // restores the button.
                VelrilixTimer.SetTimeout(2.0f, () => RefreshView());
            }
        }
    }

    /// <summary>
    /// Spawns the winnings burst prefab at a world position under this view and caps its particle
    /// count. The sprite loads asynchronously, so the target and the optional fixed size are
    /// applied only in the load callback. A count of zero spawns nothing.
    /// </summary>
    private void DoParticleAnimation(int particleCount, string particleSpritePath, Vector3 fromTransform, GameObject toGameObject, float overrideSize = 0)
    {
        string prefabPath = "Prefabs/ParticleSystems/gameSummaryWinningsBurst";
        if (prefabPath != null && particleCount > 0)
        {
            var go = (GameObject)Instantiate(Resources.Load(prefabPath));
            go.transform.SetParent(this.GetViewTransform(), false);
            go.transform.position = fromTransform;
            BPParticleWell well = go.GetComponent<BPParticleWell>();
            well.maxParticles = particleCount;

            BingoPop.Get().Resources.LoadSprite(particleSpritePath, (success, sprite) => {
                well.particleSprite = sprite;
                var position = toGameObject.transform.position;
                well.SetTarget(position);
                if (overrideSize != 0)
                {
                    // A nonzero overrideSize gives every particle that exact start size.
                    well.startSizeRange = new Range(overrideSize, overrideSize);
                }
            });
        }
    }

    public void OnConvertButtonClick()
    {
        // Checks the network first, then the tutorial lock. The conversion runs only when both
        // pass.
        if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
        }
        else
        {
            if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
            {
                BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
            }
            else
            {
                ConvertCherriesToCoins();
            }
        }
    }
}
