/*
 * Lays out added objects as a grid, with each row a child HorizontalLayoutGroup stacked by this
 * object's VerticalLayoutGroup. A new row is created when no existing row has room. AddObject
 * parents objects into rows and records them in ownedObjects. ClearList destroys the rows, and
 * RefreshGridLayout forces a relayout by toggling the objects' LayoutElements.
 */
using System;
using Velrilix.Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(VerticalLayoutGroup))]
public class BPAutoGrid : MonoBehaviour {
    public int MaxColumns = 2;
    public int MaxItemsPerRow = 2;
    public TextAnchor AutoAlignment = TextAnchor.MiddleCenter;

    void Awake()
    {
        gameObject.GetOrAddComponent<VerticalLayoutGroup>().childAlignment = AutoAlignment;
    }

    private List<GameObject> ownedObjects = new List<GameObject>();
    private List<HorizontalLayoutGroup> rows = new List<HorizontalLayoutGroup>();

    public List<GameObject> GetObjects()
    {
        return ownedObjects;
    }

    public void ClearList()
    {
        ownedObjects.Clear();
        // Destroying a row GameObject also destroys the objects parented to it.
        for (int x = rows.Count - 1; x >= 0; x--)
        {
            Destroy(rows[x].gameObject);
        }
        rows.Clear();
    }

    public bool AddObject(GameObject obj)
    {
        bool added = false;
        for (int x = 0; x < rows.Count; x++)
        {
            if (rows[x].transform.childCount < MaxItemsPerRow)
            {
                var layout = obj.GetComponent<LayoutElement>();
                // An object without a LayoutElement gets one sized to its current rect, with a
                // minimum of half that size.
                if(layout == null)
                    AddDefaultLayout(obj, 0.5f);
                    
                obj.transform.SetParent(rows[x].transform, false);
                added = true;
                ownedObjects.Add(obj);
            }
        }

        // If no row had room, or no rows exist yet, a new row is created under this grid and the
        // call repeats, which then finds that empty row.
        if (!added)
        {
            var newRowObj = new GameObject("Row_" + rows.Count);
            var newRow = newRowObj.AddComponent<HorizontalLayoutGroup>();
            // Rows don't stretch their children, so each child keeps the size its LayoutElement
            // asks for.
            newRow.childForceExpandHeight = false;
            newRow.childForceExpandWidth = false;
            newRow.childAlignment = this.AutoAlignment; 
            rows.Add(newRow);
            newRowObj.transform.SetParent(this.transform, false);
            return AddObject(obj);
        }
        else
        {
            return added;
        }
    }



    public void RefreshGridLayout()
    {
        VelrilixSubroutineController.StartCoroutine(FlickSwitch());
    }

    IEnumerator FlickSwitch()
    {
        for (int x = 0; x < ownedObjects.Count; x++)
        {
            var layout = ownedObjects[x].GetOrAddComponent<LayoutElement>();
            layout.enabled = false;
        }
        
        // Waiting one frame between disabling and re-enabling lets the layout groups rebuild
        // without these elements and then rebuild again with them.
        yield return null;

        for (int x = 0; x < ownedObjects.Count; x++)
        {
            var layout = ownedObjects[x].GetOrAddComponent<LayoutElement>();
            layout.enabled = true;
        }
    }

    public void AddDefaultLayout(GameObject source, float minScale = 1)
    {
        var layout = source.GetOrAddComponent<LayoutElement>();
        layout.preferredHeight = source.GetRectTransform().rect.height;
        layout.preferredWidth = source.GetRectTransform().rect.width;
        // For a 200 by 100 rect and minScale 0.5, the preferred size is 200x100 and the minimum is
        // 100x50.
        layout.minWidth = source.GetRectTransform().rect.width * minScale;
        layout.minHeight = source.GetRectTransform().rect.height * minScale;
    }


}
