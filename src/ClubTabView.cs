/*
 * A tabbed view whose tabs are GameObjects; switching deactivates the old tab's object and
 * activates the new one before the base handling runs.
 */
using UnityEngine;
using Velrilix.Framework.Casual.View;


public class ClubTabView : CasualTabbedView<GameObject>
{
    protected override void OnSwitchTab(GameObject before, GameObject after)
    {
        if (before != null) { before.SetActive(false); }
        if (after != null) { after.SetActive(true); }

        base.OnSwitchTab(before, after);
    }
}
