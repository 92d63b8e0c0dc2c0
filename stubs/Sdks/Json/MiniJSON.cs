// Stands in for the old MiniJSON class (MiniJSON.jsonDecode): reads JSON text through Newtonsoft.Json into
// Hashtable (objects), ArrayList (arrays), string, double (numbers), bool and null, as its callers cast them;
// text that is not JSON gives null.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			return Convert(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }));
		}
		catch (JsonReaderException)
		{
			return null;
		}
	}

	static object Convert(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Hashtable table = new Hashtable();
				foreach (JProperty property in ((JObject)token).Properties())
				{
					table[property.Name] = Convert(property.Value);
				}
				return table;
			case JTokenType.Array:
				ArrayList list = new ArrayList();
				foreach (JToken item in (JArray)token)
				{
					list.Add(Convert(item));
				}
				return list;
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Boolean:
				return token.Value<bool>();
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return (string)token;
		}
	}
}
