/*
 * Reference-data record holding cherry-to-coin conversion settings.
 */
using Newtonsoft.Json;

using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData 
{
	public class RDCherryConverter: BaseEntityDocument 
	{
		public bool active;
		public int coinsPerCherry;
		public float startingCherryPercentage;

		/// <summary>
		/// Newtonsoft.Json constructs through this one-argument overload. It zeroes both numbers
		/// and leaves active false until the serializer fills the fields.
		/// </summary>
		[JsonConstructor]
		public RDCherryConverter(string _ref)
			: this(_ref, 0, 0)
		{}
		
		public RDCherryConverter(string _refName, int _coinsPerCherry, float _startingCherryPercentage)
		{
			reference = _refName;
			coinsPerCherry = _coinsPerCherry;
			startingCherryPercentage = _startingCherryPercentage;
		}
	}
}
