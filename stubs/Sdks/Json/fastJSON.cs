// Stands in for the fastJSON library: JSON.ToJSON writes an object as JSON text, handing the work on to
// Newtonsoft.Json.
using Newtonsoft.Json;

namespace fastJSON
{
	public static class JSON
	{
		public static string ToJSON(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}
}
