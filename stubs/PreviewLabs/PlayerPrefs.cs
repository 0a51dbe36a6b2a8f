// Stand-in for PreviewLabs.PlayerPrefs in the multi-slot form the save system uses: one key/value
// store per save slot. SetSaveIndex selects the slot the Get/Set/HasKey calls work on; a slot is read
// from its file in the user's data folder when first used, kept in memory, written by Flush and
// removed (memory and file) by Delete.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, Dictionary<string, object>> slots = new Dictionary<string, Dictionary<string, object>>();
		static int saveIndex;

		public static void SetSaveIndex(int index)
		{
			saveIndex = index;
		}

		public static bool HasKey(string key)
		{
			return Slot(saveIndex).ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			Slot(saveIndex)[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Slot(saveIndex)[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Slot(saveIndex)[key] = value;
		}

		public static int GetInt(string key)
		{
			object value;
			return Slot(saveIndex).TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static float GetFloat(string key)
		{
			object value;
			return Slot(saveIndex).TryGetValue(key, out value) && value is float ? (float)value : 0f;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Slot(saveIndex).TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		// A slot is a save when its file has been written.
		public static bool HasSave(int index)
		{
			return File.Exists(FileOf(index));
		}

		public static void Flush(int index)
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in Slot(index))
			{
				string type = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string text = e.Value is float ? ((float)e.Value).ToString("R", CultureInfo.InvariantCulture)
					: e.Value is int ? ((int)e.Value).ToString(CultureInfo.InvariantCulture) : (string)e.Value;
				sb.Append(global::ES2.Escape(e.Key)).Append('\t').Append(type).Append('\t').Append(global::ES2.Escape(text)).Append('\n');
			}
			File.WriteAllText(FileOf(index), sb.ToString());
		}

		// Empties the slot and removes its file; false when there was nothing to delete.
		public static bool Delete(int index)
		{
			string file = FileOf(index);
			Dictionary<string, object> slot = Slot(index);
			bool had = slot.Count > 0 || File.Exists(file);
			slot.Clear();
			File.Delete(file);
			return had;
		}

		static string FileOf(int index)
		{
			return Path.Combine(Engine.DataPath, "SaveSlot" + index + ".txt");
		}

		static Dictionary<string, object> Slot(int index)
		{
			string file = FileOf(index);
			Dictionary<string, object> slot;
			if (slots.TryGetValue(file, out slot))
				return slot;
			slot = new Dictionary<string, object>();
			if (File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					string[] parts = line.Split('\t');
					if (parts.Length < 3)
						continue;
					string text = global::ES2.Unescape(parts[2]);
					slot[global::ES2.Unescape(parts[0])] = parts[1] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
						: parts[1] == "f" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
				}
			}
			slots[file] = slot;
			return slot;
		}
	}
}
