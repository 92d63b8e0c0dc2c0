/*
 * Left and right buttons scroll the current lobby stage horizontally. Each frame LowerBounds is
 * recomputed from the content width, and the button that points past a bound is disabled and
 * greyed. A button press shifts the target by ScrollAmount and clamps it to the bounds with 10
 * units of slack. SetUp must supply a stages controller, and Awake starts the object inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo;
using Bingo.ReferenceData;

public class WebGLLobbyController : MonoBehaviour
{
	public float ScrollAmount;
	public float LowerBounds;
	public float UpperBounds;
	public Button LeftButton;
	public Button RightButton;
	public Color DisabledButtonColor;

    LobbyStagesController stageController;

	Vector2 pos;
    float targetX;

    public void SetUp(LobbyStagesController _stageController)
    {
        stageController = _stageController;
    }

    void Awake()
	{
      gameObject.SetActive(false);
	}

	void CalculateBounds(StagesController _sc)
	{
			// Content that is 1200 wide gives a lower bound of -1000.
			LowerBounds = -_sc.touchScroll.content.sizeDelta.x + 200;
	}

	void Update()
	{
		if (stageController != null)
		{
			StagesController _sc = stageController.GetCurrentStageController();

			if (_sc != null)
			{
			CalculateBounds(_sc);

			pos = _sc.touchScroll.scrollRect.content.anchoredPosition;

			// Past UpperBounds only the right button is usable, and below LowerBounds only the
			// left one is.
			if (pos.x > UpperBounds)
			{
				LeftButton.interactable = false;
				LeftButton.image.color = DisabledButtonColor;

				RightButton.interactable = true;
				RightButton.image.color = Color.white;
			}
			else if (pos.x < LowerBounds)
			{
				LeftButton.interactable = true;
				LeftButton.image.color = Color.white;

				RightButton.interactable = false;
				RightButton.image.color = DisabledButtonColor;
			}
			else
			{
				RightButton.interactable = true;
				LeftButton.interactable = true;

				LeftButton.image.color = Color.white;
				RightButton.image.color = Color.white;
			}
		}
		}
    }


	public void LeftButtonPressed()
	{
		targetX = stageController.GetCurrentStageController().touchScroll.scrollRect.content.anchoredPosition.x + ScrollAmount;
		targetX = Mathf.Clamp(targetX, LowerBounds - 10, UpperBounds + 10);
		stageController.GetCurrentStageController().touchScroll.SetAutoScrollTarget(targetX, 0f, false);
	}

	public void RightButtonPressed()
	{
		targetX = stageController.GetCurrentStageController().touchScroll.scrollRect.content.anchoredPosition.x - ScrollAmount;
		targetX = Mathf.Clamp(targetX, LowerBounds - 10, UpperBounds + 10);
		stageController.GetCurrentStageController().touchScroll.SetAutoScrollTarget(targetX - 200, 0f, false);
	}
}
