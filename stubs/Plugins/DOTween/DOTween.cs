// Stand-in for DOTween (DG.Tweening): the shortcut the game calls (Transform.DOMoveY with SetEase), moving the value over time.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

	public abstract class Tween
	{
		internal Ease ease = Ease.OutQuad;
		internal float duration;
		internal float elapsed;

		/// <summary>Moves the value to where it is after `elapsed` seconds; false once the target is gone.</summary>
		internal abstract bool Apply(float t);

		internal float Eased(float t)
		{
			switch (ease)
			{
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return t * (2f - t);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				default: return t;
			}
		}
	}

	public abstract class Tweener : Tween
	{
	}

	/// <summary>Moves one float (read and written through the delegates) from its value at the start to the end value.</summary>
	sealed class FloatTweener : Tweener
	{
		internal Object target;
		internal System.Func<float> getter;
		internal System.Action<float> setter;
		internal float endValue;
		bool mStarted;
		float mStart;

		internal override bool Apply(float t)
		{
			if (target == null) return false;
			if (!mStarted) { mStart = getter(); mStarted = true; }
			setter(mStart + (endValue - mStart) * Eased(t));
			return true;
		}
	}

	/// <summary>Runs the tweens each frame, on an object that outlives scene loads.</summary>
	sealed class DOTweenComponent : MonoBehaviour
	{
		static DOTweenComponent mInstance;
		readonly List<Tween> mTweens = new List<Tween>();

		internal static void Add(Tween t)
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				mInstance = go.AddComponent<DOTweenComponent>();
			}
			mInstance.mTweens.Add(t);
		}

		void Update()
		{
			foreach (Tween t in mTweens.ToArray())
			{
				t.elapsed += Time.deltaTime;
				float f = t.duration > 0f ? Mathf.Clamp01(t.elapsed / t.duration) : 1f;
				if (!t.Apply(f) || f >= 1f) mTweens.Remove(t);
			}
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>Moves the transform's world y to endValue in duration seconds.</summary>
		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			FloatTweener t = new FloatTweener
			{
				target = target,
				getter = () => target.position.y,
				setter = y =>
				{
					Vector3 p = target.position;
					p.y = snapping ? Mathf.Round(y) : y;
					target.position = p;
				},
				endValue = endValue,
				duration = duration
			};
			DOTweenComponent.Add(t);
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}
	}
}
