// Stand-in for Unity's engine: PlayerPrefs, kept in memory and in "PlayerPrefs.txt" in the working folder
// (read on first use, written on Save), one "key=value" a line with \ and line breaks escaped.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (File.Exists(FileName))
					foreach (string line in File.ReadAllLines(FileName))
					{
						int eq = line.IndexOf('=');
						if (eq > 0) prefs[line.Substring(0, eq)] = Regex.Replace(line.Substring(eq + 1), @"\\(.)",
							m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);
					}
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static string GetString(string key) { return Prefs.TryGetValue(key, out string value) ? value : ""; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static void DeleteAll() { Prefs.Clear(); }

		public static void Save()
		{
			File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "=" + p.Value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r")));
		}
	}
}
