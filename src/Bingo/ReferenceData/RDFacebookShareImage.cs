/*
 * Reference-data record holding a share image URL. The JSON constructor starts it with an empty
 * URL for the serializer to fill.
 */
using Newtonsoft.Json;

using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData 
{
	public class RDFacebookShareImage: BaseEntityDocument 
	{
        public string URL;

		[JsonConstructor]
		public RDFacebookShareImage(string _ref)
			: this(_ref, string.Empty)
        { }
		
		public RDFacebookShareImage(string _refName, string url)
		{
			URL = url;
			reference = _refName;
		}
	}
}
