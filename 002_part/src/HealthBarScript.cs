/*
 * Keeps a hidden progress bar, drawn by the HBCamera camera, positioned over its parent's
 * on-screen location. Start sets up the bar and records its starting height. DrawHealthBar then
 * projects the parent's x and z at that fixed height through the main camera.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HealthBarScript : MonoBehaviour
{
    private Vector3 orthoPos;
    private float initY;
    public virtual void Start()
    {
        UIProgressBar pBar = ((GetComponent(typeof(UIProgressBar)) as UIProgressBar));
        pBar.renderCamera = ((GameObject.Find("HBCamera").GetComponent(typeof(Camera)) as Camera));
        pBar.SetSize(102, 24);
        pBar.Hide(true);
        initY = transform.position.y;
    }

    public virtual void Update()
    {
    }

    public virtual void DrawHealthBar()
    {
        Vector3 targetPos = new Vector3();
        if (Camera.main)
        {
            ((targetPos))= new Vector3(((transform.parent.position.x)), ((initY)), ((transform.parent.position.z)));
            targetPos = Camera.main.WorldToScreenPoint(targetPos);
            UIProgressBar pBar = ((GetComponent(typeof(UIProgressBar)) as UIProgressBar));
            // The bar moves only when it is shown and the point lies in front of the main camera;
            // z = 490 places it in the HBCamera view.
            if (((pBar.renderCamera) && (!pBar.IsHidden())) && !(targetPos.z <= 0))
            {
                orthoPos = pBar.renderCamera.ScreenToWorldPoint(targetPos);
                transform.position = orthoPos;
                ((transform.position))= new Vector3(((transform.position.x)), ((transform.position.y)), ((490)));
                transform.eulerAngles = new Vector3(((0)), ((0)), ((0)));
            }
            // A point behind the camera leaves x and y as they were and sets z to 0.
            if (targetPos.z > 0) return;
            ((transform.position))= new Vector3(((transform.position.x)), ((transform.position.y)), ((0)));
        }
        return;
    }
}
