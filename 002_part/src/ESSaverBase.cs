using UnityEngine;
using System;

/// <summary>
/// Base of the Easy Save savers. The dungeon broadcasts EasySave and EasyLoad with a SaveMessage
/// whose iIndex picks the file: 0 the level's "DTSQ_" + iLevelNum + ".txt", 1 "AutoEasySave.txt",
/// any other "UserEasySave.txt". A saver refreshes its references in InitInfos, and EasyLoad
/// returns false when the file holds nothing for it; the base saves nothing.
/// </summary>
[Serializable]
public class ESSaverBase : MonoBehaviour
{
	public virtual void Awake()
	{
		InitInfos();
	}

	public virtual void InitInfos()
	{
	}

	public virtual void EasySave(SaveMessage saveMessage)
	{
	}

	public virtual bool EasyLoad(SaveMessage saveMessage)
	{
		return false;
	}
}
