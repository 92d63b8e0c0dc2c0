/*
 * Keeps the window's dim background and two gradient lights hidden while the window animates.
 * Awake stores the dim color and clears it. ShowComplete restores the color and enables the
 * gradients, and HideStarted hides them again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(WindowController))]
public class WindowViewLightCone : MonoBehaviour {
	public Image BGDim;
	public GradientImage LeftGrad;
	public GradientImage RightGrad;
	Color BGColor;
	
	private WindowController windowController;

	
	
	private void Awake() {
		windowController = GetComponent<WindowController>();
		windowController.OnShowComplete_Event.AddListener(ShowComplete);
		BGColor = BGDim.color;
		BGDim.color = Color.clear;
		LeftGrad.enabled = false;
		RightGrad.enabled = false;
	}

	void ShowComplete() {
		// The hide listener is added on each show completion, so a window shown several times
		// registers it again.
		windowController.OnHideStarted_Event.AddListener(HideStarted);
		BGDim.color = BGColor;
		LeftGrad.enabled = true;
		RightGrad.enabled = true;
	}

	void HideStarted() {
		BGDim.color = Color.clear;
		LeftGrad.enabled = false;
		RightGrad.enabled = false;
	}

	/// <summary>
	/// Sets the dim color, the left gradient's top-left corner and the right gradient's top-right
	/// corner. The stored color is the one ShowComplete restores.
	/// </summary>
	public void SetLightsColor(Color newColor) {
		BGDim.color = newColor;
		BGColor = newColor;
		LeftGrad.TopLeft = newColor;
		RightGrad.TopRight = newColor;
	}

	public void SetBackgroundAlpha(float alpha) {
		var col = BGColor;
		// Only alpha changes: alpha 0.5 keeps the stored RGB, and the color is applied at once,
		// even before the show completes.
		var newColor = new Color(col.r, col.g, col.b, alpha);
		BGColor = newColor;
		BGDim.color = new Color(col.r, col.g, col.b, alpha);
	}
}
