/*
 * A MonoBehaviour base offering an empty, overridable OnDestroyNotification hook.
 */
using UnityEngine;

public class BPBehaviour : MonoBehaviour {
    public virtual void OnDestroyNotification()
    {
    }
}
