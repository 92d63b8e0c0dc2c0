using System.Collections.Generic;
using System;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    /// <summary>
    /// Builds the balls and cards for a game from its config and wires each card's callbacks to the
    /// caller.
    /// </summary>
    public abstract class CardGenerator
    {
        public GameLogicConfig m_gameConfig;

        /// <summary>
        /// Configures the card's data.
        /// </summary>
        /// <param name="gameConfig">Game configuration.</param>
        /// <param name="onCardStateChanged">Method to call when the card's state changes.</param>
        /// <param name="onCellRewardAdded">Method to call when a reward is added to a cell.</param>
        /// <param name="onCellStateChanged">Method to call when the cell's state changes.</param>
        /// <param name="ballData">Outputs the list of ball data to generate cards from.</param>
        /// <param name="cardData">Outputs the list of cards generated.</param>
        abstract public void ConfigureCards(GameLogicConfig gameConfig, Action<CardData> onCardStateChanged, Action<CardCellData> onCellRewardAdded, Action<CardCellData, bool> onCellStateChanged, out List<BallData> ballData, out List<CardData> cardData);

        /// <summary>
        /// Configues a list of balls for normal card generation.
        /// </summary>
        abstract protected List<BallData> ConfigureBalls();
    }
}
