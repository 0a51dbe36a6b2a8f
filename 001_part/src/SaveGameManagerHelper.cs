/*
 * Hides this component from the Inspector as soon as it awakens.
 */
using UnityEngine;

public class SaveGameManagerHelper : MonoBehaviour
{
    void Awake()
    {
        hideFlags = HideFlags.HideInInspector;
    }
}
