/*
 * Stores one named boolean feature flag; ConvertFromND builds it from a key and a value and marks
 * the document enabled.
 */
using Velrilix.Library.ReferenceData;
using Newtonsoft.Json;

namespace Bingo.ReferenceData
{
	public class RDFeature : BaseEntityDocument
	{
		public bool value;

		public RDFeature(string _refName, bool _value)
		{
			reference = _refName;
			value = _value;
		}

		public static RDFeature ConvertFromND(string key, bool value)
		{
			RDFeature newData = new RDFeature(key, value);
			newData.enabled = true;
			return newData;
		}
	}
}
