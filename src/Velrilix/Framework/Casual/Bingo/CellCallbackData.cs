/*
 * Bundles the callbacks for a cell: a state change with a flag, and a reward being added.
 */
using System;
namespace Velrilix.Framework.Casual.Bingo {
    public struct CellCallbackData {
        public Action<CardCellData, bool> m_OnCellStateChanged;
        public Action<CardCellData> m_OnCellRewardAdded;
    }
}
