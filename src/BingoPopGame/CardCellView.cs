using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Core;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame
{
	/// <summary>
	/// One cell of a card on screen: its number, the dauber once daubed, the rewards on the cell, the
	/// hint highlight when its number has been called and the glow when it is part of a bingo.
	/// </summary>
	public class CardCellView : MonoBehaviour
	{
		public int m_callNumber;
		public int m_column;
		public int m_row;

		public Text m_numberText;
		public GameObject HighlightObject;
		public CellBingoHighlight m_bingoHighlight;
		public RewardView m_rewardTemplate;
		public float m_bingoGlowDuration = 1f;

		private CardCellGridView m_grid;
		private ParticleGameViewController m_particles;
		private float m_daubDelay;
		private bool m_specialStage;
		private bool m_showRewardTooltipText;
		private System.Action<List<BPCardCellReward>> m_onCellRewardsVisualized;

		private CardCellData.CellState m_cellState = CardCellData.CellState.Blank;
		private DauberView m_dauberView;
		private bool m_rewardsVisualized;
		private Dictionary<BPCardCellReward, RewardView> m_rewardViews = new Dictionary<BPCardCellReward, RewardView>();

		void Awake()
		{
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(OnClick);
			}
		}

		public void Configure(CardCellData cell, ParticleGameViewController particles, float daubDelay, bool specialStage, System.Action<List<BPCardCellReward>> onCellRewardsVisualized, bool showRewardTooltipText)
		{
			m_callNumber = cell.m_callNumber;
			m_column = cell.m_column;
			m_row = cell.m_row;
			m_cellState = cell.m_cellState;
			m_particles = particles;
			m_daubDelay = daubDelay;
			m_specialStage = specialStage;
			m_onCellRewardsVisualized = onCellRewardsVisualized;
			m_showRewardTooltipText = showRewardTooltipText;

			if (m_numberText != null)
			{
				m_numberText.text = m_callNumber.ToString();
			}
			if (HighlightObject != null)
			{
				HighlightObject.SetActive(false);
			}
			if (m_bingoHighlight != null)
			{
				m_bingoHighlight.Setup();
			}
			if (m_rewardTemplate != null)
			{
				m_rewardTemplate.gameObject.SetActive(false);
			}

			ShowRewards(cell);
		}

		/// <summary>
		/// Creates the dauber the grid's style names, hidden until the cell is daubed. A cell that is
		/// already daubed (the free centre) shows it at once.
		/// </summary>
		public void Load(CardCellGridView grid)
		{
			m_grid = grid;
			DauberStyle style = grid.DauberStyle;
			if (style == null || !style.IsVisible)
			{
				return;
			}

			GameObject prefab = Resources.Load<GameObject>(style.m_DauberPrefab);
			if (prefab == null)
			{
				Debug.Log("Couldn't load dauber prefab: " + style.m_DauberPrefab);
				return;
			}
			GameObject dauber = Instantiate(prefab);
			dauber.transform.SetParent(transform, false);
			dauber.transform.localEulerAngles = Vector3.forward * Random.Range(-style.m_RandomRotation, style.m_RandomRotation);
			m_dauberView = dauber.GetComponent<DauberView>();
			m_dauberView.Setup(style);
			if (m_cellState == CardCellData.CellState.Blank)
			{
				m_dauberView.Hide();
			}
			else
			{
				m_dauberView.Show(false);
			}
		}

		public void OnClick()
		{
			if (m_grid != null)
			{
				m_grid.OnCellClicked(this);
			}
		}

		/// <summary>
		/// Shows the hint highlight when this cell's number is called, hints are on and the cell is not
		/// daubed yet; each hint shown is counted on the round's config.
		/// </summary>
		public void OnBallCalled(BallData ballData)
		{
			if (ballData.m_callNumber != m_callNumber || m_cellState != CardCellData.CellState.Blank || HighlightObject == null)
			{
				return;
			}
			if (BingoPop.Get() != null && BingoPop.Get().m_CurrentGameConfig != null && BingoPop.Get().m_CurrentGameConfig.m_hintsEnabled)
			{
				HighlightObject.SetActive(true);
				BingoPop.Get().m_CurrentGameConfig.m_numHints++;
			}
		}

		public void OnCellStateChanged(CardCellData cellData)
		{
			ShowRewards(cellData);

			CardCellData.CellState previous = m_cellState;
			m_cellState = cellData.m_cellState;
			if (previous != CardCellData.CellState.Blank || m_cellState == CardCellData.CellState.Blank)
			{
				return;
			}

			if (HighlightObject != null)
			{
				HighlightObject.SetActive(false);
			}

			BPCardCellData bpCell = cellData as BPCardCellData;
			if (bpCell != null && bpCell.quickDaubType.HasValue)
			{
				FireSoundEvent(QuickDaubSoundEvent(bpCell.quickDaubType.Value));
			}

			// A powerup daub flies in from the powerup meter; every other daub waits the card's daub
			// delay, so cards daub one after another.
			if (m_cellState == CardCellData.CellState.PowerupDaub && m_particles != null && m_dauberView != null)
			{
				m_particles.AnimateObjectFromPowerupMeter(gameObject.GetRectTransform(), m_dauberView.dauberSprite.sprite, () => ShowDaub(cellData));
			}
			else if (m_daubDelay > 0)
			{
				VelrilixTimer.SetTimeout(m_daubDelay, () => ShowDaub(cellData));
			}
			else
			{
				ShowDaub(cellData);
			}
		}

		public void ShowBingoCell(int bingoCount, float delay, float stagger, bool instantBingo)
		{
			VelrilixTimer.SetTimeout(delay, () =>
			{
				if (this == null || m_bingoHighlight == null)
				{
					return;
				}
				m_bingoHighlight.AnimateBingoGlow(m_bingoGlowDuration);
				FireSoundEvent(BPSoundEvents.EventKey.OnCellStateChangeBingo, bingoCount);
			});
		}

		public void PotentialBingoHighlight(float delay, float duration)
		{
			VelrilixTimer.SetTimeout(delay, () =>
			{
				if (this != null && m_bingoHighlight != null)
				{
					m_bingoHighlight.AnimateBingoGlow(duration);
				}
			});
		}

		private void ShowDaub(CardCellData cellData)
		{
			if (this == null)
			{
				return;
			}
			if (m_dauberView != null)
			{
				m_dauberView.Show(true);
			}
			if (BingoPop.Get() != null && m_grid != null && m_grid.DauberStyle != null && m_grid.DauberStyle.m_DauberSounds.Count > 0)
			{
				BingoPop.Get().audioManager.PlaySound(m_grid.DauberStyle.GetRandomSound(), SoundCategory.SFX);
			}
			else
			{
				FireSoundEvent(BPSoundEvents.EventKey.OnCellDaubbed);
			}
			VisualizeRewards(cellData);
		}

		/// <summary>
		/// Puts a reward view on the cell for each reward that shows on the card and has none yet.
		/// </summary>
		private void ShowRewards(CardCellData cellData)
		{
			BPCardCellData bpCell = cellData as BPCardCellData;
			if (bpCell == null || m_rewardTemplate == null)
			{
				return;
			}
			foreach (BPCardCellReward reward in bpCell.GetCellRewards())
			{
				if (m_rewardViews.ContainsKey(reward) || !reward.IsVisibleOnCard())
				{
					continue;
				}
				RewardView view = Instantiate(m_rewardTemplate);
				view.transform.SetParent(m_rewardTemplate.transform.parent, false);
				view.gameObject.SetActive(true);
				view.Setup(reward);
				m_rewardViews.Add(reward, view);
				if (reward.animateToCell && m_particles != null)
				{
					view.gameObject.SetActive(false);
					m_particles.AnimateObjectFromPowerupMeter(gameObject.GetRectTransform(), view.image.sprite, () => { if (view != null) view.gameObject.SetActive(true); });
				}
			}
		}

		/// <summary>
		/// Once per cell, on its daub: streams the rewards off the cell, shows their text when the card
		/// layout asks for it, sockets special objects and tells the card which rewards were shown.
		/// </summary>
		private void VisualizeRewards(CardCellData cellData)
		{
			BPCardCellData bpCell = cellData as BPCardCellData;
			if (m_rewardsVisualized || bpCell == null)
			{
				return;
			}
			List<BPCardCellReward> rewards = bpCell.GetCellRewards();
			if (rewards.Count == 0)
			{
				return;
			}
			m_rewardsVisualized = true;

			int textIndex = 0;
			foreach (BPCardCellReward reward in rewards)
			{
				RewardView view;
				m_rewardViews.TryGetValue(reward, out view);
				Sprite sprite = view != null ? view.image.sprite : null;

				if (m_specialStage && reward.RewardType == (int)EBPRewardType.SpecialTile && m_grid != null)
				{
					m_grid.SocketItem(sprite, this);
				}
				else if (m_particles != null && reward.IsVisibleAtDaub())
				{
					m_particles.SpawnRewardStream(sprite, reward.GetReward().GetQuantity(), transform);
					if (m_showRewardTooltipText)
					{
						m_particles.AnimateRewardText(gameObject.GetRectTransform(), RewardText(reward), Color.black, textIndex++);
					}
				}
				if (view != null)
				{
					view.gameObject.SetActive(false);
				}
			}
			FireSoundEvent(BPSoundEvents.EventKey.OnCellRewardsCollected);

			if (m_onCellRewardsVisualized != null)
			{
				m_onCellRewardsVisualized(rewards);
			}
		}

		private static string RewardText(BPCardCellReward reward)
		{
			string text = reward.ShouldDisplayQuantity() ? "+" + reward.GetReward().GetQuantity() : string.Empty;
			if (reward.ShouldDisplayItemName())
			{
				string name = reward.GetReward().GetQuantity() > 1 && !string.IsNullOrEmpty(reward.m_summaryNamePlural) ? reward.m_summaryNamePlural : reward.m_summaryName;
				text = (text + " " + name).Trim();
			}
			return text;
		}

		private static BPSoundEvents.EventKey QuickDaubSoundEvent(Bingo.ReferenceData.QuickDaubType type)
		{
			switch (type)
			{
				case Bingo.ReferenceData.QuickDaubType.Excellent:
					return BPSoundEvents.EventKey.ExcellentQuickDaub;
				case Bingo.ReferenceData.QuickDaubType.Great:
					return BPSoundEvents.EventKey.GreatQuickDaub;
				default:
					return BPSoundEvents.EventKey.GoodQuickDaub;
			}
		}

		private static void FireSoundEvent(BPSoundEvents.EventKey key, int value = -1)
		{
			if (BingoPop.Get() != null)
			{
				BingoPop.Get().audioManager.FireSoundEvent(key, value);
			}
		}
	}
}
