/*
 * Keeps a per-object reference count of an attribute in EffectSetting while the effect runs:
 * OnStart increments it and Finish decrements it. The entry is removed at zero, so overlapping
 * entries for the same object and attribute share one count.
 */
using UnityEngine;
using System.Collections.Generic;
using VALMEBEX.Core.Diagnostics;

public class AttributeEffectEntry : EffectEntry
{
	private AttributeEffectData attrED;
	private string attrKey = string.Empty;

	public AttributeEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		attrED = ed as AttributeEffectData;
	}

	protected override EffectData data { get { return attrED; } }

	public override bool CanStart()
	{
		if (!base.CanStart() || attrED == null || source == null || source.actor == null || source.actor.gameObject == null) {
			return false;
		}
		
		return true;
	}

	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}
		
		GameObject go = source.actor.gameObject;
		
		// The key is the game object name followed by the attribute name in brackets, e.g.
		// "Hero01" and "Stun" give "Hero01[Stun]".
		attrKey = go.name + "[" + attrED.AttributeName + "]";
		
		int value = EffectSetting.Instance.Get(attrKey, EffectSettingTypes.attirbute, 0) + 1;
		EffectSetting.Instance.Set(attrKey, EffectSettingTypes.attirbute, value);

		return true;
	}

	public override void Finish() {
        int value = EffectSetting.Instance.Get(attrKey, EffectSettingTypes.attirbute, 0) - 1;
        // Two overlapping starts leave 2; the first Finish stores 1, and the second reaches 0 and
        // removes the key.
        if (value > 0)
            EffectSetting.Instance.Set(attrKey, EffectSettingTypes.attirbute, value);
        else
            EffectSetting.Instance.Remove(attrKey, EffectSettingTypes.attirbute);

		base.Finish();
	}
}
