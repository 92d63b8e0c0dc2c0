/*
 * A tap-to-dismiss tooltip bubble placed beside a UI element. InstantiateTooltip loads the prefab,
 * parents it to the scene canvas and sets its size. The caller then sets the text and calls
 * AdjustPosition. That method widens the bubble to fit the text, orients the arrow and pivot for
 * the direction, and places the bubble at the edge of the source rect. It then shifts the inner
 * textAndBackground when the bubble runs past a canvas edge. Any primary mouse press destroys the
 * tooltip.
 */
using System;
using UnityEngine;
using Velrilix.Framework.Casual;

public class Tooltip : MonoBehaviour
{
	public enum Direction
	{
		Above,
		Below,
		Left,
		Right
	}

	public GameObject bubble;

	public BPText bpText;

	public GameObject textAndBackground;

	public GameObject arrow;

	public Tooltip.Direction direction;

	public static string TooltipPrefab = "Prefabs/LobbyView/Tooltip";

	private string _text;

	public string text
	{
		get
		{
			return this._text;
		}
		set
		{
			this._text = value;
			// The label updates immediately; AdjustPosition reads the label's preferred width, so
			// text must be set before it is called.
			this.bpText.SetText(this._text, false, false);
		}
	}

	public static Tooltip InstantiateTooltip(Vector2 size)
	{
		Tooltip tooltip = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(Tooltip.TooltipPrefab))).GetComponent<Tooltip>();
		tooltip.transform.SetParent(CasualSceneManager.GetCanvas().transform, false);
		tooltip.AdjustWidthAndHeight(size);
		return tooltip;
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// A press anywhere, including on the tooltip, destroys it.
			NotifyAndDestroy.Object(base.gameObject);
		}
	}

    private void AdjustWidthAndHeight(Vector2 size)
	{
		this.GetRectTransform().sizeDelta = size;
	}

    public void AdjustPosition(RectTransform sourceTransform)
    {
        // Width is the text's preferred width plus 30, but never less than the current height.
        // E.g. height 100 with text width 50 gives 100, and text width 200 gives 230; height is
        // unchanged.
        float width = Mathf.Max(this.bpText.GetTextComponent().preferredWidth + 30f, this.GetRectTransform().rect.height);
        float height = this.GetRectTransform().rect.height;
        this.GetRectTransform().sizeDelta = new Vector2(width, height);
        Vector2 anchoredOffset = new Vector2();
        switch (this.direction)
        {
            case Direction.Above:
                // Above: the arrow sits on the bottom edge, the pivot is bottom-centre, and the
                // offset rises by half the source height. The other cases mirror this and rotate
                // the arrow 180, 90 or 270 degrees.
                this.arrow.transform.localPosition = new Vector3(0, -height / 2, 0);
                this.GetRectTransform().pivot = new Vector2(0.5f, 0);
                anchoredOffset = new Vector2(0, sourceTransform.rect.height / 2);
                break;
            case Direction.Below:
                this.arrow.transform.localPosition = new Vector3(0, height / 2, 0);
                // Rotate is relative, so each AdjustPosition call adds to the arrow's current
                // rotation.
                this.arrow.transform.Rotate(0, 0, 180);
                this.GetRectTransform().pivot = new Vector2(0.5f, 1);
                anchoredOffset = new Vector2(0, -sourceTransform.rect.height / 2);
                break;
            case Direction.Left:
                this.arrow.transform.localPosition = new Vector3(width / 2, 0, 0);
                this.arrow.transform.Rotate(0, 0, 90);
                this.GetRectTransform().pivot = new Vector2(1, 0.5f);
                anchoredOffset = new Vector2(-sourceTransform.rect.width / 2, 0);
                break;
            case Direction.Right:
                this.arrow.transform.localPosition = new Vector3(-width / 2, 0, 0);
                this.arrow.transform.Rotate(0, 0, 270);
                this.GetRectTransform().pivot = new Vector2(0f, 0.5f);
                anchoredOffset = new Vector2(sourceTransform.rect.width / 2, 0);
                break;
        }
        // Parenting to the source without keeping world position makes anchoredOffset relative to
        // the source. Reparenting to the canvas with world position kept then preserves that spot.
        base.transform.SetParent(sourceTransform, false);
        this.GetRectTransform().anchoredPosition = anchoredOffset;
        base.transform.SetParent(CasualSceneManager.GetCanvas().transform, true);
        // Reparenting with world position kept can change localScale, so it is reset to one.
        base.transform.localScale = Vector3.one;
        // The canvas size is read from sizeDelta, with its centre at local origin, so its edges
        // lie at plus or minus half that size.
        RectTransform rectTransform = CasualSceneManager.GetCanvas().gameObject.GetRectTransform();
        if (this.direction == Direction.Above || this.direction == Direction.Below)
        {
            // Example: canvas width 1000 puts the left edge at -500. A tooltip at x -450 with
            // width 200 reaches -550, so leftOffset = 450 + 100 - 500 = 50 and the content moves
            // 50 to the right.
            if (base.transform.localPosition.x - width / 2f < -rectTransform.sizeDelta.x / 2f)
            {
                float leftOffset = -base.transform.localPosition.x + width / 2f + -rectTransform.sizeDelta.x / 2f;
                this.textAndBackground.GetRectTransform().localPosition = new Vector3(leftOffset, 0, 0);
                return;
            }
            // Example: canvas width 1000 and a tooltip at x 480 with width 200 reach 580, past
            // 500. rightOffset = 480 - 500 = -20, moving the content 20 to the left. Each branch
            // returns, so at most one shift is applied.
            if (base.transform.localPosition.x + width / 2f > rectTransform.sizeDelta.x / 2f)
            {
                float rightOffset = base.transform.localPosition.x - rectTransform.sizeDelta.x / 2f;
                this.textAndBackground.GetRectTransform().localPosition = new Vector3(rightOffset, 0, 0);
                this.textAndBackground.GetRectTransform().anchoredPosition = new Vector2(rightOffset, 0);
                return;
            }
        }
        else if (this.direction == Direction.Left || this.direction == Direction.Right)
        {
            // Example: canvas height 800 and a tooltip at y -380 with height 100 reach -430, below
            // -400. bottomOffset = -380 + 400 = 20, moving the content 20 up.
            if (base.transform.localPosition.y - height / 2f < -rectTransform.sizeDelta.y / 2f)
            {
                float bottomOffset = base.transform.localPosition.y - -rectTransform.sizeDelta.y / 2f;
                this.textAndBackground.GetRectTransform().localPosition = new Vector3(0, bottomOffset, 0);
                this.textAndBackground.GetRectTransform().anchoredPosition = new Vector2(0, bottomOffset);
                return;
            }
            if (base.transform.localPosition.y + height / 2f > rectTransform.sizeDelta.y / 2f)
            {
                // Example: canvas height 800 and a tooltip at y 380 give topOffset = 380 - 400 =
                // -20, moving the content 20 down.
                float topOffset = base.transform.localPosition.y - rectTransform.sizeDelta.y / 2f;
                this.textAndBackground.GetRectTransform().localPosition = new Vector3(0, topOffset, 0);
                this.textAndBackground.GetRectTransform().anchoredPosition = new Vector2(0, topOffset);
            }
        }
    }
}
