/*
 * Toggles the selection of the gifting friend list item on the same GameObject.
 */
using UnityEngine;

public class BDGiftingFriend : ButtonDelegate
{
    GiftingFriendListViewItem item;

    void Start()
    {
        this.item = GetComponent<GiftingFriendListViewItem>();
    }

    public override void OnClick()
    {
        this.item.ChangeSelectedState();
    }
}
