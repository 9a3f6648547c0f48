// Stand-in for the Unity engine: PlayerPrefs, persisted as a text file in the data folder (written on every change).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Until LoadFrom has set a file, Save writes nothing and values stay in memory only, whereas
	/// Unity's Save always writes to its store.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string s_file;

		internal static void LoadFrom(string file)
		{
			s_file = file;
			s_values.Clear();
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				if (p[0] == "i") s_values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else s_values[key] = v;
			}
		}

		public static void Save()
		{
			if (s_file == null) return;
			File.WriteAllLines(s_file, s_values.Select(kv =>
				(kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		static void Set(string key, object value) { s_values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
	}
}
