// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenAlpha, TweenColor) and TypewriterEffect: they advance with Time in Update and run onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Moves a value from `from` to `to` over duration seconds after delay; an enabled tweener plays.</summary>
public class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tweener whose onFinished is running.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mDirection = 1f;
	float mDelayLeft = -1f;

	void OnEnable()
	{
		if (mDelayLeft < 0f) mDelayLeft = delay;
	}

	void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (mDelayLeft < 0f) mDelayLeft = delay;
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = prev; }
		}
		else Sample(mFactor, false);
	}

	/// <summary>Applies the tween at the factor (0 = from, 1 = to).</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = val * val;
		else if (method == Method.EaseOut) val = 1f - (1f - val) * (1f - val);
		else if (method == Method.EaseInOut) val = val < 0.5f ? 2f * val * val : 1f - 2f * (1f - val) * (1f - val);
		OnUpdate(val, isFinished);
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		if (!enabled) mDelayLeft = delay;
		enabled = true;
	}

	/// <summary>Goes back to the start of the current direction, waiting for delay again.</summary>
	public void ResetToBeginning()
	{
		mDelayLeft = delay;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected virtual void OnUpdate(float factor, bool isFinished) { }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

/// <summary>Fades the widget or panel on the same object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			UIRect rect = GetComponent<UIRect>();
			if (rect != null) rect.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

/// <summary>Colours the widget on the same object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color mValue = Color.white;

	public Color value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
}

/// <summary>Shows the text of the label on the same object a few characters at a time, then runs onFinished.</summary>
public class TypewriterEffect : MonoBehaviour
{
	/// <summary>The effect whose onFinished is running.</summary>
	public static TypewriterEffect current;

	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	string mShown;
	float mCount;
	bool mReset = true;
	bool mActive;

	/// <summary>True while the text is still being typed.</summary>
	public bool isActive { get { return mActive; } }

	void OnEnable() { mReset = true; }

	/// <summary>Types the label's text again from its first character.</summary>
	public void ResetToBeginning()
	{
		mReset = true;
		mActive = true;
	}

	void Update()
	{
		if (mLabel == null) mLabel = GetComponent<UILabel>();
		if (mLabel == null) return;
		if (mReset)
		{
			// A text the game set since the last frame replaces the one being typed.
			if (mLabel.text != mShown) mFullText = mLabel.text;
			mReset = false;
			mActive = true;
			mCount = 0f;
		}
		if (!mActive) return;
		mCount += Mathf.Max(charsPerSecond, 1) * Time.deltaTime;
		int n = Mathf.Min(Mathf.FloorToInt(mCount), mFullText.Length);
		mShown = mLabel.text = mFullText.Substring(0, n);
		if (n >= mFullText.Length) Finish();
	}

	/// <summary>Shows the whole text at once and runs onFinished.</summary>
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (mLabel == null) mLabel = GetComponent<UILabel>();
		if (mReset && mLabel != null && mLabel.text != mShown) mFullText = mLabel.text;
		mReset = false;
		if (mLabel != null) mShown = mLabel.text = mFullText;
		TypewriterEffect prev = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = prev; }
	}
}
