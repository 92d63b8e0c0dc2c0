/*
 * A ScrollRect whose children recycle for an endless strip. Setup records the layout spacing and
 * bounds one content size either side of the rect's position, and subscribes to value changes.
 * When the content moves horizontally, items beyond those bounds move to the other end of the
 * sibling order and the content shifts back to compensate.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;

public class WrappingScrollRect : ScrollRect
{
	public Vector2 MinPosition { get; private set; }
	public Vector2 MaxPosition { get; private set; }
	public bool AllowWrapping { get; set; }
	private float layoutSpacing = 0;
	private Vector3 previousPosition = Vector3.zero;

	public void Setup()
	{
		AllowWrapping = true;
		var layout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
		if (layout != null)
		{
			layoutSpacing = layout.spacing;
		}

		var contentBounds = content.rect.size * CasualSceneManager.GetCanvas().scaleFactor;
		MinPosition = (Vector2)transform.position - contentBounds;
		MaxPosition = (Vector2)transform.position + contentBounds;

		onValueChanged.AddListener(WrapOffscreenItems);
	}

	private void WrapOffscreenItems(Vector2 value)
	{
		if (content.childCount == 0 || !AllowWrapping)
		{
			return;
		}

		// The movement since the last change is measured here; horizontal movement takes priority
		// over vertical.
		var positionDelta = (Vector2)(content.position - previousPosition);
		if (positionDelta.x != 0)
		{
        	WrapHorizontal(positionDelta.x);
        }
        else if (positionDelta.y != 0)
        {
			WrapVertical(positionDelta.y);
		}

		previousPosition = content.position;
	}

	private void WrapHorizontal(float deltaX)
	{
		var currentPosition = content.transform.position;
		var maxIterations = content.childCount;

		// Moving left checks the first child, which is sent to the end; moving right checks the
		// last child, which is sent to the front.
		var index = deltaX < 0 ? 0 : content.childCount - 1;
		var itemIndex = content.GetChild(index) as RectTransform;
		while (itemIndex.position.x > MaxPosition.x || itemIndex.position.x < MinPosition.x)
		{
			// The loop is capped at the child count so it cannot run forever.
			maxIterations--;
			if (maxIterations < 0)
			{
				break;
			}

			var indexItemWidth = itemIndex.rect.width * itemIndex.lossyScale.x;
			// The content shifts against the motion by the item's scaled width plus half the
			// spacing, so visible items stay in place while the child changes ends.
			currentPosition.x -= (indexItemWidth + layoutSpacing/2) * Mathf.Sign(deltaX);

			if (index == 0)
			{
				itemIndex.SetAsLastSibling();
			}
			else
			{
				itemIndex.SetAsFirstSibling();
			}

			itemIndex = content.GetChild(index) as RectTransform;
		}

		// The shifted position is applied once, after all items have been moved.
		content.transform.position = currentPosition;
	}

	private void WrapVertical(float deltaY)
	{
	}
}
