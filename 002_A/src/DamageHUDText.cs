using UnityEngine;

/// <summary>
/// HUD text for hit point changes: gains and damage each in their own colour.
/// </summary>
public class DamageHUDText : HUDTextOverride
{
	[SerializeField]
	private Color GainColor = Color.green;
	[SerializeField]
	private Color DamageColor = Color.red;

	public void AddGain(string text, int depth)
	{
		Add(text, GainColor, depth);
	}

	public void AddDamage(string text, int depth)
	{
		Add(text, DamageColor, depth);
	}
}
