using UnityEngine;

/// <summary>
/// One line of the combat log, made of coloured pieces (DungeonGUI.AddMessage).
/// </summary>
[System.Serializable]
public class Message
{
	public MessageComponent[] component;

	public Message(int numComponents)
	{
		component = new MessageComponent[numComponents];
	}
}

/// <summary>
/// A piece of a log line. The colour is kept as its text form, the colour tag that SpriteText
/// reads in front of the piece's text.
/// </summary>
[System.Serializable]
public class MessageComponent
{
	public string componentColor;
	public string componentText;

	public MessageComponent(Color color, string text)
	{
		componentColor = color.ToString();
		componentText = text;
	}
}
