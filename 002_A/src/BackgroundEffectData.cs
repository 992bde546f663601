/*
 * Holds the fade colour, base colour and material attribute name for a background effect;
 * CreateEffectEntry wraps this data, with the source, target and option, in a new
 * BackgroundEffectEntry.
 */
using UnityEngine;
using System;

[Serializable]
public class BackgroundEffectData : EffectData
{
	[SerializeField]
	Color
		_fadeColor;

	public Color FadeColor
	{
		get { return _fadeColor; }
		set { _fadeColor = value; }
	}

	[SerializeField]
	string
		_attributeName = "_Diffuse_Color";

	public string AttributeName { get { return _attributeName; } set { _attributeName = value; } }

	[SerializeField]
	Color
		_baseColor = Color.gray;

	public Color BaseColor { get { return _baseColor; } set { _baseColor = value; } }

	public BackgroundEffectData() : base(EffectTypes.background) { }

	public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
	{
		return new BackgroundEffectEntry(this, source, target, option);
	}
}
