/*
 * Names one bone to disconnect, and CreateEffectEntry passes that data, with the source, target
 * and option, to a new BoneEffectEntry.
 */
using UnityEngine;
using System;

[Serializable]
public class BoneEffectData : EffectData
{
	[SerializeField]
	string
		_disconnectBoneName;

	public string DisconnectBoneName { get { return _disconnectBoneName; } }

	public BoneEffectData() : base(EffectTypes.bone)
	{
	}

	public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
	{
		return new BoneEffectEntry(this, source, target, option);
	}
}
