/*
 * Saves and restores one flag that marks a pyramid as used, under a per-object tag in the same
 * file that iIndex picks for the player saver. Loading checks that the tag exists first, so a
 * pyramid that was never saved keeps its current flag.
 */
using UnityEngine;

[System.Serializable]
public class ESPyramidSaver : MonoBehaviour
{
	public string objectName;
	public PyramidInfo pyramidInfo;
	public virtual void Awake()
	{
		InitInfos();
	}

	public virtual void InitInfos()
	{
		objectName = gameObject.name;
		pyramidInfo = GetComponent(typeof(PyramidInfo)) as PyramidInfo;
	}

	public virtual void EasySave(SaveMessage saveMessage)
	{
		InitInfos();
		string fileName = null;
		if (saveMessage.iIndex == 0)
		{
			fileName = "DTSQ_" + saveMessage.iLevelNum + ".txt";
		}
		else if (saveMessage.iIndex == 1)
		{
			fileName = "AutoEasySave.txt";
		}
		else
		{
			fileName = "UserEasySave.txt";
		}
		Debug.Log("Saving PyramidInfo GO: " + objectName + ", " + pyramidInfo.bUsed);
		// The "Pyramid" prefix keeps these tags apart from the player's "Entity" tags when both
		// share one file.
		ES2.Save(pyramidInfo.bUsed, fileName + "?tag=Pyramid" + objectName + "bUsed");
	}

	public virtual bool EasyLoad(SaveMessage saveMessage)
	{
		InitInfos();
		string fileName = null;
		if (saveMessage.iIndex == 0)
		{
			fileName = "DTSQ_" + saveMessage.iLevelNum + ".txt";
		}
		else if (saveMessage.iIndex == 1)
		{
			fileName = "AutoEasySave.txt";
		}
		else
		{
			fileName = "UserEasySave.txt";
		}
		Debug.Log("Loading Pyramid: " + objectName);
		if (ES2.Exists(fileName + "?tag=Pyramid" + objectName + "bUsed"))
		{
			pyramidInfo.bUsed = ES2.Load<bool>(fileName + "?tag=Pyramid" + objectName + "bUsed");
		}
		// Returns true whether or not the tag was found.
		return true;
	}

}
