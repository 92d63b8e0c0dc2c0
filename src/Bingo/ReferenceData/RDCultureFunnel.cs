using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData 
{
	/// <summary>
	/// Culture record; tags map to reference keys for localized text.
	/// </summary>
	public class RDCultureFunnel : BaseEntityDocument
	{
		public string culture;
		public bool selectable;
		/// <summary>
		/// Set when the culture's text should be laid out right to left.
		/// </summary>
		public bool rightToLeft;
		public Dictionary<string, string> tags = new Dictionary<string, string>();
		
		public string displayName =  string.Empty; // for debugging purposes. A culture funnel has a dictionary of tags. The tags leads to a ref val key to localized text.
		
		public RDCultureFunnel(string _refVal)
		{
			this.reference = _refVal;
		}
		
	}
}
