/*
 * Moves this object's local z just below the dialog manager's highest layer while show calls
 * outnumber hide calls, and back to its starting z otherwise.
 */
using UnityEngine;

public class HudZObserver : MonoBehaviour {

    /// <summary>
    /// Net count of show minus hide calls; any positive value keeps the HUD forward.
    /// </summary>
    int bringHUDForward;
    float baseZIndex;

    void Awake()
    {
        baseZIndex = transform.localPosition.z;
    }

    void OnShowHUD(object sender, object key)
    {
        bringHUDForward++;
        UpdateZIndex();
    }

    void OnHideHUD(object sender, object key)
    {
        bringHUDForward--;
        UpdateZIndex();
    }

    void OnRefreshHUDDepth(object sender, object key)
    {
        UpdateZIndex();
    }

    void UpdateZIndex()
    {
        float newZ;
        if (bringHUDForward > 0)
        {
            newZ = BingoPop.Get().dialogManager.highestLayer - 0.1f;
        }
        else
        {
            newZ = baseZIndex;
        }
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, newZ);
    }
}
