/// <summary>
/// How far effects are closed: the default, or all at the end of a scene.
/// </summary>
public enum EffectClosingLevel
{
	Default,
	EndingScene,
}
