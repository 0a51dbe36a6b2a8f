/*
 * Holds one public flag, lightmapOn, which starts as true.
 */
using System;
using UnityEngine;

[Serializable]
public class LightmapToggle : MonoBehaviour
{
    public bool lightmapOn;
    public LightmapToggle()
    {
        lightmapOn = true;
    }
}
