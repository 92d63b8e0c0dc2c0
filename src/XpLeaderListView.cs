/*
 * Leader list whose rows use the XP prefab. Each row is told the current screen type and whether
 * its leader is an ellipsis placeholder instead of a real entry.
 */
using Velrilix.Library;
using UnityEngine;

public class XpLeaderListView : LeaderListView {
    protected override void Start() {
        base.Start();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }

    public override string PrefabPath() {
        return "Prefabs/Leaderboards/XpLeaderListViewItem";
    }

    protected override ListViewItem InstantiateListViewItem(int index, object item) {
        XpLeaderListViewItem result = (XpLeaderListViewItem)base.InstantiateListViewItem(index, item);
        result.screenType = this.leaderboardType;

        LeaderboardData.Leader data = item as LeaderboardData.Leader;
        // The as cast gives null for items that are not leaders, which would throw here.
        result.isDotDotDot = data.isEllipsis;

        return result;
    }
}
