/*
 * Shows, every frame, how many "purchase_credit" items the inventory holds, writing nothing while
 * text is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPurchaseCreditCount : MonoBehaviour
{
    public Text text;

    void Update()
    {
        if (text != null)
        {
            text.text = BingoPop.Get().Inventory.QuantityOfItem("purchase_credit").ToString();
        }
    }
}
