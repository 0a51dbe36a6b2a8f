// Stand-in for the OUYA SDK (OuyaSDK, OuyaExampleCommon) and the OUYAChecker purchase script. No OUYA
// console or store is here: the OUYA controller reads as idle and purchases are not available (no
// purchase is recorded, the "OGU" full-game flag is never set).
using UnityEngine;

public class OuyaSDK
{
	public enum KeyEnum
	{
		DPAD_UP,
		DPAD_DOWN,
		DPAD_LEFT,
		DPAD_RIGHT,
		LS_X,
		LS_Y
	}

	public enum OuyaPlayer
	{
		player1
	}
}

public class OuyaExampleCommon
{
	public static OuyaSDK.OuyaPlayer Player = OuyaSDK.OuyaPlayer.player1;

	// No OUYA controller is connected: axes rest at 0 and no button goes down.
	public static float GetAxis(OuyaSDK.KeyEnum keyCode, OuyaSDK.OuyaPlayer player)
	{
		return 0f;
	}

	public static bool GetButtonDown(OuyaSDK.KeyEnum keyCode, OuyaSDK.OuyaPlayer player)
	{
		return false;
	}
}

public class OUYAChecker : MonoBehaviour
{
	public void PurchaseProduct(string productId)
	{
		Engine.Report("ouya", "purchase " + productId + ": OUYA store not available, nothing bought");
	}
}
