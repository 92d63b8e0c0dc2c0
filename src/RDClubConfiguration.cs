/*
 * Club creation settings: the currency and cost of creating a club, which default to 5000 cash,
 * plus lists of icons and regions.
 */
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

public class RDClubConfiguration : BaseEntityDocument
{
	public string creationCurrency = "cash";
	public int creationCost = 5000;
	public List<string> icons = new List<string>();
	public List<string> regions = new List<string>();

	public RDClubConfiguration(string _ref)
	{
		reference = _ref;
	}
}
