/*
 * Stores what an interactive object holds: gold, loot, or lore text. It shows the object's
 * contents and marks it as looted. Looted objects stop animating and switch to a plain colour,
 * both on open and on Start when loaded already looted.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class InteractiveStaticInfo : DynamicInfo
{
    public InteractiveType gObjectType;
    public int goldAmount;
    public DungeonItem[] lootInfo;
    public string[] loreString;
    public int[] loreID;
    public bool bLooted;
    public virtual void Start()
    {
        if (bLooted && animation)
        {
            animation.Stop();
            renderer.material.SetColor("_MainTex", Color.white);
        }
    }

    public virtual void OpenObject(DungeonGUI gGUI)
    {
        if (gObjectType == InteractiveType.Lore)
        {
            // A first ID above -1 means the text comes from the Lore localization table, one entry
            // per ID, replacing loreString; otherwise the stored strings are shown as they are.
            // loreID needs at least one element.
            if (loreID[0] > -1)
            {
                UnityScript.Lang.Array array = null;
                array = new UnityScript.Lang.Array();
                for (int I = 0; I < loreID.Length; I++) array.Push(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Lore, loreID[I]));
                loreString = ((string[])(array.ToBuiltin(typeof(string))));
                gGUI.ToggleLorePopup(true, loreString);
            }
            else
            {
                gGUI.ToggleLorePopup(true, loreString);
            }
        }
        else
        {
            // Loot is granted only on the first open, so reopening gives nothing more.
            if (bLooted == false) gDM.LootInteractive();
        }
        bLooted = true;
        if (animation)
        {
            animation.Stop();
            renderer.material.SetColor("_MainTex", Color.white);
            renderer.material.SetColor("_Emission", new Color(((0.5f)), ((0.5f)), ((0.5f))));
        }
    }

    public virtual bool IsLooted()
    {
        // Lore objects always report false, so they never count as looted; others report bLooted.
        bool result = gObjectType != InteractiveType.Lore;
        if (result)
        {
            result = bLooted;
        }
        return result;
    }
}
