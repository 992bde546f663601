/*
 * Serializable audio-effect settings, some of which are randomized on every read;
 * CreateEffectEntry passes them, with the source, target and option, to a new AudioEffectEntry.
 */
using UnityEngine;
using System;

[Serializable]
public class AudioEffectData : EffectData
{
	[SerializeField] string
		_audioName;

	public string AudioName
	{
		get
		{
			// Each read picks a random entry, and integer Random.Range excludes its maximum, so
			// "a;b" yields "a" or "b" with equal chance.
			string[] splits = _audioName.Split(';');
			return splits[UnityEngine.Random.Range(0, splits.Length)];
		}
		set { _audioName = value; }
	}

	[SerializeField]
	bool
		_willRepeat;

	public bool WillRepeat { get { return _willRepeat; } }

	[SerializeField]
	int
		_repeatFrame;

	public int RepeatFrame
	{
		get
		{
			// The stored value is kept doubled; (x + 1) / 2 rounds up, so a stored 5 reads as 3.
			return (_repeatFrame + 1) / 2;
		}
		private set
		{
			_repeatFrame = value * 2;
		}
	}

	[SerializeField]
	bool
		_isVoice;

	public bool IsVoice { get { return _isVoice; } }

	[SerializeField]
	Vector2
		_pitch = Vector2.one;

	public float Pitch { get { return UnityEngine.Random.Range(_pitch.x, _pitch.y); } }

	[SerializeField, Range(0f, 10f)]
	float
		_volumeFactor = 1f;

	public float VolumeFactor { get { return _volumeFactor; } }

	public AudioEffectData() : base(EffectTypes.audio) { }

	public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
	{
		return new AudioEffectEntry(this, source, target, option);
	}
}
