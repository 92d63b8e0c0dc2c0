/*
 * Holds the wrapping scroll rect and layout group that make up one spinner strip.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinnerScrollPrefab : MonoBehaviour
{
	public WrappingScrollRect scrollRect;
	public HorizontalOrVerticalLayoutGroup layout;
}
