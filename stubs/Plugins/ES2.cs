// Stand-in for Easy Save 2's ES2: keys saved for real, one per line (key, type, value) in save.es2 under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class ES2
{
	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "save.es2"); } }

	// The file is read on every call, so a new save folder or a restart always sees what is on disk.
	static Dictionary<string, string[]> Read()
	{
		var data = new Dictionary<string, string[]>();
		if (File.Exists(FilePath))
		{
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3)
				{
					data[parts[0]] = parts;
				}
			}
		}
		return data;
	}

	public static bool Exists(string _key)
	{
		return Read().ContainsKey(_key);
	}

	public static T Load<T>(string _key)
	{
		string value = Read()[_key][2];
		if (typeof(T) == typeof(Vector3))
		{
			string[] xyz = value.Split(' ');
			return (T)(object)new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
		}
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	public static void Save<T>(T _value, string _key)
	{
		string value;
		if (_value is Vector3 v)
		{
			value = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", v.x, v.y, v.z);
		}
		else
		{
			value = Convert.ToString(_value, CultureInfo.InvariantCulture);
		}
		var data = Read();
		data[_key] = new string[] { _key, typeof(T).Name, value };
		Directory.CreateDirectory(Application.persistentDataPath);
		var lines = new List<string>();
		foreach (string[] parts in data.Values)
		{
			lines.Add(string.Join("\t", parts));
		}
		File.WriteAllLines(FilePath, lines);
	}
}
