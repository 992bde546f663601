using UnityEngine;

/// <summary>
/// HUD text whose entries are drawn at the depth the caller gives (above or below the hero's
/// other HUD parts).
/// </summary>
public class HUDTextOverride : HUDText
{
	[SerializeField]
	private Color DefaultColor = Color.white;

	public void Add(string text, Color color, int depth)
	{
		AddString(text, color, 0f, fontSize, depth);
	}

	public void Add(string text, int depth)
	{
		Add(text, DefaultColor, depth);
	}

	public void AddString(string text, Color color, float stayDuration, int size, int depth)
	{
		int count = transform.childCount;
		int previousSize = fontSize;
		fontSize = size;
		Add(text, color, stayDuration);
		fontSize = previousSize;
		if (transform.childCount > count)
		{
			UILabel label = transform.GetChild(transform.childCount - 1).GetComponent<UILabel>();
			if (label != null)
				label.depth = depth;
		}
	}
}
