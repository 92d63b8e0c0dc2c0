/*
 * Adds cost text to the base row: vendor products show the raw cost in realMoneyCost, while coin
 * costs go through AbbreviateWithThousandsThreshold with threshold 100000 and a final argument of
 * 2 at one million or more, 0 below.
 */
using Bingo.ReferenceData;

public class DefaultDauberListViewItem : DauberListViewItem
{
    public BPText coinCost;
    public BPText realMoneyCost;

    protected override void SetDauber()
    {
        base.SetDauber();

        var cost = Dauber.cost;

        if (!string.IsNullOrEmpty(Dauber.vendorProductId))
        {
            realMoneyCost.SetText(cost.ToString());
        }
        else if (cost >= 1000000)
        {
            coinCost.SetText(TextHelper.AbbreviateWithThousandsThreshold(cost, 100000, 2));
        }
        else
        {
            coinCost.SetText(TextHelper.AbbreviateWithThousandsThreshold(cost, 100000, 0));
        }
    }
}
