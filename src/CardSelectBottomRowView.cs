/*
 * Lays out the card-select bottom row for a stage: with leaderboards the two buy buttons share the
 * middle of the row and the leaderboard container is hidden; otherwise the container shows either
 * its label or a jackpot sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using BingoPopGame;
using Velrilix.Framework.Casual.Leaderboards;


public class CardSelectBottomRowView : MonoBehaviour
{
	public GameObject buy1Container;
	public GameObject buy2Container;
	public GameObject leaderboardContainer;
	public GameObject jackpotSprite;
	public GameObject leaderboardLabel;
	
	virtual public void SetStage(Stage stageData)
	{
        if (stageData.leaderboards != null && stageData.leaderboards.Count > 0)
		{
			var buy1View = buy1Container.GetRectTransform();
			buy1View.anchorMin = new Vector2(0.17f, buy1View.anchorMin.y);
			buy1View.anchorMax = new Vector2(0.50f, buy1View.anchorMax.y);
			// Zero size delta makes each button fill its anchor span exactly, 0.17–0.50 and
			// 0.50–0.83 of the row width.
			buy1View.sizeDelta = new Vector2(0f, 0f);

			var buy2View = buy2Container.GetRectTransform();
			buy2View.anchorMin = new Vector2(0.50f, buy2View.anchorMin.y);
			buy2View.anchorMax = new Vector2(0.83f, buy2View.anchorMax.y);
			buy2View.sizeDelta = new Vector2(0f, 0f);

			this.leaderboardContainer.gameObject.SetActive(false);
		}
		else
		{
			this.leaderboardContainer.gameObject.SetActive(true);
			// The label appears when the stage has no leaderboard rewards, the jackpot sprite when
			// it does.
			if (!stageData.hasLeaderboardRewards)
			{
				this.leaderboardLabel.SetActive(true);
				this.jackpotSprite.SetActive(false);
			}
			else
			{
				this.leaderboardLabel.SetActive(false);
				this.jackpotSprite.SetActive(true);
			}
		}
	}
}
