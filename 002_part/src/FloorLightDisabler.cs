/*
 * Holds one public flag, gLightsOn, which starts as true.
 */
using System;
using UnityEngine;

[Serializable]
public class FloorLightDisabler : MonoBehaviour
{
    public bool gLightsOn;
    public FloorLightDisabler()
    {
        gLightsOn = true;
    }
}
