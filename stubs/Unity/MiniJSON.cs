// Small working replacement for MiniJSON: Json.Deserialize gives dictionaries, lists, strings,
// long or double, bool and null, with the parsing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON {

	public static class Json {
		// Null for text that is not JSON.
		public static object Deserialize(string json) {
			try {
				using (JsonDocument document = JsonDocument.Parse(json)) {
					return Value(document.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		private static object Value(JsonElement element) {
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				return element.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
			case JsonValueKind.Array:
				return element.EnumerateArray().Select(Value).ToList();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.TryGetInt64(out long l) ? l : (object)element.GetDouble();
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
