/*
 * Counts frames and, every updateInterval seconds of real time, divides them by the elapsed time
 * to show frames per second on screen.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class FPSCounter : MonoBehaviour
{
    public float updateInterval;
    private double lastInterval;
    private int frames;
    private float fps;
    public FPSCounter()
    {
        updateInterval = 0.5f;
    }

    public virtual void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    public virtual void OnGUI()
    {
        GUI.Label(new Rect(10, 100, 50, 30), RuntimeServices.op_Addition(string.Empty, fps.ToString("f2")));
    }

    public virtual void Update()
    {
        frames++;
        float now = Time.realtimeSinceStartup;
        // E.g. 30 frames over 0.5 seconds gives 60; using real time keeps the figure independent
        // of Time.timeScale.
        if (now <= lastInterval + updateInterval) return;
        fps = ((float)(frames / (now - lastInterval)));
        frames = 0;
        lastInterval = now;
    }

    public virtual void Main()
    {
    }
}
