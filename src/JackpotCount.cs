/*
 * Caches the BPText on the same object, which RequireComponent keeps present.
 */
using UnityEngine;

[RequireComponent(typeof(BPText))]
public class JackpotCount : MonoBehaviour 
{
    private void Awake()
    {
        if( text == null )
        {
            text = GetComponent<BPText>();
        }
    }

    private void Update () 
    {
    }

    private BPText text;
}
