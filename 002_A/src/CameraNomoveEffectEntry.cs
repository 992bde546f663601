/*
 * Camera effect using only the base class priority acquire and release.
 */
using UnityEngine;
using EffectSystem.CameraSystem;

public class CameraNomoveEffectEntry : CameraEffectEntry
{
	public CameraNomoveEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
	}
}
