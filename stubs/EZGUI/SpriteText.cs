// Stand-in for EZ GUI's SpriteText: a text label. It keeps the text as set (colour tags such as "[#RRGGBB]" and
// Unity's "RGBA(r, g, b, a)" stay in it), its colour, anchor, alignment, width limit and hidden flag; nothing is
// drawn. Setting a new text reports it to the host as "[text] <object name>: <text>".
using System.Text.RegularExpressions;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos { Upper_Left, Upper_Center, Upper_Right, Middle_Left, Middle_Center, Middle_Right, Lower_Left, Lower_Center, Lower_Right }
	public enum Alignment_Type { Left, Center, Right }

	public string text = "";
	public float maxWidth;          // 0: no limit
	public Anchor_Pos anchor;
	public Alignment_Type alignment;
	public Color color = Color.white;
	private bool m_hidden;
	private Rect3D m_clippingRect;

	private static readonly Regex colourTag = new Regex(@"\[#[0-9A-Fa-f]{6,8}\]|RGBA\([^)]*\)");

	public string Text
	{
		get { return text; }
		set
		{
			if (value == text) return;
			text = value;
			Engine.Report("text", gameObject.name + ": " + value);
		}
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public Rect3D ClippingRect
	{
		get { return m_clippingRect; }
		set { m_clippingRect = value; }
	}

	// Width of the longest line without its colour tags, one unit a character, held to maxWidth when set.
	public float TotalWidth
	{
		get
		{
			float widest = 0;
			foreach (string line in colourTag.Replace(text ?? "", "").Split('\n'))
				if (line.Length > widest) widest = line.Length;
			return (maxWidth > 0 && widest > maxWidth) ? maxWidth : widest;
		}
	}

	public void Hide(bool tf) { m_hidden = tf; }

	public void SetAnchor(Anchor_Pos a) { anchor = a; }

	public void SetAlignment(Alignment_Type a) { alignment = a; }
}
