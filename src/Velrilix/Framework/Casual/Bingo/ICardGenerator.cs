/*
 * Builds bingo cards from a game config and wires the given card and cell callbacks into them.
 */
using System;
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.Bingo 
{
	public interface ICardGenerator
	{
		GameLogicConfig m_gameConfig { get; set; }

        /// <summary>
        /// Results come back only through the two out lists, and C# makes every implementer assign
        /// both before returning.
        /// </summary>
        void ConfigureCards(  GameLogicConfig gameConfig,
                           	  Action<CardData> onCardStateChanged,
                              Action<CardCellData> onCellRewardAdded,
                              Action<CardCellData, bool> onCellStateChanged,
                              out List<BallData> ballData,
                              out List<CardData> cardData);
	}
}
