/*
 * Renders one leaderboard row: rank, score, name, image and profile picture, with colours that
 * depend on the rank. Setup with an entry writes rank and score at once. It then asks the entry
 * for its metadata through a callback, which fills name, image and picture only when the data is
 * non-null. Finally it applies the rank colours. The parameterless Setup shows a placeholder row
 * for a player who has no score yet.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Leaderboards;

public class LeaderboardEntityView : MonoBehaviour
{
	[Serializable]
	public class RankColors
	{
		public LeaderboardEntityView.RankColor m_firstPlace;

		public LeaderboardEntityView.RankColor m_secondPlace;

		public LeaderboardEntityView.RankColor m_thirdPlace;

		public LeaderboardEntityView.RankColor m_nthPlace;

		/// <summary>
		/// Only ranks 1, 2 and 3 get their own colour sets; every other value, including 0 or a
		/// negative rank, uses m_nthPlace.
		/// </summary>
		public LeaderboardEntityView.RankColor GetColorForRank(int rank)
		{
			switch (rank)
			{
			case 1:
				return this.m_firstPlace;
			case 2:
				return this.m_secondPlace;
			case 3:
				return this.m_thirdPlace;
			default:
				return this.m_nthPlace;
			}
		}
	}

	[Serializable]
	public class RankColor
	{
		public Color m_background;

		public Color m_border;
	}

	private const string NoPlayerRankMessage = "Play a game first!";

	private const string DefaultName = "Unknown";

	private const string UnknownRank = "?";

	public BPText m_name;

	public BPText m_rank;

	public BPText m_score;

	public LeaderboardEntityView.RankColors m_rankColors;

	public Image m_rankBackground;

	public Outline m_rankBorder;

	public Outline m_textBorder;

	public BPDynamicImage m_dauberImage;

	public BPProfilePicture m_profilePicture;

	public virtual void Setup(LeaderboardEntity scoreEntry)
	{
		this.m_rank.SetText(scoreEntry.rank.ToString(), true, false);
		this.m_score.SetText(this.GetFormattedScore(scoreEntry.score), true, false);
		// The callback may run now or later; if it receives null, the name, image and picture stay
		// as the prefab left them.
		scoreEntry.QueryData(delegate(LeaderboardEntityMetaData identityData)
		{
			if (identityData != null)
			{
				this.InitializeName(identityData.m_entityName);
				this.InitializeImage(identityData.m_entityImage);
				this.InitializeFacebookData(identityData.m_facebookId);
			}
		});
		// Colours follow the rank number, e.g. rank 2 takes m_secondPlace's background and border.
		this.SetRankColors(scoreEntry.rank);
	}

	public virtual void Setup()
	{
		// Placeholder row: the message goes in the score label and the rank shows "?"; name and
		// image are hidden while the profile picture stays visible.
		this.m_score.SetText("Play a game first!", true, false);
		this.m_rank.SetText("?", true, false);
		this.m_name.gameObject.SetActive(false);
		this.m_dauberImage.gameObject.SetActive(false);
		this.m_profilePicture.gameObject.SetActive(true);
	}

	protected virtual void InitializeName(string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			this.m_name.SetText(name, true, false);
		}
		else
		{
			this.m_name.SetText("Unknown", true, false);
		}
	}

	protected virtual void InitializeImage(string imagePath)
	{
		if (!string.IsNullOrEmpty(imagePath))
		{
			this.m_dauberImage.gameObject.SetActive(true);
			this.m_dauberImage.SetBaseSprite(imagePath);
		}
		else
		{
			this.m_dauberImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Without a Facebook id, the picture's parent object is hidden as well as the picture itself.
	/// </summary>
	protected virtual void InitializeFacebookData(string facebookId)
	{
		if (!string.IsNullOrEmpty(facebookId))
		{
			this.m_profilePicture.SetFacebookId(facebookId, true);
			this.m_profilePicture.gameObject.SetActive(true);
		}
		else
		{
			this.m_profilePicture.gameObject.SetActive(false);
			this.m_profilePicture.transform.parent.gameObject.SetActive(false);
		}
	}

	protected void SetRankColors(int rank)
	{
		LeaderboardEntityView.RankColor colorForRank = this.m_rankColors.GetColorForRank(rank);
		this.m_rankBackground.color = colorForRank.m_background;
		// The same border colour is applied to both the rank outline and the text outline.
		this.m_rankBorder.effectColor = colorForRank.m_border;
		this.m_textBorder.effectColor = colorForRank.m_border;
	}

	/// <summary>
	/// Scores below one million get thousands separators, e.g. 999999 shows separated. From 1000000
	/// upward the score is abbreviated by TextHelper with a threshold of one million.
	/// </summary>
	protected string GetFormattedScore(int score)
	{
		return (score < 1000000) ? TextHelper.AddThousandsSeperators(score) : TextHelper.AbbreviateWithThousandsThreshold(score, 1000000, 2, 0);
	}
}
