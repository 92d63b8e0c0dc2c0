/*
 * Base card area whose setup, ball-call, cell, card, reward and powerup hooks do nothing here.
 * GameView forwards each of these events to it, so subclasses override the ones they draw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.Bingo
{
    public class CardAreaView : CasualViewItem
    {

        public virtual void Setup(List<CardData> cards, float callInterval, GameController controller, VelrilixSoundController audio)
        {
        }

        public virtual void OnBallCalled(List<BallData> ballData, List<BallData> nextBallData)
        {
        }

        public virtual void OnCellStateChanged(CardCellData cellData)
        {
        }

        public virtual void OnCardStateChanged(CardData cardData)
        {
        }

        public virtual void OnCellRewardAdded(CardCellData cellData)
        {
        }

        public virtual void OnPowerupActivated(PowerupData powerup)
        {
        }
    }
}
