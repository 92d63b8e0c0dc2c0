/*
 * Groups bingo callbacks by cell, power-up and card into one struct. Each field is an Action
 * delegate that stays null until assigned, so callers must check before invoking.
 */
using System;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
	public struct BingoCallbackData
	{
		public CellCallbackData m_cellCallbacks;
		public PowerupCallbackData m_powerupCallbacks;
		public CardCallbackData m_cardCallbacks;
	}
	
	public struct CellCallbackData
	{
		public Action<CardCellData, bool> m_OnCellStateChanged;
		public Action<CardCellData> m_OnCellRewardAdded;
	}
	
	public struct CardCallbackData
	{
		public Action<CardData> m_OnCardStateChanged;
		public Action<BallData, BallData> m_OnBallCalled;
		public Action<int> m_OnBingosChanged;
	}
}
