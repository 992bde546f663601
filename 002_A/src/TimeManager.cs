/*
 * Keeps the game time scale as a 0..1 factor times a free playback speed, and broadcasts the
 * product as a TimeScaleChangedMessage when either changes. SetUltimateTimeScale drops the factor
 * to 0, and UnsetUltimateTimeScale restores it to 1.
 */
using UnityEngine;

internal class TimeScaleChangedMessage : BaseMessage
{
    public float TimeScale { get; private set; }

    public TimeScaleChangedMessage(float timeScale)
    {
        this.TimeScale = timeScale;
    }
}

public class TimeManager : SingletonAsComponent<TimeManager>
{
    [SerializeField]
    private float _playbackSpeed = 1.0f;

    [Range(0.0f, 1.0f)]
    private float _timeScale = 1.0f;

    public static TimeManager Instance
    {
        get
        {
            return (TimeManager)_Instance;
        }
    }

    public float PlaybackSpeed
    {
        get{ return _playbackSpeed; }
        // Broadcasts on every assignment, even an unchanged value, and has no range check.
        set
        {
            _playbackSpeed = value;
            MessagingSystem.Instance.TriggerMessage(new TimeScaleChangedMessage(value * _timeScale));
        }
    }

    public bool IsUltimateMode
    {
        get;
        private set;
    }

    /// <summary>
    /// The getter returns the product while the setter stores the raw factor: with playback 2,
    /// setting 0.5 reads back 1. Values outside 0..1 are ignored, and setting the current value
    /// sends no message.
    /// </summary>
    public float TimeScale
    {
        get { return _timeScale * _playbackSpeed; }

        set
        {
            if(value < 0 || value > 1) 
                return;

            if (_timeScale != value)
            {
                _timeScale = value;
                MessagingSystem.Instance.TriggerMessage(new TimeScaleChangedMessage(value * _playbackSpeed));
            }
        }
    }

	// Use this for initialization
	void Awake()
    {
        SetDefault();
	}

    public void SetDefault()
    {
        IsUltimateMode = false;
        PlaybackSpeed = 1.0f;
        TimeScale = 1;
    }

    public void SetUltimateTimeScale()
    {
        IsUltimateMode = true;
        TimeScale = 0;
    }

    public void UnsetUltimateTimeScale()
    {
        IsUltimateMode = false;
        TimeScale = 1;
    }
}
