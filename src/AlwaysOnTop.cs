/*
 * Each frame moves this transform to the last sibling position, so it draws above its sibling UI.
 */
using UnityEngine;

public class AlwaysOnTop : MonoBehaviour
{
    void Update()
    {
        transform.SetAsLastSibling();
    }
}
