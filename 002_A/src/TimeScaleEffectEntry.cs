/// <summary>
/// Sets the global TimeManager time scale to the configured value when the effect starts, and sets
/// it to 1 on Finish rather than back to its earlier value. With overlapping time-scale effects,
/// normal speed returns as soon as any one of them finishes.
/// </summary>
public class TimeScaleEffectEntry : EffectEntry
{
    private TimeScaleEffectData timeED;

    public TimeScaleEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
        : base(ed, src, tar, opt)
    {
        timeED = ed as TimeScaleEffectData;
    }

    protected override EffectData data
    {
        get { return timeED; }
    }

    public override bool CanStart()
    {
        if (base.CanStart() == false)
            return false;

        if (timeED == null)
            return false;

        return true;
    }

    public override bool OnStart()
    {
        if (base.OnStart() == false)
            return false;

        TimeManager.Instance.TimeScale = timeED.TimeScale;

        return true;
    }

    public override void Finish()
    {
        TimeManager.Instance.TimeScale = 1.0f;
        base.Finish();
    }
}
