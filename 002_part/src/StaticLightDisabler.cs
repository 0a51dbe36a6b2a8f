/*
 * Holds only the gLightsOn flag, which starts true.
 */
using System;
using UnityEngine;

[Serializable]
public class StaticLightDisabler : MonoBehaviour
{
    public bool gLightsOn;

    public StaticLightDisabler()
    {
        gLightsOn = true;
    }
}
