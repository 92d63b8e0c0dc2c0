/*
 * Returns the behaviour's RectTransform, adding one when the object only has a plain Transform and
 * logging each such conversion.
 */
using UnityEngine;

public static class MonoBehaviorExtensions
{
    public static RectTransform GetRectTransform( this MonoBehaviour inObject )
    {
        RectTransform trans = inObject.gameObject.transform as RectTransform;
        if ( trans == null )
        {
            Debug.Log( "Converting old transform to RectTransform for " + inObject.ToString() );
            trans = inObject.gameObject.AddComponent<RectTransform>();
        }
        return trans;
    }
}
