/*
 * Feature flag reference data whose value field, when false, turns off enabled during
 * PostProcessData.
 */
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class RDFeature : BaseEntityDocument
	{
		/// <summary>
		/// Json.NET builds the object through this constructor with value false, then fills in the
		/// remaining fields found in the JSON. If the JSON has no value, it stays false.
		/// </summary>
		[JsonConstructor]
        public RDFeature(string _ref) : this(_ref, false)
        {
        }

        [Deprecated("Use enabled on the entity itself instead (Fully unused as of 4.4)")]
		public bool value;
		[Description("Description comment for internal convenience")]
		public string comment = string.Empty;
		
		public RDFeature(string _refName, bool _value)
		{
			reference = _refName;
			value = _value;
		}

		public override void PostProcessData()
		{
			if (!value)
				enabled = false;
			base.PostProcessData();
		}
	}
}
