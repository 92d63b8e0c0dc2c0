/*
 * Styles one row of the reward tiers. A tier that covers a single rank from 1 to 3 gets a gold,
 * silver or bronze background, a large serif font and an ordinal label. Any other tier gets the
 * generic background, a smaller font and a plain rank or range. The font then shrinks for long
 * labels, and the amount line shows either cherries or the rounded item quantity with the item
 * name.
 */
using UnityEngine;

public class LeaderboardRewardListViewItem : ListViewItem {
    public BPText amountText;
    public BPText rankText;
    public BPDynamicImage colouredRankBackground;

    public string firstPlaceBackgroundPath = LeaderListViewItem.FirstPlaceBackgroundPath;
    public string secondPlaceBackgroundPath = LeaderListViewItem.SecondPlaceBackgroundPath;
    public string thirdPlaceBackgroundPath = LeaderListViewItem.ThirdPlaceBackgroundPath;
    public string nthPlaceBackgroundPath = LeaderListViewItem.NthPlaceBackgroundPath;

    /// <summary>
    /// This is null if the bound data is not a RewardInfo. Start dereferences it without checking.
    /// </summary>
    private LeaderboardData.RewardInfo info {
        get { return this.data as LeaderboardData.RewardInfo; }
    }

    private void Start() {
        string rank = string.Empty;

        // A single rank above 3 takes the generic look, with the rank alone as its text.
        if (this.info.rangeUpper == this.info.rangeLower && this.info.rangeUpper <= 3) {
            // A single rank of 0 or lower matches none of these branches, so the rank text stays
            // empty.
            if (this.info.rangeUpper == 1) {
                this.colouredRankBackground.image.sprite = Resources.Load<Sprite>(this.firstPlaceBackgroundPath);
                this.colouredRankBackground.gameObject.SetActive(true);
                this.rankText.SetOutlineColor(BPColor.DarkGold);
                this.rankText.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
                this.rankText.GetTextComponent().fontSize = 48;
                this.rankText.GetTextComponent().lineSpacing = 0.8f;
                rank = LM.Text("BP#1st");
            }
            else if (this.info.rangeUpper == 2) {
                this.colouredRankBackground.image.sprite = Resources.Load<Sprite>(this.secondPlaceBackgroundPath);
                this.colouredRankBackground.gameObject.SetActive(true);
                this.rankText.SetOutlineColor(BPColor.DarkSilver);
                this.rankText.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
                this.rankText.GetTextComponent().fontSize = 48;
                this.rankText.GetTextComponent().lineSpacing = 0.8f;
                rank = LM.Text("BP#2nd");
            }
            else if (this.info.rangeUpper == 3) {
                this.colouredRankBackground.image.sprite = Resources.Load<Sprite>(this.thirdPlaceBackgroundPath);
                this.colouredRankBackground.gameObject.SetActive(true);
                this.rankText.SetOutlineColor(BPColor.DarkBronze);
                this.rankText.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
                this.rankText.GetTextComponent().fontSize = 48;
                this.rankText.GetTextComponent().lineSpacing = 0.8f;
                rank = LM.Text("BP#3rd");
            }
        }
        else {
            // In this branch the background is not activated, so it keeps whatever active state
            // the prefab gives it.
            this.colouredRankBackground.image.sprite = Resources.Load<Sprite>(this.nthPlaceBackgroundPath);
            this.rankText.SetOutlineColor(BPColor.DarkRed);
            this.rankText.GetTextComponent().font = Resources.Load<Font>("Fonts/HammersmithOne");
            this.rankText.GetTextComponent().lineSpacing = 1.0f;
            this.rankText.GetTextComponent().fontSize = 32;
            // A single rank shows as its number, for example "7". A range shows lower-upper, for
            // example 11 to 20 gives "11-20".
            rank = this.info.rangeLower == this.info.rangeUpper ? this.info.rangeLower.ToString() : this.info.rangeLower + "-" + this.info.rangeUpper;
        }

        this.rankText.SetText(rank);
        // This check runs after the per-branch size. "101-200" (7 characters) drops to 24, and
        // "1001-2000" (9 characters) drops to 18, while "11-20" keeps 32.
        if (rank.Length >= 8) {
            this.rankText.GetTextComponent().fontSize = 18;
        }
        else if (rank.Length >= 6) {
            this.rankText.GetTextComponent().fontSize = 24;
        }

        // A null reward means a cherry prize taken from the raw amount: 2 reads "2 Cherries", and
        // 1 or less takes the singular word.
        if (this.info.reward == null) {
            int amount = info.amount;
            this.amountText.SetText(amount + " " + (amount > 1 ? LM.Text("BP#Cherries") : LM.Text("BP#Cherry")));
        }
        else {
            float amount = this.info.GetScaledAmount();
            // This is rounded the same way as the list's filter, so a shown row never reads 0.
            int rewardAmount = Mathf.RoundToInt(amount);
            string name = this.info.reward.ItemName;
            this.amountText.SetText(rewardAmount + " " + name);
        }
    }

    /// <summary>
    /// The row size used for layout is the rect's sizeDelta.
    /// </summary>
    public override Vector2 GetSize() {
        return this.GetRectTransform().sizeDelta;
    }
}
