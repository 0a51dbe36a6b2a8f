// Stand-in for Easy Save 2 (ES2): values saved under "file.txt?tag=name" keys in files in the user's
// data folder. Each file is plain text, one line per tag: tag, type, value field(s), tab-separated.
// Values go by their run-time type; a Transform is stored as its scene path, position, rotation and
// scale, and loading one without a target gives back the scene object of that path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class ES2
{
	public static void Save<T>(T param, string identifier)
	{
		Write(identifier, param);
	}

	public static void Save<T>(T[] param, string identifier)
	{
		Write(identifier, param);
	}

	public static T Load<T>(string identifier)
	{
		return (T)Read(identifier);
	}

	// Loads a saved Transform's position, rotation and scale into the given one.
	public static void Load<T>(string identifier, T c)
	{
		string[] fields = Entry(identifier);
		if (fields[0] != "Transform")
			throw new InvalidCastException("ES2: '" + identifier + "' holds a " + fields[0] + ", not a Transform.");
		Transform t = (Transform)(object)c;
		t.position = (Vector3)Parse("Vector3", fields[2]);
		t.rotation = (Quaternion)Parse("Quaternion", fields[3]);
		t.localScale = (Vector3)Parse("Vector3", fields[4]);
	}

	public static T[] LoadArray<T>(string identifier)
	{
		return (T[])Read(identifier);
	}

	public static bool Exists(string identifier)
	{
		string file, tag;
		Split(identifier, out file, out tag);
		if (!File.Exists(file))
			return false;
		return tag == null || ReadFile(file).ContainsKey(tag);
	}

	// Deletes the whole file, or only the tag when the key names one.
	public static void Delete(string identifier)
	{
		string file, tag;
		Split(identifier, out file, out tag);
		if (tag == null)
		{
			File.Delete(file);
			return;
		}
		if (!File.Exists(file))
			return;
		Dictionary<string, string[]> entries = ReadFile(file);
		if (entries.Remove(tag))
			WriteFile(file, entries);
	}

	// ---------- keys and files ----------

	static void Split(string identifier, out string file, out string tag)
	{
		tag = null;
		string name = identifier;
		int q = identifier.IndexOf('?');
		if (q >= 0)
		{
			name = identifier.Substring(0, q);
			foreach (string p in identifier.Substring(q + 1).Split('&'))
				if (p.StartsWith("tag="))
					tag = p.Substring(4);
		}
		file = Path.Combine(Engine.DataPath, name);
	}

	static Dictionary<string, string[]> ReadFile(string file)
	{
		Dictionary<string, string[]> entries = new Dictionary<string, string[]>();
		foreach (string line in File.ReadAllLines(file))
		{
			if (line.Length == 0)
				continue;
			string[] parts = line.Split('\t');
			string[] fields = new string[parts.Length - 1];
			System.Array.Copy(parts, 1, fields, 0, fields.Length);
			entries[Unescape(parts[0])] = fields;
		}
		return entries;
	}

	static void WriteFile(string file, Dictionary<string, string[]> entries)
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string[]> e in entries)
			sb.Append(Escape(e.Key)).Append('\t').Append(string.Join("\t", e.Value)).Append('\n');
		File.WriteAllText(file, sb.ToString());
	}

	// The stored fields of a key: type name first, then the value field(s).
	static string[] Entry(string identifier)
	{
		string file, tag;
		Split(identifier, out file, out tag);
		string[] fields;
		if (!File.Exists(file) || !ReadFile(file).TryGetValue(tag ?? "", out fields))
			throw new KeyNotFoundException("ES2: nothing saved at '" + identifier + "'.");
		return fields;
	}

	static void Write(string identifier, object value)
	{
		string file, tag;
		Split(identifier, out file, out tag);
		Dictionary<string, string[]> entries = File.Exists(file) ? ReadFile(file) : new Dictionary<string, string[]>();
		entries[tag ?? ""] = Encode(value);
		WriteFile(file, entries);
	}

	static object Read(string identifier)
	{
		string[] fields = Entry(identifier);
		string type = fields[0];
		if (type == "Transform")
		{
			// The saved value names a scene object: give back that object's Transform if it is there.
			string path = Unescape(fields[1]);
			GameObject go = GameObject.Find("/" + path);
			if (go == null)
				go = GameObject.Find(path.Substring(path.LastIndexOf('/') + 1));
			return go != null ? go.transform : null;
		}
		if (type.EndsWith("[]"))
		{
			string element = type.Substring(0, type.Length - 2);
			System.Array array = System.Array.CreateInstance(TypeOf(element), fields.Length - 1);
			for (int i = 1; i < fields.Length; i++)
				array.SetValue(Parse(element, fields[i]), i - 1);
			return array;
		}
		return Parse(type, fields[1]);
	}

	// ---------- values ----------

	static string[] Encode(object value)
	{
		Transform t = value as Transform;
		if (t != null)
			return new string[] { "Transform", Escape(PathOf(t)), Format(t.position), Format(t.rotation), Format(t.localScale) };
		System.Array array = value as System.Array;
		if (array != null)
		{
			string[] fields = new string[array.Length + 1];
			fields[0] = NameOf(array.GetType().GetElementType()) + "[]";
			for (int i = 0; i < array.Length; i++)
				fields[i + 1] = Format(array.GetValue(i));
			return fields;
		}
		return new string[] { NameOf(value.GetType()), Format(value) };
	}

	static string PathOf(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}

	/// <summary>
	/// Only these eight types can be saved or loaded in this stub, and any other type throws
	/// NotSupportedException; Easy Save 2 itself supports many more, including other Unity types.
	/// </summary>
	static readonly Type[] types = { typeof(int), typeof(float), typeof(bool), typeof(string), typeof(Vector2), typeof(Vector3), typeof(Quaternion), typeof(Color) };

	static string NameOf(Type type)
	{
		if (System.Array.IndexOf(types, type) < 0)
			throw new NotSupportedException("ES2: type " + type + " is not supported.");
		return type.Name;
	}

	static Type TypeOf(string name)
	{
		foreach (Type type in types)
			if (type.Name == name)
				return type;
		throw new NotSupportedException("ES2: type " + name + " is not supported.");
	}

	static string Format(object value)
	{
		if (value is string)
			return Escape((string)value);
		if (value is float)
			return F((float)value);
		if (value is Vector2)
		{
			Vector2 v = (Vector2)value;
			return F(v.x) + "," + F(v.y);
		}
		if (value is Vector3)
		{
			Vector3 v = (Vector3)value;
			return F(v.x) + "," + F(v.y) + "," + F(v.z);
		}
		if (value is Quaternion)
		{
			Quaternion q = (Quaternion)value;
			return F(q.x) + "," + F(q.y) + "," + F(q.z) + "," + F(q.w);
		}
		if (value is Color)
		{
			Color c = (Color)value;
			return F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a);
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	static object Parse(string type, string text)
	{
		switch (type)
		{
		case "Int32": return int.Parse(text, CultureInfo.InvariantCulture);
		case "Single": return float.Parse(text, CultureInfo.InvariantCulture);
		case "Boolean": return bool.Parse(text);
		case "String": return Unescape(text);
		}
		string[] p = text.Split(',');
		float[] n = new float[p.Length];
		for (int i = 0; i < p.Length; i++)
			n[i] = float.Parse(p[i], CultureInfo.InvariantCulture);
		switch (type)
		{
		case "Vector2": return new Vector2(n[0], n[1]);
		case "Vector3": return new Vector3(n[0], n[1], n[2]);
		case "Quaternion": return new Quaternion(n[0], n[1], n[2], n[3]);
		case "Color": return new Color(n[0], n[1], n[2], n[3]);
		}
		throw new NotSupportedException("ES2: type " + type + " is not supported.");
	}

	static string F(float f)
	{
		return f.ToString("R", CultureInfo.InvariantCulture);
	}

	// one value a line: tabs and line breaks escaped (PreviewLabs.PlayerPrefs keeps its slots the same way)
	internal static string Escape(string s)
	{
		if (s == null)
			return "";
		return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
	}

	internal static string Unescape(string s)
	{
		StringBuilder sb = new StringBuilder(s.Length);
		for (int i = 0; i < s.Length; i++)
		{
			char ch = s[i];
			if (ch == '\\' && i + 1 < s.Length)
			{
				char n = s[++i];
				ch = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
			}
			sb.Append(ch);
		}
		return sb.ToString();
	}
}
