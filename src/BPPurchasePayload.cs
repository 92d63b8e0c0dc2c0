/*
 * Base purchase payload whose stored integer type is read back as a BPPurchaseType; the
 * constructor only forwards its arguments.
 */
using System.Collections.Generic;
using Velrilix.Library.IAP;

public class BPPurchasePayload : VelrilixPurchasePayload
{
    public BPPurchasePayload(Dictionary<string, int> newItems, string newReference, int newPurchaseType) : base(newItems, newReference, newPurchaseType)
    {

    }

    public BPPurchaseType GetPurchaseType()
    {
        return (BPPurchaseType)type;
    }
}
