// Small working replacement for PreviewLabs.PlayerPrefs: the values are kept in memory, Flush
// writes them all to one file in the working directory, and the first use reads that file back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace PreviewLabs {

	public static class PlayerPrefs {
		private const string FileName = "playerprefs.json";
		private static Dictionary<string, object> values;

		private static Dictionary<string, object> Values {
			get {
				if (values == null) {
					values = File.Exists(FileName) ? (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(FileName)) : new Dictionary<string, object>();
				}
				return values;
			}
		}

		public static void SetString(string key, string value) { Values[key] = value; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetBool(string key, bool value) { Values[key] = value; }

		public static string GetString(string key) { return Values.TryGetValue(key, out object v) ? Convert.ToString(v) : ""; }
		public static int GetInt(string key) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : 0; }
		public static float GetFloat(string key) { return Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : 0; }
		public static bool GetBool(string key) { return Values.TryGetValue(key, out object v) && Convert.ToBoolean(v); }

		public static void Flush() {
			File.WriteAllText(FileName, JsonSerializer.Serialize(Values));
		}

		public static void DeleteAll() {
			values = new Dictionary<string, object>();
		}
	}
}
