/*
 * Fades the screen with a GUITexture created at start, whose alpha follows the eased value times
 * FadeAmount. The battle HUD stays hidden until Finish shows it again and destroys the texture
 * object. CanStart refuses while the static lockCount, shared by every instance, is above zero.
 */
using System;
using UnityEngine;

public class FadeScreenEffectEntry : EffectEntry
{
	FadeScreenEffectData fadeED;
	GUITexture fadeTexture;
	static int lockCount = 0;

	public FadeScreenEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		fadeED = ed as FadeScreenEffectData;
	}

	protected override EffectData data
	{
		get
		{
			return fadeED;
		}
	}

	public override bool CanStart()
	{
		if (!base.CanStart() || fadeED == null || lockCount > 0)
		{
			return false;
		}

		return true;
	}

	public override bool OnStart()
	{
		if (!base.OnStart()) return false;

		var go                  = new GameObject("FadeObject");
		// The x and y values of 0.5 place the GUITexture at the viewport centre.
		go.transform.position   = new Vector3(0.5f, 0.5f, 99999);
		fadeTexture             = go.AddComponent<GUITexture>();
		fadeTexture.texture     = fadeED.FadeTexture;

		MessagingSystem.Instance.QueueMessage(
			new BattleSetVisibleHudMessage(false,BattleUIComponent.HudMode.Instant));

		return true;
	}

	public override void Ease(bool isEaseIn, int frames, int totalFrames, float interpolationFactor)
	{
		float easeValue = GetEaseValue(isEaseIn, frames, totalFrames, interpolationFactor);
		// For example, FadeAmount 0.8 with an eased value of 0.5 gives alpha 0.4.
		SetTextureAlpha(easeValue * fadeED.FadeAmount);
	}


	public override void Finish()
	{
		MessagingSystem.Instance.QueueMessage(
			new BattleSetVisibleHudMessage(true,BattleUIComponent.HudMode.Instant));

		if (fadeTexture != null)
		{
			UnityEngine.Object.DestroyObject(fadeTexture.gameObject);
		}

		// The count is reset to zero rather than decremented, which releases the lock for every
		// instance.
		lockCount = 0;
		base.Finish();
	}

	private void SetTextureAlpha(float t)
	{
		if (fadeTexture != null)
		{
			Color c = fadeTexture.color;
			c.a = t;
			fadeTexture.color = c;
		}
	}
}
