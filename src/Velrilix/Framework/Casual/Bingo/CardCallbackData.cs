/*
 * Bundles the callbacks for a bingo card: a card state change, a call with two ball lists, and an
 * int when bingos change.
 */
using System;
using System.Collections.Generic;
namespace Velrilix.Framework.Casual.Bingo {
    public struct CardCallbackData {
        public Action<CardData> m_OnCardStateChanged;
        public Action<List<BallData>, List<BallData>> m_OnBallCalled;
        public Action<int> m_OnBingosChanged;
    }
}
