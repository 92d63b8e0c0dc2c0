/*
 * Confirmation window shown after a rewarded video. InstantiateWindowView loads the prefab, stores
 * the currency and amount, and picks the icon and message by currency. "tokens" gets cherry art
 * and a pluralised label and also records a video ad view; any other currency is shown as coins.
 * Continue credits the reward wallet once and hides the window in the wallet's completion
 * callback.
 */
using Velrilix.Library;
using Velrilix.Library.IAP;
using Velrilix.Core;

public class VideoAdConfirmationWindowView : WindowController
{
    public BPDynamicImage image;
    public BPText text;

    private const string PrefabPath = "Prefabs/LobbyView/Store/VideoAdConfirmationWindowView";

    public string m_lastRequestedVideoAdCurrency;
    public int m_lastRequestedRewardAmount;
    bool HasBeenClicked = false;
    public static VideoAdConfirmationWindowView InstantiateWindowView(string lastRequestedVideoAdCurrency, int rewardAmount)
    {
        VideoAdConfirmationWindowView window = (VideoAdConfirmationWindowView)WindowController.InstantiateWindowController(PrefabPath);
        window.Setup();
        
        window.m_lastRequestedRewardAmount = rewardAmount;
        window.m_lastRequestedVideoAdCurrency = lastRequestedVideoAdCurrency;

        string spritePath;
        string text;

        if (lastRequestedVideoAdCurrency == "tokens")
        {
            spritePath = "Sprites/Icons/iconGiantCherry";

            BingoPop.Get().userController.RecordVideoAdView();

            // The singular label is used for amounts of one or less: 1 gives "Cherry" and 5 gives
            // "Cherries".
            text = string.Format(LM.Text("BP#Collect your reward of {0} {1}"), rewardAmount, LM.Text(rewardAmount <= 1 ? "BP#Cherry" : "BP#Cherries"));  
        }
        else
        {
            spritePath = "Sprites/Icons/iconGiantCash";

            text = string.Format(LM.Text("BP#Collect your reward of {0} {1}"), rewardAmount, LM.Text("BP#Coins"));
        }

        UnityEngine.Debug.Log("Find a better way to do this man...");

        window.image.SetBaseSprite(spritePath);
        window.text.SetText(text, false, false);

        return window;
    }

    public void OnContinueClicked()
    {
        int amount = m_lastRequestedRewardAmount;
        
        // The flag stops repeated clicks from crediting the reward more than once before the
        // window hides.
        if (HasBeenClicked == false)
        {
            BingoPop.Get().rewardWalletController.CreditToRewardWallet(this.m_lastRequestedVideoAdCurrency, amount, transform.position, "ad_view", "ad_view", HideView);
            HasBeenClicked = true;
        }
    }

    void HideView()
    {
        Hide(0);
    }
}
