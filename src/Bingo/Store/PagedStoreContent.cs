/*
 * Lays out one page of item objects across a fixed set of row transforms. Each row gets an equal
 * share of the page capacity, and unused slots are padded with empty RectTransform objects so rows
 * keep the same spacing. Setup must give the capacity before CreatePage runs. Each CreatePage
 * clears the rows first, then flags a forced layout rebuild that Update performs two frames later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bingo.Store
{
    public class PagedStoreContent : MonoBehaviour
    {
        public List<Transform> horizontalRows = new List<Transform>();
        bool flagForUpdate = false;
        int maxItemsPerPage;
        int frameCount = 0;

        public void Setup(int maxItemsPerPage)
        {
            this.maxItemsPerPage = maxItemsPerPage;
        }

        public void ClearPage()
        {
            // Destroy the old ones first.
            foreach (Transform row in horizontalRows)
            {
                // Every child of every row is destroyed, including filler objects from the last
                // page. Unity's Destroy takes effect at the end of the frame.
                foreach(Transform cell in row)
                {
                    Destroy(cell.gameObject);
                }
            }
        }

        public void CreatePage(List<GameObject> items)
        {
            ClearPage();

            // The rows are already cleared at this point, so an oversized page leaves the view
            // empty.
            if (items.Count > maxItemsPerPage)
            {
                Debug.LogWarning("Trying to pass in more items than allowed to dauber store");
                return;
            }

            // Slots per row round up. For example, a capacity of 7 over 2 rows gives 4 per row; 5
            // items then fill the first row and one slot of the second, with 3 fillers after it.
            int numItemsPerRow = Mathf.CeilToInt((float)maxItemsPerPage / horizontalRows.Count);

            // Set new parents
            foreach (Transform row in horizontalRows)
            {
                for(int i = 0; i < numItemsPerRow; i++)
                {
                    if (items.Count != 0)
                    {
                        GameObject item = items[0];
                        item.transform.SetParent(row, false);
                        // Items are taken from the front of the caller's list, so that list ends
                        // up empty.
                        items.RemoveAt(0);
                    }
                    else
                    {
                        GameObject invisibleFiller = new GameObject();
                        invisibleFiller.AddComponent<RectTransform>();
                        invisibleFiller.transform.SetParent(row, false);
                    }
                }
            }

            flagForUpdate = true;
        }

        public void Update()
        {
            if (flagForUpdate)
            {
                // Frames are counted only while a rebuild is pending, so the rebuild runs on the
                // second Update after CreatePage.
                ++frameCount;
            }

            if(frameCount >= 2)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
                flagForUpdate = false;
                frameCount = 0;
            }
        }
    }
}
