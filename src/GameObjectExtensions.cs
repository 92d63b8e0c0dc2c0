/*
 * GameObject helpers that find components on an object or its ancestors, add a component when it
 * is absent, and compute a world-space centre from renderer bounds.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static RectTransform GetRectTransform( this GameObject inObject )
    {
        // Returns null for an object whose transform is a plain Transform, unlike the
        // MonoBehaviour version, which adds one.
        RectTransform cst = inObject.transform as RectTransform;
        return cst;
    }

    public static T GetOrAddComponent<T>(this GameObject self) where T : Component
    {
        T result = self.GetComponent<T>();
        if (result == null)
            result = self.AddComponent<T>();
        return result;
    }

    /// <summary>
    /// The search starts at the parent, so a component on self is never returned. The recursion
    /// climbs until it finds a match, or returns null once it reaches the root.
    /// </summary>
    public static T GetComponentInParents<T>(this GameObject self) where T : Component
    {
        Transform parent = self.transform.parent;
        if(parent != null)
        {
            GameObject parentGameObj = self.transform.parent.gameObject;
            if(parentGameObj != null)
            {
                T parentComponent = parentGameObj.GetComponent<T>();
                //If type T is still not found on the object, start checking parents of the object
                if(parentComponent != null)
                {
                    return parentComponent;
                }
                else
                {
                    return parentGameObj.GetComponentInParents<T>();
                }
            }
        }
        return null;
    }

    public static Vector3 GetCenter(this GameObject self)
    {
        // Starting the minimums at MaxValue and the maximums at MinValue lets the first renderer
        // set all four. With no active renderers the sums cancel out, and the result is (0, 0, 0).
        float xMin = float.MaxValue;
        float yMin = float.MaxValue;
        float xMax = float.MinValue;
        float yMax = float.MinValue;

        Renderer[] renderers = self.GetComponentsInChildren<Renderer>();
        foreach(Renderer renderer in renderers)
        {
            Vector3 center = renderer.bounds.center;
            Vector3 size = renderer.bounds.size;
            //find the most left value...
            if(center.x - size.x / 2 < xMin)
            {
                xMin = center.x - size.x / 2;
            }
            if(center.y - size.y / 2 < yMin)
            {
                yMin = center.y - size.y / 2;
            }
            if(center.x + size.x / 2 > xMax)
            {
                xMax = center.x + size.x / 2;
            }
            if(center.y + size.y / 2 > yMax)
            {
                yMax = center.y + size.y / 2;
            }
        }

        // For example, renderers spanning x from -1 to 3 give a centre x of 1. Z is always 0.
        return new Vector3((xMin + xMax) / 2, (yMin + yMax) / 2, 0);
    }
}
