using UnityEngine;

/// <summary>
/// A label that shows a whole number, with thousands separators, in the BPText on its object;
/// the text can bounce when it changes.
/// </summary>
public class LabelInt : MonoBehaviour
{
	public void UpdateText(int value, bool bounceTextOnUpdate = false)
	{
		GetComponent<BPText>().SetText(TextHelper.AddThousandsSeperators(value), false, bounceTextOnUpdate);
	}
}
