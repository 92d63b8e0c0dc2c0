/*
 * Creates CardCount copies of the card prefab as children of this row, each given a LayoutElement.
 * A new array replaces the previous one on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoneFishingCardRow : MonoBehaviour
{
    public GoneFishingCollectionCard CardSelectPrefab;

    public int CardCount;
    public GoneFishingCollectionCard[] cardsInRow;

    public void PopulateSelf()
    {
        cardsInRow = new GoneFishingCollectionCard[CardCount];
        for(int i = 0; i < CardCount; i++)
        {
            
            cardsInRow[i] = Instantiate(CardSelectPrefab);
            cardsInRow[i].gameObject.AddComponent<LayoutElement>();
            cardsInRow[i].transform.SetParent(transform, false);
        
        }
    }
}
