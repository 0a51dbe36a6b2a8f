/*
 * Serializable pair holding an index and a level number.
 */
using UnityEngine;

[System.Serializable]
public class SaveMessage
{
	public SaveMessage(int index, int levelNum)
	{
		iIndex 		= index;
		iLevelNum 	= levelNum;
	}
	
	public int	iIndex;
	public int	iLevelNum;
}
