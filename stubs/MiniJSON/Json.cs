// Replacement for the MiniJSON file that Unity projects carry: Deserialize alone, handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Parses JSON text: objects as Dictionary&lt;string,object&gt;, arrays as List&lt;object&gt;,
		/// whole numbers as long, other numbers as double; null for text that is not JSON
		/// </summary>
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return Convert(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object Convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> result = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					result[property.Name] = Convert(property.Value);
				}
				return result;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(Convert(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long whole;
				return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
