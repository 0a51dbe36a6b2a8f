using UnityEngine;


[System.Serializable]
public class WallLightDisabler : MonoBehaviour 
{
	// fancy walls disables lights and first person view (mouse pad) on those walls.	
   	public bool gLightsOn = true;
   	public bool gEmittersOn = true;
}
