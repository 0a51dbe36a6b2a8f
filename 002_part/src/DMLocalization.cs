using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's text tables. Callers ask for a text by table and id through the single
/// instance: DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.X, id).
/// Each table ships as Resources/Localization/TABLE.txt, one entry a line, "id TAB text".
/// An entry that is not there reads as "[TABLE id]".
/// </summary>
[System.Serializable]
public class DMLocalization : MonoBehaviour {

	public enum TABLE
	{
		Ability,
		ATTACK_FX,
		COMBATICONS,
		CONVO,
		Dialog,
		DUNGEONGUI,
		DUNGEONMASTER,
		DungeonMaster,
		ENEMIES,
		ENEMY_SKILLS,
		EVENTS,
		EXTRAS,
		FILE_ERRORS,
		FILE_TEXT,
		FLOAT_TEXT,
		Force,
		GUI_CORE,
		GUI_WORLD,
		INFO,
		INGAME_GUI,
		LEVEL_COMPLETE,
		LEVELTEXT,
		LOG,
		Lore,
		MESSAGES,
		MSG,
		NAMES,
		PC_SKILLS,
		Player,
		SKILLTABLE1,
		String,
		System,
		TableAbilities,
		TableEnemyAbilities,
		TROPHY_NAMES,
		TUTORIAL,
		UI,
		UI_STRINGS,
		ui_gui
	}

	/// <summary>
	/// Named ids of the UI table. They take the ids after the highest one the code asks for
	/// (249), so they meet no numbered entry.
	/// </summary>
	public enum KEY
	{
		UI_CHARACTER_EQUIPPED = 250,
		UI_CHARACTER_MAXLEVEL = 251
	}

	public static DMLocalization instance;

	/// <summary>
	/// The table of the in-game GUI panels (potion panel); its ids run on with those of DUNGEONGUI
	/// (146 and 158 are asked for under both names).
	/// </summary>
	public static TABLE TABLE_GUI = TABLE.DUNGEONGUI;

	private Dictionary<TABLE, Dictionary<int, string>> gTables;

	public virtual void Awake()
	{
		instance = this;
		gTables = new Dictionary<TABLE, Dictionary<int, string>>();
		foreach (TABLE table in System.Enum.GetValues(typeof(TABLE)))
		{
			gTables[table] = LoadTable(table);
		}
	}

	public virtual string GetLocalizationText(TABLE table, int id)
	{
		string text;
		if (gTables != null && gTables[table].TryGetValue(id, out text))
			return text;
		return "[" + table + " " + id + "]";
	}

	// Reads Resources/Localization/<TABLE>.txt; a table without a file has no entries.
	private Dictionary<int, string> LoadTable(TABLE table)
	{
		Dictionary<int, string> entries = new Dictionary<int, string>();
		string path = Path.Combine(Engine.ResourcesPath, "Localization", table + ".txt");
		if (!File.Exists(path))
			return entries;
		foreach (string line in File.ReadAllLines(path))
		{
			int tab = line.IndexOf('\t');
			int id;
			if (tab > 0 && int.TryParse(line.Substring(0, tab), out id))
				entries[id] = line.Substring(tab + 1);
		}
		return entries;
	}
}
