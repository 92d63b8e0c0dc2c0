/*
 * Keeps running totals of the current game's rewards and shows each one as a row with an icon and
 * a count. Cell rewards accumulate in totals, while bingo rewards are rebuilt from the summary on
 * each change; the shown value for a key is the sum of both. Each update first makes sure a sprite
 * is loaded for every key, then creates any missing rows and refreshes every count.
 */
using BingoPopGame;
using System.Collections.Generic;
using UnityEngine;

public class SidePanelCollection : MonoBehaviour
{
    public Sprite CherryIcon;
    public Sprite CoinIcon;
    public Sprite PuzzleIcon;
    public Sprite XpIcon;
    public Sprite SnackIcon;
    public Sprite TicketIcon;

    public GameObject ListItemReference;
    public Transform ListParent;

    private bool m_usingSpecial = false;
    private string m_specialIcon = string.Empty;

    /// <summary>
    /// Rows by reward key; each row is created once and never removed.
    /// </summary>
    private Dictionary<string, LeftPanelCollectionObject> collectionPanels = new Dictionary<string, LeftPanelCollectionObject>();

    private Dictionary<string, int> totals = new Dictionary<string, int>();
    private Dictionary<string, int> bingo_rewards = new Dictionary<string, int>();

    private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Must run only once per instance, because Dictionary.Add throws on a key already present. The
    /// pet snack icon is registered only when the pets feature flag is on.
    /// </summary>
    public void Configure()
    {
        this.sprites.Add("xp", XpIcon);
        this.sprites.Add("tokens", CherryIcon);
        this.sprites.Add("cash", CoinIcon);
        this.sprites.Add("gacha_tickets", TicketIcon);
        if (BingoPop.Get().features.GetValue("enable_pets") == true)
        {
            this.sprites.Add("pet_snacks", SnackIcon);
        }

        this.PrepopulateList();
    }

    /// <summary>
    /// Each key is added and its row built before the next key, so the rows appear under ListParent
    /// in the order tokens, cash, xp and then pet snacks, each starting at zero.
    /// </summary>
    private void PrepopulateList()
    {
        this.totals.Add("tokens", 0);

        this.UpdateSpriteDictionary();

        this.UpdateCollectionPanels();

        this.totals.Add("cash", 0);

        this.UpdateSpriteDictionary();

        this.UpdateCollectionPanels();

        this.totals.Add("xp", 0);

        this.UpdateSpriteDictionary();

        this.UpdateCollectionPanels();

        if (this.sprites.ContainsKey("pet_snacks") == true)
        {
            this.totals.Add("pet_snacks", 0);

            this.UpdateSpriteDictionary();

            this.UpdateCollectionPanels();
        }
    }

    /// <summary>
    /// bingo_rewards is cleared and rebuilt from the summary, so it holds the current bingo rewards
    /// rather than a running sum. Quantities that share a key are added together.
    /// </summary>
    public void OnPlayerBingosChanged(BPGameSummaryData summaryData)
    {
        this.bingo_rewards.Clear();

        List<BPCardCellReward> rewards = new List<BPCardCellReward>();

        rewards.AddRange(summaryData.CurrentBingoRewards());

        foreach (BPCardCellReward it in rewards)
        {
            string sprite_key = GetRewardKey(it);

            if (!bingo_rewards.ContainsKey(sprite_key))
            {
                bingo_rewards.Add(sprite_key, 0);
            }

            bingo_rewards[sprite_key] += it.GetReward().GetQuantity();
        }

        UpdateSpriteDictionary();

        UpdateCollectionPanels();
    }

    /// <summary>
    /// All special tiles share the icon path of the first special tile seen in the game. Map tiles
    /// and collection tiles are keyed by their icon paths and other rewards by item name; these
    /// keys are also the names used to load sprites.
    /// </summary>
    private string GetRewardKey(BPCardCellReward gameReward)
    {
        switch((EBPRewardType)gameReward.RewardType)
        {
            case EBPRewardType.SpecialTile:
                {
                    if (m_usingSpecial == false)
                    {
                        m_specialIcon = gameReward.m_IconPath;
                        m_usingSpecial = true;
                    }

                    return m_specialIcon;
                }
            case EBPRewardType.MapTile:
                {
                    return gameReward.m_IconPath;
                }
            case EBPRewardType.CollectionTile:
                {
                    return gameReward.m_summaryIconPath;
                }
        }

        return gameReward.GetReward().ItemName;
    }

    /// <summary>
    /// Example: totals of tokens 5, plus bingo_rewards of tokens 20 and cash 3, gives tokens 25 and
    /// cash 3.
    /// </summary>
    public Dictionary<string, int> GetCollectionValues()
    {
        Dictionary<string, int> tempTotals = new Dictionary<string, int>();
        
        foreach (string rewardKey in totals.Keys)
        {
            if (tempTotals.ContainsKey(rewardKey) == false)
            {
                tempTotals.Add(rewardKey, 0);
            }

            tempTotals[rewardKey] += totals[rewardKey];
        }

        foreach (string rewardKey in bingo_rewards.Keys)
        {
            if (tempTotals.ContainsKey(rewardKey) == false)
            {
                tempTotals.Add(rewardKey, 0);
            }

            tempTotals[rewardKey] += bingo_rewards[rewardKey];
        }

        return tempTotals;
    }

    public void onCellRewarded(List<BPCardCellReward> cellReward)
    {
        foreach (BPCardCellReward reward in cellReward)
        {
            string sprite_key = GetRewardKey(reward);

            // Type 113 adds one per claim whatever its quantity. Other rewards add their quantity
            // and are skipped at zero or below, so they add no key.
            if (reward.RewardType == 113) //Collection Tile
            {
                if (!this.totals.ContainsKey(sprite_key))
                {
                    this.totals.Add(sprite_key, 0);
                }

                this.totals[sprite_key]++;//this is based off of a quantity 1 per claim
            }
            else if (reward.GetReward().GetQuantity() > 0)
            {
                if (!this.totals.ContainsKey(sprite_key))
                {
                    this.totals.Add(sprite_key, 0);
                }

                this.totals[sprite_key] += reward.GetReward().GetQuantity();
            }
        }

        this.UpdateSpriteDictionary();

        this.UpdateCollectionPanels();
    }

    /// <summary>
    /// When the game singleton exists, the sprite loads asynchronously and is stored only if the
    /// callback reports success, so a row built before it arrives gets the fallback icon. Without
    /// the singleton, Resources.Load runs synchronously and a missing sprite is not stored.
    /// </summary>
    private void UpdateSpriteDictionary()
    {
        foreach (string itemName in GetCollectionValues().Keys)
        {
            if (this.sprites.ContainsKey(itemName) == false)
            {
                if (BingoPop.Get() != null)
                {
                    BingoPop.Get().Resources.LoadSprite(itemName, (bool success, Sprite sprite) =>
                    {
                        if (success)
                        {
                            // Assigning by key also covers an entry stored by an earlier async
                            // load of the same key that finished first.
                            sprites[itemName] = sprite;
                        }
                    }, false);
                }
                else
                {
                    Sprite sprite = Resources.Load<Sprite>(itemName);
                    if (sprite != null)
                    {
                        sprites.Add(itemName, sprite);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sums totals and bingo_rewards in the same way as GetCollectionValues. A new row takes its
    /// icon from sprites, otherwise the puzzle icon for puzzle pieces, otherwise the coin icon. The
    /// icon is set only when the row is created, while the count is updated on every call.
    /// </summary>
    private void UpdateCollectionPanels()
    {
        Dictionary<string, int> displayedTotals = new Dictionary<string, int>();
        foreach (string rewardKey in totals.Keys)
        {
            if (displayedTotals.ContainsKey(rewardKey) == false)
            {
                displayedTotals.Add(rewardKey, 0);
            }

            displayedTotals[rewardKey] += totals[rewardKey];
        }
        foreach (string rewardKey in bingo_rewards.Keys)
        {
            if (displayedTotals.ContainsKey(rewardKey) == false)
            {
                displayedTotals.Add(rewardKey, 0);
            }

            displayedTotals[rewardKey] += bingo_rewards[rewardKey];
        }

        foreach (string itemName in displayedTotals.Keys)
        {
            if (this.collectionPanels.ContainsKey(itemName) == false)
            {
                GameObject newObject = GameObject.Instantiate(ListItemReference);

                newObject.transform.SetParent(ListParent, false);

                LeftPanelCollectionObject panel = newObject.GetComponent<LeftPanelCollectionObject>();

                if (this.sprites.ContainsKey(itemName) == true)
                {
                    panel.SetupPanel(itemName, sprites[itemName]);
                }
                else if (ItemConstants.Puzzle.IsPuzzlePiece(itemName))
                {
                    panel.SetupPanel(itemName, PuzzleIcon);
                }
                else
                {
                    panel.SetupPanel(itemName, CoinIcon);
                }

                collectionPanels.Add(itemName, panel);
            }

            this.collectionPanels[itemName].SetValue(displayedTotals[itemName]);
        }
    }
}
