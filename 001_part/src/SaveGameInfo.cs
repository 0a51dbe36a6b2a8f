/*
 * Plain record of one save slot's metadata, filled by GetSaveGames.
 */
using UnityEngine;

public class SaveGameInfo
{
    public string name;
    public string timeStamp;
    public int saveNum;
    public string sceneName;
    public int sceneNum;
}
