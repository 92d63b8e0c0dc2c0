/*
 * Paged icon picker window. Setup builds one grid of rows × columns reusable cells, splits the
 * icon paths into pages of that size and shows the current page. The next and previous buttons
 * wrap around the pages, and ShowPage reassigns the cells' paths. Choosing a cell passes its path
 * to the caller's callback and closes the window at once.
 */
using Velrilix.Library.Clubs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClubIconSelectionView : WindowController
{
    public GameObject cellPrefab;
    public VerticalLayoutGroup verticalLayout;
    public HorizontalLayoutGroup horizontalLayoutTemplate;
    public BPText pageIndex;

    public static string WindowPrefab = "Prefabs/Clubs/ClubCreate/clubiconselect";

    /// <summary>
    /// CreateCells places cells by i / (rows*columns / rows), i.e. by i / columns, so each row gets
    /// exactly columns cells.
    /// </summary>
    public int rows = 2;
    public int columns = 6;

    private Action<string> selectionCallback;
    private List<HorizontalLayoutGroup> horizontalLayouts;
    private List<List<string>> pageData;
    private List<ClubIconCellView> cells;
    private int currentPage = 0;

    public void Setup(List<string> icons, Action<string> onSelectCallback)
    {
        base.Setup();

        selectionCallback = onSelectCallback;

        pageData = new List<List<string>>();
        cells = new List<ClubIconCellView>();

        int totalCells = rows * columns;

        horizontalLayouts = new List<HorizontalLayoutGroup>();

        // One copy of the row template is made per row; the template object itself is not parented
        // or reused.
        for (int i = 0; i < rows; i++)
        {
            // make horizontal layout
            HorizontalLayoutGroup hlg = Instantiate(horizontalLayoutTemplate) as HorizontalLayoutGroup;
            hlg.transform.SetParent(verticalLayout.transform, false);
            hlg.gameObject.SetActive(true);
            horizontalLayouts.Add(hlg);
        }

        // split icon paths into pages
        while (icons.Count >= totalCells)
        {
            pageData.Add(icons.GetRange(0, totalCells));
            icons.RemoveRange(0, totalCells);
        }

        if (icons.Count > 0 || pageData.Count == 0)
        {
            pageData.Add(icons);
        }

        CreateCells(totalCells);

        ShowPage(currentPage);
    }

    public void GoToNextPage()
    {
        currentPage += 1;

        // Wraps around, e.g. with 3 pages, moving next from index 2 returns to 0.
        if (currentPage > pageData.Count - 1)
        {
            currentPage = 0;
        }

        ShowPage(currentPage);
    }

    public void GoToPreviousPage()
    {
        currentPage -= 1;

        if (currentPage < 0)
        {
            // Wraps backward, e.g. moving previous from 0 with 3 pages goes to index 2.
            currentPage = pageData.Count - 1;
        }

        ShowPage(currentPage);
    }

    private void CreateCells(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // E.g. 12 cells over 2 rows gives 6 per row, so cell 7 lands in row 1.
            int rowIndex = i / (count / rows);

            GameObject go = Instantiate(cellPrefab);
            go.transform.SetParent(horizontalLayouts[rowIndex].transform, false);
            go.transform.localScale = Vector3.one;

            ClubIconCellView cell = go.GetComponent<ClubIconCellView>();

            cells.Add(cell);
        }
    }

    private void HideCells()
    {
        foreach (ClubIconCellView cell in cells)
        {
            cell.gameObject.SetActive(false);
        }
    }

    private void ShowPage(int pageNumber)
    {
        // All cells are hidden first and only as many as the page holds are re-enabled, so a
        // 3-icon last page shows 3 cells.
        HideCells();

        List<string> data = pageData[pageNumber];
        for (int i = 0; i < data.Count; i++)
        {
            ClubIconCellView cell = cells[i];
            cell.Setup(data[i], OnSelect);
            cell.gameObject.SetActive(true);
        }

        // The page label is 1-based, e.g. "3/3" on the last of three pages.
        pageIndex.SetText((pageNumber + 1) + "/" + pageData.Count);
    }

    private void OnSelect(string assetPath)
    {
        selectionCallback(assetPath);

        // Closes immediately after reporting the choice.
        Hide(0f);
    }
}
