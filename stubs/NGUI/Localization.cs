// Stand-in for NGUI's Localization: texts by key from Resources/Localization.csv (header KEY,<language>...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] header;
	static Dictionary<string, string[]> rows;
	static string current;

	public static string language
	{
		get { Load(); return current; }
		set { current = value; }
	}

	// The value in the current language's column; a missing key reads as the key.
	public static string Get(string key)
	{
		Load();
		string[] row;
		int col = Array.IndexOf(header, current);
		return rows.TryGetValue(key, out row) && col > 0 && col < row.Length ? row[col] : key;
	}

	// CSV: fields may be quoted ("" is a quote; commas and line breaks inside quotes); \n in a value is a line break.
	static void Load()
	{
		if (rows != null) return;
		rows = new Dictionary<string, string[]>();
		string s = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Localization.csv")) + "\n";
		List<string> row = new List<string>();
		StringBuilder f = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			if (quoted)
			{
				if (c != '"') f.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"') { f.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(f.ToString().Replace("\\n", "\n"));
				f.Clear();
				if (c == ',') continue;
				if (header == null) header = row.ToArray();
				else if (row[0].Length > 0) rows[row[0]] = row.ToArray();
				row.Clear();
			}
			else if (c != '\r') f.Append(c);
		}
		if (current == null) current = header[1];
	}
}
