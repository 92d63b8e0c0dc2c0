/*
 * Reference data pointing at a reward group by name, with a maximum level and a set ID.
 */
using Newtonsoft.Json;

using Velrilix.Library.ReferenceData;
	
public class RDLevelBonus : BaseEntityDocument
{
	[EntityReference("RewardGroups", true)]
	public string RewardGroupName;

	public int MaxLevel;
	public int setID;

	public RDLevelBonus(string _refName)
	{
		reference = _refName;
	}
}
