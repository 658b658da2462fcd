// Stand-in for Unity's PlayerPrefs (UnityEngine): written for this project so the game's scripts
// build and run without Unity. The values persist in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Named ints, floats and strings kept between runs in <c>PlayerPrefs.txt</c> under
	/// <see cref="Application.persistentDataPath"/>: one line per key, <c>name\ttype\tvalue</c>
	/// (type i, f or s; backslash, tab and line breaks escaped). The file is read on first use for
	/// the current folder (again if the folder changes, or after Host.Reset) and written on every change.
	/// </summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, KeyValuePair<char, string>> values;
		static string loadedFrom;

		static PlayerPrefs() { Engine.onReset.Add(() => { values = null; loadedFrom = null; }); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.Key == 'i' ? int.Parse(v.Value, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.Key == 's' ? v.Value : defaultValue;
		}
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Write();
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		/// <summary>The values of the current folder, read from its file when first needed.</summary>
		static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				string path = FilePath;
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, KeyValuePair<char, string>>();
				loadedFrom = path;
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3 || parts[1].Length != 1) continue;
						values[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
					}
				return values;
			}
		}

		static void Set(string key, char type, string value)
		{
			Values[key] = new KeyValuePair<char, string>(type, value);
			Write();
		}

		static void Write()
		{
			var text = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> e in Values)
				text.Append(Escape(e.Key)).Append('\t').Append(e.Value.Key).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, text.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var b = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length) { b.Append(c); continue; }
				char n = s[++i];
				b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return b.ToString();
		}
	}
}
