/*
 * Named game setting stored as a string value. The JSON constructor starts the value empty before
 * the serializer fills it.
 */
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData 
{
    public class RDGameSetting : BaseEntityDocument
    {
        public string value = string.Empty;

        [JsonConstructor]
        public RDGameSetting(string _ref)
            : this(_ref, string.Empty)
        { }
            
        public RDGameSetting(string _refName, string _value)
        {
            reference = _refName;
            value = _value;
        }
    }
}
