using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BDSelectAll : ButtonDelegate
{
    public GiftingWindowSendingState sendingState;

    public BPDynamicImage sprite;
    public BPText title;
    public Sprite selectedSprite;
    public string selectedSpriteName;
    public Sprite unselectedSprite;
    public string unselectedSpriteName;

    SelectState selectState;

    // Use this for initialization
    void Start()
    {
        this.selectState = SelectState.DeselectAll;
        this.UpdateStyle();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// In SelectAll state the friends in view are selected; otherwise every friend is
    /// deselected. The state then flips.
    /// </summary>
    public override void OnClick()
    {
        bool sate = this.selectState == SelectState.SelectAll;

        IEnumerable<GiftingFriend> friends = sate ? this.sendingState.viewGiftingFriends : this.sendingState.allGiftingFriends;
        foreach (var friend in friends)
        {
            friend.TrySetSelected(sate);
        }

        this.selectState = sate ? SelectState.DeselectAll : SelectState.SelectAll;
        this.UpdateStyle();
    }

    /// <summary>
    /// The title names the next click's action, so SelectAll state shows "Select All" with the
    /// unselected sprite.
    /// </summary>
    public void UpdateStyle()
    {
        bool sate = this.selectState == SelectState.SelectAll;
        this.title.SetText(sate ? LM.Text("BP#Select All") : LM.Text("BP#Deselect All"));
        this.sprite.SetBaseSprite(sate ? this.unselectedSpriteName : this.selectedSpriteName);
    }

    enum SelectState
    {
        SelectAll = 0,
        DeselectAll = 1
    }
}
