/*
 * Holds a dynamic sale item's surface points as a game-specific enum list and hands them to the
 * base class as integers, together with the item's validity check.
 */
using System.Collections.Generic;
using Velrilix.Framework.Casual.Sales;

public class BPRDDynamicSaleItem : RDBaseDynamicSaleItem
{
    public List<BPDynamicSaleItemSurfacePoint> bingoSurfacePoints;

    public BPRDDynamicSaleItem(){}

    /// <summary>
    /// Casts each enum value to its integer, keeping list order.
    /// </summary>
    public override List<int> SurfacePoints()
    {
        List<int> convertedSurfacePoints = new List<int>();
        foreach(BPDynamicSaleItemSurfacePoint x in bingoSurfacePoints)
        {
            convertedSurfacePoints.Add((int)x);
        }
        return convertedSurfacePoints;
    }

    /// <summary>
    /// Requires non-empty sale item references and surface points, a schedule that is itself valid,
    /// and a non-null timer format string. An empty format string still passes.
    /// </summary>
    public override bool IsValid()
    {
        if(saleItemReferences == null){return false;}
        if(saleItemReferences.Count <= 0){return false;}
        if(schedule == null){return false;}
        if(!schedule.IsValid()){return false;}
        if(bingoSurfacePoints == null){return false;}
        if(bingoSurfacePoints.Count <= 0){return false;}
        if(timerDescriptionFormatString == null){return false;}

        return true;
    }
}
