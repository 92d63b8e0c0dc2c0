/*
 * Shows its GameObject while the item's new state is listed in showForState and hides it
 * otherwise; oldState is not used here but is passed on for subclasses such as the animated
 * watcher.
 */
using UnityEngine;

public class DauberListViewStateWatcher : MonoBehaviour
{
    public DauberListViewItem item;
    public DauberListViewItem.State[] showForState;

    public virtual void OnStateChanged(DauberListViewItem.State state, DauberListViewItem.State oldState)
    {
        bool showObject = false;
        foreach (DauberListViewItem.State s in showForState)
        {
            if (s == state)
            {
                showObject = true;
                break;
            }
        }
        this.gameObject.SetActive(showObject);
    }
}
