// Stand-in for the community PlayerPrefsX script: bools and arrays kept in UnityEngine.PlayerPrefs.
// A bool is an int key (1 = true); an array is a string key holding its items comma-separated
// (bools as 1/0). A missing array key reads as an empty array.
using System;
using System.Globalization;
using UnityEngine;

public class PlayerPrefsX
{
	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name) == 1;
	}

	public static bool SetIntArray(string key, int[] intArray)
	{
		string[] items = new string[intArray.Length];
		for (int i = 0; i < intArray.Length; i++)
			items[i] = intArray[i].ToString(CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, string.Join(",", items));
		return true;
	}

	public static int[] GetIntArray(string key)
	{
		string[] items = Items(key);
		int[] result = new int[items.Length];
		for (int i = 0; i < items.Length; i++)
			result[i] = int.Parse(items[i], CultureInfo.InvariantCulture);
		return result;
	}

	public static bool SetBoolArray(string key, bool[] boolArray)
	{
		string[] items = new string[boolArray.Length];
		for (int i = 0; i < boolArray.Length; i++)
			items[i] = boolArray[i] ? "1" : "0";
		PlayerPrefs.SetString(key, string.Join(",", items));
		return true;
	}

	public static bool[] GetBoolArray(string key)
	{
		string[] items = Items(key);
		bool[] result = new bool[items.Length];
		for (int i = 0; i < items.Length; i++)
			result[i] = items[i] == "1";
		return result;
	}

	static string[] Items(string key)
	{
		string text = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : "";
		return text.Length == 0 ? new string[0] : text.Split(',');
	}
}
