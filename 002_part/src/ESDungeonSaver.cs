/*
 * Writes and reads dungeon-wide state through ES2: fog, water and reward arrays, damage, XP,
 * secret and gold statistics and the group-move flag held by the DungeonMaster on the same object,
 * plus ghost data when an ACDungeon is also attached. InitInfos caches the object name and both
 * components, and each save and load calls it before touching them. Every tag is the file name, a
 * "Dungeon" or "ACDungeon" prefix, the object name and the field name, so save and load must build
 * matching strings.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class ESDungeonSaver : MonoBehaviour
{
    
    /*
    ESDungeonSaver()
    Constructor for the Dungeon Stuff saver.
    */
    public ESDungeonSaver()
    {
    }

    
    /*
    Awake()
    Sets additional variables at first awake.
    */
    public virtual void Awake()
    {
        InitInfos();
    }

    
    /*
    InitInfos()
    Initializes additional variables at first awake.
    */
    public virtual void InitInfos()
    {
        objectName = this.gameObject.name;
        gDM = GetComponent(typeof(DungeonMaster)) as DungeonMaster;
        // This is null when the object has no ACDungeon; both methods test it before touching any
        // ghost data.
        gACD = GetComponent(typeof(ACDungeon)) as ACDungeon;
    }

    public string objectName = null;

    public DungeonMaster gDM = null;

    public ACDungeon gACD = null;

    
    /*
    EasySave(SaveMessage saveMessage)
    Saves all Dungeon Stuff variables to the save file.
    */
    public virtual void EasySave(SaveMessage saveMessage)
    {
        string baseTag = null;
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        InitInfos();
        // The fog and water arrays are written only when present; EasyLoad checks for their tags
        // and otherwise keeps the arrays already in memory.
        if (gDM.gFogVisibilitySave != null) { ES2.Save(gDM.gFogVisibilitySave, baseTag + "?tag=Dungeon" + objectName + "gFogVisibilitySave"); }
        if (gDM.gWaterLevelSave != null) { ES2.Save(gDM.gWaterLevelSave, baseTag + "?tag=Dungeon" + objectName + "gWaterLevelSave"); }
        // The reward array and statistics are written every time, and EasyLoad reads them without
        // an existence check.
        ES2.Save(gDM.gRewardSave, baseTag + "?tag=Dungeon" + objectName + "gRewardSave");
        ES2.Save(gDM.statDamageDealt, baseTag + "?tag=Dungeon" + objectName + "statDamageDealt");
        ES2.Save(gDM.statDamageTaken, baseTag + "?tag=Dungeon" + objectName + "statDamageTaken");
        ES2.Save(gDM.statDamageHealed, baseTag + "?tag=Dungeon" + objectName + "statDamageHealed");
        ES2.Save(gDM.statXPEarned, baseTag + "?tag=Dungeon" + objectName + "statXPEarned");
        ES2.Save(gDM.statSecretsFound, baseTag + "?tag=Dungeon" + objectName + "statSecretsFound");
        ES2.Save(gDM.statGoldAccrued, baseTag + "?tag=Dungeon" + objectName + "statGoldAccrued");
        ES2.Save(gDM.allowGroupMove, baseTag + "?tag=Dungeon" + objectName + "allowGroupMove");
        if (gACD) {
            // The ghost's GhostInfo supplies the transform of whatever the ghost currently
            // possesses.
            GhostInfo ghostInfo = this.gACD.gAegonGhost.GetComponent(typeof(GhostInfo)) as GhostInfo;
            Debug.Log("Saving AC Dungeon Stuff..." + gACD.gAegonGhost + ", " + ghostInfo.gPossessTransform);
            ES2.Save(gACD.gGhostHealth, baseTag + "?tag=ACDungeon" + objectName + "gGhostHealth");
            // Stores the possessed object as a tile coordinate rather than a position: the first
            // value is round(-z / 10), the second round(x / 10). For x = 30, z = -52 the tile is
            // (5, 3). With nothing possessed no tag is written, and EasyLoad then leaves the
            // possessed tile unchanged.
            if (ghostInfo.gPossessTransform != null) { ES2.Save(new Vector2(UnityBuiltins.parseInt(Mathf.Round(((-ghostInfo.gPossessTransform.position.z) / 10))), UnityBuiltins.parseInt(Mathf.Round((ghostInfo.gPossessTransform.position.x / 10)))), baseTag + "?tag=ACDungeon" + objectName + "gGhostPossessedTile"); }
        }
    }

    
    /*
    EasyLoad(SaveMessage saveMessage)
    Loads all Dungeon Stuff variables from the save file.
    */
    public virtual void EasyLoad(SaveMessage saveMessage)
    {
        InitInfos();
        string baseTag = null;
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        Debug.Log("Loading Dungeon Stuff...");
        if (ES2.Exists(baseTag + "?tag=Dungeon" + objectName + "gFogVisibilitySave")) { gDM.gFogVisibilitySave = ES2.LoadArray<bool>(baseTag + "?tag=Dungeon" + objectName + "gFogVisibilitySave"); }
        if (ES2.Exists(baseTag + "?tag=Dungeon" + objectName + "gWaterLevelSave")) { gDM.gWaterLevelSave = ES2.LoadArray<bool>(baseTag + "?tag=Dungeon" + objectName + "gWaterLevelSave"); }
        gDM.gRewardSave = ES2.LoadArray<int>(baseTag + "?tag=Dungeon" + objectName + "gRewardSave");
        gDM.statDamageDealt = ES2.Load<int>(baseTag + "?tag=Dungeon" + objectName + "statDamageDealt");
        gDM.statDamageTaken = ES2.Load<int>(baseTag + "?tag=Dungeon" + objectName + "statDamageTaken");
        gDM.statDamageHealed = ES2.Load<int>(baseTag + "?tag=Dungeon" + objectName + "statDamageHealed");
        gDM.statXPEarned = ES2.Load<int>(baseTag + "?tag=Dungeon" + objectName + "statXPEarned");
        gDM.statSecretsFound = ES2.Load<int>(baseTag + "?tag=Dungeon" + objectName + "statSecretsFound");
        gDM.statGoldAccrued = ES2.Load<int>(baseTag + "?tag=Dungeon" + objectName + "statGoldAccrued");
        gDM.allowGroupMove = ES2.Load<bool>(baseTag + "?tag=Dungeon" + objectName + "allowGroupMove");
        if (gACD) {
            Debug.Log("Loading AC Dungeon Stuff...");
            if (ES2.Exists(baseTag + "?tag=ACDungeon" + objectName + "gGhostHealth")) { gACD.gGhostHealth = ES2.Load<int>(baseTag + "?tag=ACDungeon" + objectName + "gGhostHealth"); }
            if (ES2.Exists(baseTag + "?tag=ACDungeon" + objectName + "gGhostPossessedTile")) {
                // The stored Vector2 is the tile coordinate written above, turned back into a
                // TileInfo through the DungeonMaster lookup.
                Vector2 tileNum = ES2.Load<Vector2>(baseTag + "?tag=ACDungeon" + objectName + "gGhostPossessedTile");
                TileInfo tInfo = gDM.GetTileInfoAtPosition(tileNum);
                // The entity on that tile is fetched only for the log line; the ghost keeps the
                // TileInfo itself.
                Transform possessed = tInfo.getEntity();
                Debug.Log("Loading possessed stuff: " + tInfo + ", " + possessed);
                gACD.gGhostPossessedTile = tInfo;
            }
        }
    }

    public virtual void Main()
    {
    }

}
