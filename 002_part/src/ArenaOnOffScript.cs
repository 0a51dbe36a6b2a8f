/*
 * Arena version of the combat fade script: it starts the arena intro and adds the wave number to
 * chapter subtitles.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ArenaOnOffScript : CombatOnOffScript
{
	public override void ResetAlpha()
	{
		base.ResetAlpha();
		ArenaMaster arenaMaster = (ArenaMaster)(object)gDM;
		// Loaded games skip the intro, and NextWave clears this flag.
		if (!gDM.gameWasLoaded)
		{
			arenaMaster.BeginIntro();
		}
	}

	public override void ChapterIntro(string mainTextString, string subTextString)
	{
		ArenaMaster arenaMaster = (ArenaMaster)(object)gDM;
		base.ChapterIntro(mainTextString, RuntimeServices.op_Addition(subTextString, arenaMaster.GetWave()));
	}
}
