// Stand-in for the OUYA SDK (OuyaSDK, OuyaExampleCommon) and the OUYAChecker purchase script. No OUYA
// store is here: purchases are not available (no purchase is recorded, the "OGU" full-game flag is never
// set). The controller reads the pad that the host feeds.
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

	// Player 1's pad: the left stick is "Joy1 Axis 1" (x) and "Joy1 Axis 2" (y), the d-pad joystick 1's buttons 8-11
	// (up, down, left, right).
	public static float GetAxis(OuyaSDK.KeyEnum keyCode, OuyaSDK.OuyaPlayer player)
	{
		return Input.GetAxis(keyCode == OuyaSDK.KeyEnum.LS_X ? "Joy1 Axis 1" : "Joy1 Axis 2");
	}

	public static bool GetButtonDown(OuyaSDK.KeyEnum keyCode, OuyaSDK.OuyaPlayer player)
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button8 + (int)keyCode);
	}
}

public class OUYAChecker : MonoBehaviour
{
	public void PurchaseProduct(string productId)
	{
		Engine.Report("ouya", "purchase " + productId + ": OUYA store not available, nothing bought");
	}
}
