/*
 * Plain holder for the summary card views and a scroll-rect animation flag.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;

public class GameSummaryCardViewController
{
    public bool animateToScrollRect = false;

    public List<GameSummaryCardView> cardViews = new List<GameSummaryCardView>();
}
