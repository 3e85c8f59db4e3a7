// Stand-in for PreviewLabs' file-backed PlayerPrefs: values in memory, read once from a file in Application.persistentDataPath, written back by Flush.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PreviewLabs {
	public static class PlayerPrefs {
		static string loadedFrom;
		static Dictionary<string, string> values;

		static string file => Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Values {
			get {
				if (loadedFrom != file) {
					loadedFrom = file;
					values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool GetBool(string key) => GetBool(key, false);
		public static bool GetBool(string key, bool defaultValue) => Values.TryGetValue(key, out string v) ? bool.Parse(v) : defaultValue;
		public static void SetBool(string key, bool value) => Values[key] = value.ToString();
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetFloat(string key, float value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void Flush() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
	}
}
