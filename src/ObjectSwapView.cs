/*
 * Keeps one entry of objectList visible at a time: it deactivates the previously active entry,
 * activates the requested index and remembers it.
 */
using UnityEngine;

public class ObjectSwapView : MonoBehaviour {

    public GameObject[] objectList;
    private int activeIndex = 0;

    public void SwapObject(int index)
    {
        if (index > objectList.Length - 1)
        {
            Debug.Log("HighStakesDaubView - SwapImage: Image index out of range.");
            return;
        }

        objectList[activeIndex].SetActive(false);
        objectList[index].SetActive(true);

        activeIndex = index;
    }
}
