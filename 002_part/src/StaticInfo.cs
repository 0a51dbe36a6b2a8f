/*
 * Keeps a static object's renderer switched off while it blocks the camera, when bHideWhenBlocking
 * allows it. In the editor it draws a flat wire square for objects with no renderer.
 */
using UnityEngine;

[System.Serializable]
public class StaticInfo : ObjectInfo
{
    public bool bHideWhenBlocking;
    private bool gBlockingSight;
    public string objectName;
    public int	portraitIndex;

	public StaticInfo()
	{
	    bHideWhenBlocking = true;
	    objectName = "Unknown";
	}

    public virtual void OnDrawGizmos()
    {
        if (!renderer)
        {
            Color c = Color.white;
            c.a = 0.5f;
            Gizmos.color = c;
            Gizmos.DrawWireCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), 
                new Vector3(4, 0.1f, 4));   
        }
    }

    public virtual void OnUnblockingCamera()
    {
        if (gBlockingSight)
        {
            gBlockingSight = false;
            SetTransparency();
        }
    }

    /// <summary>
    /// Returns true only on the change into blocking. A repeat call, or one with hiding disabled,
    /// returns false and changes nothing.
    /// </summary>
    public virtual bool OnBlockingCamera()
    {
        if (gBlockingSight == false && bHideWhenBlocking == true)
        {
            gBlockingSight = true;
            SetTransparency();
            return true;
        }

        return false;
    }

    public virtual void SetTransparency()
    {

        // Objects that were not initially visible are never switched on or off here.
        if (renderer && gInitiallyVisible == true)
            renderer.enabled = !gBlockingSight;
    }

}
