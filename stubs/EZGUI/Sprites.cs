// Stand-in for EZ GUI's sprite classes: SpriteRoot (size, colour, hidden flag, clipping, render camera), SpriteBase,
// AutoSpriteBase (plays a frame animation by index) and PackedSprite; plus Rect3D and EZAnimation's easing names.
// Plain data holders: nothing is drawn.
using UnityEngine;

public abstract class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = Color.white;
	protected bool m_hidden;
	private Rect3D m_clippingRect;
	private Camera m_renderCamera;

	// a hidden sprite's mesh renderer is switched off
	public virtual void Hide(bool tf)
	{
		m_hidden = tf;
		if (renderer)
			renderer.enabled = !tf;
	}

	public bool IsHidden() { return m_hidden; }

	public virtual void SetColor(Color c) { color = c; }

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public Rect3D ClippingRect
	{
		get { return m_clippingRect; }
		set { m_clippingRect = value; }
	}

	public Camera renderCamera
	{
		get { return m_renderCamera; }
		set { m_renderCamera = value; }
	}
}

public abstract class SpriteBase : SpriteRoot
{
}

public abstract class AutoSpriteBase : SpriteBase
{
	private int m_curAnim = -1;     // index of the animation last played

	public void PlayAnim(int index) { m_curAnim = index; }
}

public class PackedSprite : AutoSpriteBase
{
}

public struct Rect3D
{
	private Rect m_rect;

	public Rect3D(Rect rect) { m_rect = rect; }
}

public class EZAnimation
{
	public enum EASING_TYPE { Linear, QuadraticIn, QuadraticOut, QuadraticInOut }
}
