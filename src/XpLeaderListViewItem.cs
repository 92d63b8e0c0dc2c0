/*
 * Leader row that fills its label, once, with the level reached by the leader's score taken as XP,
 * and only in play mode.
 */
using UnityEngine;

public class XpLeaderListViewItem : LeaderListViewItem {
    public BPText xpLeaderLabel;
    private bool XPLabelUpdated;

    protected override void Update() {
        base.Update();

        if (!XPLabelUpdated) {
            SetXPLabel();
        }
    }

    private void SetXPLabel() {
        if (Application.isPlaying) {
            xpLeaderLabel.SetText(BingoPop.Get().levelRequirements.LevelForXp((int)this.leader.score).ToString(), false, true);
            XPLabelUpdated = true;
        }
    }
}
