/*
 * Sets the stage bubble sprite from the given path and puts the already formatted payout string
 * into the text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSelectStageIcon : MonoBehaviour
{
    [SerializeField]
    public BPDynamicImage stageIcon;

    [SerializeField]
    public Text payoutAmount;

    public void SetStageIcon(string stageIconPath, string payoutValue)
    {
        stageIcon.SetBaseSprite(stageIconPath);
        payoutAmount.text = payoutValue;
    }
}
