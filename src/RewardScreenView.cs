using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library;
using Velrilix.Library.Web;

/// <summary>
/// Main Reward view that gets openned when queuing a reward, fed by a reward object, keeps track of rewards to be claimed
/// </summary>
public class RewardScreenView : WindowController
{
    //-- reward view prefab path containing the rewards
    private const string rewardScreenViewPrefabPath = "Prefabs/Rewards/RewardView/RewardScreenView";
    //-- reward info prefab path that will be instantiated
    private const string rewardInfoPrefabPath = "Prefabs/Rewards/RewardView/RewardItemView";

    //public objects setup within prefab
    public GameObject m_rewardLayout;
    public GameObject m_arrowObject;
    public BPUIButton m_claimButton;
    public Action m_onHideComplete;
    public BPText m_title;
    public BPText m_subtitle;

    //list of rewards to grant to the player
    private List<RewardItem> rewardList;
    private bool m_claimClicked = false;

    //-- title strings for display
    private const string defaultTitle = "BP#Your Rewards!";
    private const string duplicateTitle = "BP#Duplicate Rewards";
    private const string videoAdTitle = "BP#Thank you for watching!";
    private const string collectionTitle = "BP#Event Tier Complete!";
    private const string levelUpTitle = "BP#CONGRATULATIONS!";
    private const string goalTitle = "BP#Goal Complete!";
    private const string puzzleTitle = "BP#Puzzle Complete!";
    private const string spinnerTitle = "BP#Claim Your Prize!";
    private const string petsLevelUpTitle = "BP#Pets Level Up!!";
    private const string petsUnlockTitle = "BP#Unlocked:";
    private const string gachaRewardsTitle = "BP#CONGRATULATIONS!";

    //-- subtitle strings for display
    private const string defaultSubTitle = "BP#You have earned:";
    private const string duplicateSubTitle = "BP#Convert them into other resources:";
    private const string levelUpSubTitle = "BP#Level Up Rewards:";

    /// <summary>
    /// the old way on how rewards were queued up and determined which reward view to instantiate
    /// this had its limitations as we couldnt have two instances of the same reward view and unique reward lists
    /// pass in a list of rewards and the screentype - is this a duplicate, is this a standard reward type etc
    /// </summary>
    /// <param name="rewardList"> the list of rewards to send to be displayed (must be unique)</param>
    /// <param name="style"> the style of the reward (duplicate/standard) </param>
    public static RewardScreenView InstantiateWindowView(List<RewardItem> rewardList, ScreenType style)
    {
        // The prefab root is cast to this type, so the prefab at rewardScreenViewPrefabPath must
        // carry a RewardScreenView component or this cast throws.
        RewardScreenView win = (RewardScreenView)(object)WindowController.InstantiateWindowController(rewardScreenViewPrefabPath);

        //-- setup the view itself
        win.rewardList = rewardList;
        win.Setup();
        // SetStyle runs after Setup so the title and subtitle set here are not overwritten by base
        // setup.
        win.SetStyle(style);

        //-- create all the reward items then parent it on the grid layout
        if (rewardList != null)
        {
            // Items are parented in list order, so the layout shows rewards in the order the
            // caller queued them.
            foreach (var item in rewardList)
            {
                GameObject displayItem = win.CreateDisplayItem(item);
                // Passing false keeps the item's local layout values instead of preserving its
                // world position under the grid.
                displayItem.transform.SetParent(win.m_rewardLayout.transform, false);                
            }
        }
        return win;
    }

    /// <summary>
    /// instantiate the reward screen passing in a duplicate and new reward and the screentype, ex. pet status
    /// </summary>
    /// <param name="duplicate">the current (dupe) reward</param>
    /// <param name="newReward">the new reward to take its place</param>
    /// <param name="style">the screentype of the reward</param>
    public static RewardScreenView InstantiateRewardConversionView(RewardItem duplicate, RewardItem newReward, ScreenType style)
    {
        RewardScreenView win = (RewardScreenView)(object)WindowController.InstantiateWindowController(rewardScreenViewPrefabPath);

        //-- setup the view itself
        win.rewardList = new List<RewardItem>();
        win.Setup();
        win.SetStyle(style);

        //-- first instantiate the old reward item (non-visible) then parent it on the grid layout
        var duplicateObject = win.CreateDisplayItem(duplicate);
        // Child order is the visual order: old reward, then arrow, then new reward.
        duplicateObject.transform.SetParent(win.m_rewardLayout.transform, false);

        //-- instantiate the arrow as well
        var arrow = UnityEngine.Object.Instantiate(win.m_arrowObject);
        arrow.SetActive(true);
        arrow.transform.SetParent(win.m_rewardLayout.transform, false);

        //-- same thing but instantiate the new reward
        var newRewardObject = win.CreateDisplayItem(newReward);
        newRewardObject.transform.SetParent(win.m_rewardLayout.transform, false);
        return win;
    }

    /// <summary>
    /// instantiates a prefab of a reward item
    /// </summary>
    /// <param name="item">the type of reward being passed</param>
    private GameObject CreateDisplayItem(RewardItem item)
    {
        GameObject listObject = (GameObject)(object)UnityEngine.Object.Instantiate(Resources.Load(rewardInfoPrefabPath));
        var rewardItem = listObject.GetComponent<RewardItemView>();
        
        //-- set the image name and amount
        rewardItem.SetImage(item.rewardImagePath);

        // Rewards whose name contains "Daily Bonus" show a leading plus, e.g. amount 50 displays
        // as "+50"; all others show "50". A null rewardName throws here.
        if (item.rewardName.Contains("Daily Bonus"))
        {
            rewardItem.SetAmountText("+" + item.rewardAmount.ToString());
        }
        else
        {
            rewardItem.SetAmountText(item.rewardAmount.ToString());
        }
        rewardItem.SetNameText(item.rewardName);
        return listObject;
    }

    /// <summary>
    /// called to setup this window in its prefab state before invoking base.setup()
    /// </summary>
    /// <param name="onHideComplete">action run after the window is hidden</param>
    new public void Setup(Action onHideComplete = null)
    {
        base.Setup();
        // The template arrow is hidden so only cloned arrows placed in the layout are ever
        // visible.
        m_arrowObject.SetActive(false);
        m_onHideComplete = onHideComplete;
    }
    
    /// <summary>
    /// sets the texts/style given the window type, could be a duplicate or new type of reward type
    /// </summary>
    public void SetStyle(ScreenType style)
    {
        // Any style without its own case, including Default, falls back to defaultTitle and
        // defaultSubTitle.
        switch (style)
        {
            case ScreenType.Duplicate:
                SetTitle(duplicateTitle);
                SetSubTitle(duplicateSubTitle);
                break;
            case ScreenType.VideoAd:
                SetTitle(videoAdTitle);
                SetSubTitle(defaultSubTitle);
                break;
            case ScreenType.Collection:
                SetTitle(collectionTitle);
                SetSubTitle(defaultSubTitle);
                break;
            case ScreenType.LevelUp:
                SetTitle(levelUpTitle);
                SetSubTitle(levelUpSubTitle);
                break;
            case ScreenType.Goal:
                SetTitle(goalTitle);
                SetSubTitle(defaultSubTitle);
                break;
            case ScreenType.Puzzle:
                SetTitle(puzzleTitle);
                SetSubTitle(defaultSubTitle);
                break;
            case ScreenType.Spinner:
                SetTitle(spinnerTitle);
                SetSubTitle(defaultSubTitle);
                break;
            case ScreenType.PetsLevelUp:
                SetTitle(petsLevelUpTitle);
                SetSubTitle(defaultSubTitle);
                break;
            case ScreenType.PetsUnlock:
                SetTitle(petsUnlockTitle);
                SetSubTitle(defaultSubTitle);
                break;
            case ScreenType.GachaRewards:
                SetTitle(gachaRewardsTitle);
                SetSubTitle(defaultSubTitle);
                break;
            default:
                SetTitle(defaultTitle);
                SetSubTitle(defaultSubTitle);
                break;
        }
    }
    
    /// <summary>
    /// redeems rewards and animates them to the wallet view 
    /// </summary>
    public void RedeemRewards()
    {
        //-- animate all the rewards currency types
        if (!m_claimClicked)            //-- added this to protect against a double-click of the reward claim button which would cause players to gain twice as much currency
        {
            // Only positive amounts animate; zero or negative entries are skipped silently.
            foreach (RewardScreenView.RewardItem reward in rewardList)
            {
                if (reward.rewardAmount > 0)
                {
                    BingoPop.Get().rewardWalletController.AnimateToRewardWallet(reward.rewardCurrency, reward.rewardAmount, m_claimButton.transform.position);
                }
            }
            //-- hide the view after redeem is pressed
            Hide();
        }
        // Set after the first pass so any later click does nothing, which keeps one claim from
        // crediting currency twice.
        m_claimClicked = true;
    }

    public void SetTitle(string newTitle)
    {
        // Titles carry the "BP#" prefix and are passed with bNeedsLocalization so the text component
        // resolves them rather than printing them raw.
        m_title.SetText(newTitle, bNeedsLocalization: true);
    }

    public void SetSubTitle(string newSubTitle)
    {
        m_subtitle.SetText(newSubTitle, bNeedsLocalization: true);
    }
    
    /// <summary>
    /// set the claim button text
    /// </summary>
    public void SetButtonText(string newText)
    {
        m_claimButton.SetText(newText);
    }
    /// <summary>
    /// needs to be called to stop UI clicks when window hidden
    /// </summary>
    protected override void OnHideComplete()
    {
        // The base hide runs first, so the callback sees the window already fully hidden.
        base.OnHideComplete();

        //-- if we need to run an action after this is hidden, call it here
        if (m_onHideComplete != null)
            m_onHideComplete();
    }
    
    /// <summary>
    /// class that is used to pass into the view, contains info about what reward we are displaying
    /// </summary>
    public class RewardItem
    {
        public string rewardImagePath;
        public int rewardAmount;
        public string rewardName;
        public string rewardCurrency;

        public RewardItem(string imagePath, int amount, string name, string currency)
        {
            rewardImagePath = imagePath;
            rewardAmount = amount;
            rewardName = name;
            rewardCurrency = currency;
        }
    }

    /// <summary>
    /// screen types, effects title - subtitle - default etc
    /// </summary>
    public enum ScreenType
    {
        Default,
        Duplicate,
        VideoAd,
        Collection,
        LevelUp,
        Goal,
        Puzzle,
        Spinner,
        PetsLevelUp,
        PetsUnlock,
        GachaRewards
    }
}
