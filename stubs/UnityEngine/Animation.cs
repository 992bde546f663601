// Part of the Unity engine stand-in: Animator, Animation, AnimationClip and ParticleSystem (state only: values are kept and read back, time runs, nothing moves;
// a legacy Animation's clip, and the clip of an Animator's state, fire their events, by name as SendMessage does, when the play passes their time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	// An event of a clip: the method named (on the MonoBehaviours of the animation's object) is called when a play of the clip passes its time.
	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public class AnimationClip : Object
	{
		private List<AnimationEvent> mEvents = new List<AnimationEvent>();

		public AnimationEvent[] events { get { return mEvents.ToArray(); } set { mEvents = new List<AnimationEvent>(value ?? new AnimationEvent[0]); } }
		public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }

		// a play that has reached now (clip time) from fired: the events between fire on the object; gives the new fired
		internal float Fire(GameObject go, float fired, float now)
		{
			foreach (AnimationEvent e in mEvents.Where(e => e.time > fired && e.time <= now).ToList())
				if (!EngineLoop.Send(go, e.functionName, null)) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + name + "' has no receiver.");
			return Math.Max(fired, now);
		}
		public float length { get; set; }
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal int hash;
		internal float normalized;
		internal float stateLength;

		public bool IsName(string name) { return name == stateName || (stateName != null && stateName.EndsWith("." + name)) || Animator.StringToHash(name) == hash; }
		public bool IsTag(string tag) { return false; }
		public float normalizedTime { get { return normalized; } }
		public float length { get { return stateLength; } }
		public int fullPathHash { get { return hash; } }
		public int shortNameHash { get { return hash; } }
		public int nameHash { get { return hash; } }
		public bool loop { get { return false; } }
	}

	// A state plays for one second of game time (times speed), or for the length of its clip (the controller's clip of the
	// state's name): normalizedTime goes from 0 to 1 and on; each frame, after Update, the clip's events that the play passed fire.
	public class Animator : Behaviour
	{
		private float fired = -1f;
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		private string state = string.Empty;
		private int stateHash;
		private double playedAt;
		private float startNormalized;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool isInitialized { get { return true; } }

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name ?? string.Empty) h = h * 31 + c; return h; } }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); state = stateName; }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (stateNameHash != stateHash) state = null;
			stateHash = stateNameHash;
			playedAt = EngineLoop.time;
			startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			fired = -1f;
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float length = Clip() != null ? Clip().length : 1f;
			return new AnimatorStateInfo { stateName = state, hash = stateHash, normalized = startNormalized + (float)(EngineLoop.time - playedAt) * speed / length, stateLength = length };
		}

		private AnimationClip Clip()
		{
			return runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == state || StringToHash(c.name) == stateHash);
		}

		internal void FireEvents()
		{
			AnimationClip clip = Clip();
			if (clip != null) fired = clip.Fire(gameObject, fired, Math.Min(startNormalized * clip.length + (float)(EngineLoop.time - playedAt) * speed, clip.length));
		}

		private T Get<T>(string name) { object v; return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void Rebind() { }
		public void Update(float deltaTime) { playedAt -= deltaTime; }
	}

	[Serializable]
	public sealed class AnimationState
	{
		internal double playedAt = double.NegativeInfinity;
		internal bool playing;
		// the clip time up to which this play's events have fired
		internal float fired = -1f;

		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time
		{
			get { return playing ? (float)(EngineLoop.time - playedAt) * speed : 0f; }
			set { playedAt = EngineLoop.time - (speed != 0f ? value / speed : 0f); fired = value; }
		}
		public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
		internal bool IsRunning { get { return playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); } }
	}

	// Legacy animation: a clip plays for its length of game time (times speed); playAutomatically plays the clip (the default one)
	// each time the animation's object becomes active; each frame, after Update, the clip's events that the play passed fire.
	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> states = new List<AnimationState>();

		private AnimationClip mClip;
		// on a placeholder (its prefab is not written) the animation has a blank clip of the object's name
		public AnimationClip clip
		{
			get { if (mClip == null && EngineLoop.IsPlaceholder(gameObject)) mClip = new AnimationClip { name = gameObject.name }; return mClip; }
			set { mClip = value; }
		}
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		// a state asked for by name exists (the animation's clips come from files that are not written)
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.FirstOrDefault(x => x.name == name);
				if (s == null) states.Add(s = new AnimationState { name = name, clip = new AnimationClip { name = name } });
				return s;
			}
		}

		public bool isPlaying { get { return states.Any(s => s.IsRunning); } }
		public bool IsPlaying(string name) { AnimationState s = states.FirstOrDefault(x => x.name == name); return s != null && s.IsRunning; }
		public bool Play() { return clip != null ? Play(clip.name) : (states.Count > 0 && Play(states[0].name)); }
		public bool Play(string animation)
		{
			foreach (AnimationState other in states) other.playing = false;
			AnimationState s = this[animation];
			s.playing = true;
			s.enabled = true;
			s.playedAt = EngineLoop.time;
			s.fired = -1f;
			return true;
		}
		public bool Play(PlayMode mode) { return Play(); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public AnimationState PlayQueued(string animation) { AnimationState s = this[animation]; if (!isPlaying) Play(animation); return s; }
		public void Stop() { foreach (AnimationState s in states) s.playing = false; }
		public void Stop(string name) { AnimationState s = states.FirstOrDefault(x => x.name == name); if (s != null) s.playing = false; }
		public void Rewind(string name) { AnimationState s = states.FirstOrDefault(x => x.name == name); if (s != null) s.time = 0f; }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Sample() { }
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
			if (this.clip == null) this.clip = clip;
		}
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { AnimationState s = states.FirstOrDefault(x => x.name == name); return s != null ? s.clip : null; }
		public int GetClipCount() { return states.Count; }
		// the default clip is one of the states (a placeholder's blank clip too, as a prefab's clip is)
		public IEnumerator GetEnumerator()
		{
			if (clip != null && !states.Any(s => s.clip == clip)) states.Add(new AnimationState { name = clip.name, clip = clip });
			return states.ToList().GetEnumerator();
		}

		internal void Enabled() { if (playAutomatically && mClip != null) Play(mClip.name); }

		// the events of each playing clip that its play passed (once a play: up to the clip's end)
		internal void FireEvents()
		{
			foreach (AnimationState s in states.Where(s => s.playing && s.clip != null).ToList()) s.fired = s.clip.Fire(gameObject, s.fired, Math.Min(s.time, s.length));
		}
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class ParticleSystem : Component
	{
		private bool playing;

		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float time { get; set; }
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
		public void Simulate(float t) { Simulate(t, true, true); }
	}
}
