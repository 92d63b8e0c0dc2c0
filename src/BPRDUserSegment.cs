/*
 * User segment that stores game-specific qualifiers and gives them to the base class as
 * BaseQualifier.
 */
using Velrilix.Framework.Casual.UserProfilers;
using System.Collections.Generic;

public class BPRDUserSegment : RDBaseUserSegment 
{
    public List<BPQualifier> bingoQualifiers;

    public BPRDUserSegment(string newReference, List<BPQualifier> newBPQualifiers) 
    {
        reference = newReference;
        bingoQualifiers = newBPQualifiers;
    }

    /// <summary>
    /// Copies the qualifiers into a new list, so changes to the result do not alter
    /// bingoQualifiers.
    /// </summary>
    public override List<BaseQualifier> Qualifiers()
    { 
        List<BaseQualifier> convertedQualifiers = new List<BaseQualifier>();

        foreach(BaseQualifier x in bingoQualifiers)
        {
            convertedQualifiers.Add(x);
        }
        return convertedQualifiers;
    }

    /// <summary>
    /// Valid only with at least one qualifier.
    /// </summary>
    public override bool IsValid()
    {
        if(bingoQualifiers == null){return false;}
        if(bingoQualifiers.Count <= 0){return false;}

        return true;
    }
}
