/*
 * Camera effect that adds nothing to the base priority handling.
 */
using UnityEngine;

public class CameraFoVEffectEntry : CameraEffectEntry
{
	public CameraFoVEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
	}
}
