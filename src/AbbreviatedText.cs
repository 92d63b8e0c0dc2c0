/*
 * Each frame, if the BPText's string has changed and parses as an integer of at least 100000, it
 * is replaced, without localization, by TextHelper.AbbreviateWithThousandsThreshold's result, and
 * that string is remembered so it is not processed again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AbbreviatedText : MonoBehaviour
{
	public BPText textMesh;

	private int abbreviationThreshold = 100000;

	private string currentString;

	private void Update()
	{
		if (textMesh != null && textMesh.GetTextComponent().text != currentString)
		{
			int result = 0;
			if (Int32.TryParse(textMesh.GetTextComponent().text, out result) && result >= abbreviationThreshold)
			{
				textMesh.SetText(TextHelper.AbbreviateWithThousandsThreshold(result, abbreviationThreshold, 0, 0), true, false);
				currentString = textMesh.GetTextComponent().text;
			}
		}
	}
}
