// Part of the Unity engine stand-in: AudioSource, AudioClip, AudioMixer (state only: nothing is played).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int frequency { get; set; } = 44100;
	}

	// Plays for its clip's length of game time (a clip without a length stops at once), or on while looping.
	public class AudioSource : Behaviour
	{
		private double startedAt = double.NegativeInfinity;
		private bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float time { get { return playing ? (float)(EngineLoop.time - startedAt) : 0f; } }
		public bool isPlaying { get { return playing && (loop || (clip != null && time < clip.length)); } }

		public void Play() { playing = true; startedAt = EngineLoop.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; internal set; }
	}

	// The mixer asset's groups are not written: a group asked for by its path exists.
	public class AudioMixer : Object
	{
		private readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			AudioMixerGroup g = groups.FirstOrDefault(x => x.name == subPath);
			if (g == null) groups.Add(g = new AudioMixerGroup { name = subPath, audioMixer = this });
			return new[] { g };
		}
		public bool SetFloat(string name, float value) { floats[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return floats.TryGetValue(name, out value); }
	}
}
