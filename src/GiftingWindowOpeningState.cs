/*
 * Plays the reveal of opened gifts. The controller first passes the accepted gifts to AddGiftData.
 * It keeps the raw list for regifting and sums amounts per inventory key. After one second it lays
 * out one reward view per key in a row, plus a final giant-gift view. Initialize schedules
 * Advance, which pops the front view, drops the first summed entry and slides the rest left,
 * repeating until the summed list is empty. The regift button is hidden in favour of back-to-lobby
 * when any sender was recently sent a gift.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

public class GiftingWindowOpeningState : GiftingWindowState {

    /* VIEW PREFABS (ASSIGNED) */

    public GameObject openedGiftContainer;
    public GameObject regiftButton;
    public GameObject backToLobbyButton;

    /* CHILD REFERENCES */

    private const string RewardPrefabPath = "Prefabs/StageSelectView/OpenedGiftReward";
    /// <summary>
    /// One entry per inventory key; entry i is shown by rewardPrefabs[i], and rewardPrefabs holds
    /// one extra giant-gift view at the end.
    /// </summary>
    private List<ReceivedGiftData> summedGiftData;
    private List<OpenedGiftRewardView> rewardPrefabs;
    /// <summary>
    /// Horizontal distance between views in local units, so view i sits at x = i * 480.
    /// </summary>
    private float PrefabSpacing = 480;

    /// <summary>
    /// The raw, unsummed gifts, kept so OnGiftBackClicked can send gifts back to every sender.
    /// </summary>
    public List<ReceivedGiftData> giftData { get; private set; }

    /* VIEW HIERARCHY MAINTENANCE */

    public GiftingWindowOpeningState() {
        this.stateType = GiftingWindowStateType.Opening;
        this.giftData = new List<ReceivedGiftData>();
    }

    /* START/END METHODS */

    public override void Initialize(GiftingWindowController parentController) {
        this.controller = parentController;
        this.AwardGifts();
    }

    public void AwardGifts() {
        BPTimerController.ScheduleTimer(1, this.Advance);
    }

    public void OnGiftBackClicked() {
        if (this.controller != null) {
            this.controller.SendGiftsBack(this.giftData);
        }
    }

    public void AddGiftData(List<ReceivedGiftData> newGiftData) {

        var summed = new Dictionary<string, ReceivedGiftData>();

        // The button starts on, and a single recently gifted sender turns it off for the rest of
        // the call.
        ToggleRegiftButtonOn(true);
        // Setup array
        this.giftData.Clear();
        for (int i = 0; i < newGiftData.Count; i++) {
            this.giftData.Add(newGiftData[i]);

            // sum the gifts of duplicate ids
            var key = newGiftData[i].InventoryKey();
            if (!summed.ContainsKey(key)) {
                // A clone with its amount reset, so summing never changes the original gift. For
                // example, two gifts with key X worth 5 and 3 give one summed X worth 8.
                summed.Add(key, newGiftData[i].Clone());
                summed[key].amount = 0;
            }
            summed[key].amount += newGiftData[i].amount;

            // disable regift if we recently sent any messages
            if (BingoPop.Get().gifting.RecentlySentGiftTo(newGiftData[i].senderFacebookId)) {
                ToggleRegiftButtonOn(false);
            }
        }

        this.summedGiftData = new List<ReceivedGiftData>(summed.Values);

        BPTimerController.ScheduleTimer(1f, () => {
            this.rewardPrefabs = new List<OpenedGiftRewardView>();
			int index = 0;
            foreach (var data in this.summedGiftData) {
                // A destroyed container means the window was closed, so no more views are built.
                if (this.openedGiftContainer == null) { break; }
                OpenedGiftRewardView rewardView = InstantiateIconPrefab(data);
                rewardView.Setup(data);

                RectTransform rt = rewardView.GetRectTransform();
                rt.localPosition += new Vector3(index * this.PrefabSpacing, 0, 0);

                this.rewardPrefabs.Add(rewardView);
                index++;
            }

            // award all gifts directly when the window was closed early
            if (this.openedGiftContainer == null) {
                // Credits the summed totals, so each key is credited once with its combined
                // amount.
                foreach (var data in summed.Values) {
                    BingoPop.Get().rewardWalletController.CreditToRewardWallet(data.InventoryKey(), data.amount, Vector3.zero,
                        data.GetEventName(), data.GetSourceSink());
                }
                return;
            }

            // A text-free summary icon placed after the last per-key view; for example, two keys
            // give index 2 and x = 960.
            OpenedGiftRewardView summedView = InstantiateIconPrefab("", "Sprites/Icons/iconGiantGift", "");

            RectTransform summedRect = summedView.GetRectTransform();
            summedRect.localPosition += new Vector3(index * this.PrefabSpacing, 0, 0);

            this.rewardPrefabs.Add(summedView);
        }, 0f);
    }

    private void Advance() {
        // Ends when the summed list is empty; the giant-gift view, which has no summed entry, is
        // left on screen.
        if (this.summedGiftData.Count > 0) {
            OpenedGiftRewardView currentRewardView = this.rewardPrefabs[0];
            currentRewardView.PopOut(() => {
                this.summedGiftData.RemoveAt(0);
                this.rewardPrefabs.RemoveAt(0);

                float transitionDuration = 0.5f;

                // Each remaining view slides to i * spacing, so the new front view reaches x = 0
                // over the same half second that Advance waits before running again.
                for (int i = 0; i < this.rewardPrefabs.Count; i++) {
                    if (this.rewardPrefabs[i] != null)
                    {
                        VelrilixAnim.Get().Translate(this.rewardPrefabs[i].gameObject, this.rewardPrefabs[i].gameObject.transform.localPosition, new Vector3(i * this.PrefabSpacing, 0, 0), transitionDuration, null, 0f, VelrilixAnimEaseType.EaseInQuad);
                    }
                }

                BPTimerController.ScheduleTimer(transitionDuration, this.Advance);
            });
        } else {
            this.controller.FinishOpeningGiftSequence();
        }
    }

    private OpenedGiftRewardView InstantiateIconPrefab(ReceivedGiftData data) {
        return InstantiateIconPrefab(data.GetGiftName(), data.ImagePath(), data.senderName);
    }

    /// <summary>
    /// The prefab is parented without keeping its world position, then reset to the origin and unit
    /// scale so callers' offsets start from zero.
    /// </summary>
    private OpenedGiftRewardView InstantiateIconPrefab(string aDescription, string anImagePath, string aSender) {
        GameObject root = (GameObject)GameObject.Instantiate(Resources.Load(RewardPrefabPath));
        root.transform.SetParent(this.openedGiftContainer.transform, false);
        root.transform.localPosition = Vector3.zero;
        root.transform.localScale = Vector3.one;

        OpenedGiftRewardView rewardView = root.GetComponent<OpenedGiftRewardView>();
        rewardView.Setup(aDescription, anImagePath, aSender, false);
        return rewardView;
    }

    /// <summary>
    /// Exactly one of the two buttons is active at any time after this call.
    /// </summary>
    private void ToggleRegiftButtonOn(bool showRegiftButton) {
        this.regiftButton.SetActive(showRegiftButton);
        this.backToLobbyButton.SetActive(!showRegiftButton);
    }
}
