/*
 * Scrolls a view by about half its range on each press, in the direction the arrow points, and
 * logs the press. Update flips the arrow and its offset whenever the view crosses the vertical
 * midpoint.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Analytics;

public class BDSwapButton : ButtonDelegate {
	
	public ScrollRect mScroll;
	private bool PointingDown = true;
	
	public override void OnClick(){
		
		Vector2 norm = mScroll.normalizedPosition;
		if(PointingDown){
			// Moves 0.55 of the normalized range, clamped to 0..1. For example, from y=1 the view
			// lands at 0.45, just past the 0.5 line that Update watches, so the arrow flips on the
			// next frame.
			norm.y = Mathf.Clamp(norm.y - .55f, 0f, 1f);
		}else{
			norm.y = Mathf.Clamp(norm.y + .55f, 0f, 1f);
		}
		mScroll.normalizedPosition = norm;
		
		AnalyticsEventLog log = BPAnalyticsLogger.Get().FindOrCreate(GameLogType.Game, GameLogEvent.CardSwap, false);
		log.IncrementEventData("button_click", 1);
		// Queued at once: nothing else sends this log.
		log.Send();
		base.OnClick();
	}

	void Update(){
		// PointingDown changes only when y crosses 0.5, so the rotation and offset are set once
		// per crossing, not on every frame.
		if(PointingDown){
			if(mScroll.normalizedPosition.y < 0.5f){
				PointingDown = false;
				this.GetRectTransform().rotation = Quaternion.Euler(0f,0f,180f);
				this.GetRectTransform().anchoredPosition = Vector3.up * 68f;
			}
		}
		
		if(!PointingDown){
			if(mScroll.normalizedPosition.y > 0.5f){
				PointingDown = true;
				this.GetRectTransform().rotation = Quaternion.Euler(0f,0f, 0f);
				this.GetRectTransform().anchoredPosition = Vector3.zero;
			}
		}
	}
}
