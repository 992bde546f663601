/// <summary>
/// 합성된 이펙트의 프롭 효과.
/// </summary>
public class ActivatePropEffectEntry : EffectEntry
{
	private ActivatePropEffectData activateED;
	/// <summary>
	/// Prop visual resolved in Init by PropName; it stays null when neither the source actor's
	/// repository nor the hero common data has it.
	/// </summary>
	private PropVisualData propED;
	
	public ActivatePropEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		// Null when ed is not an ActivatePropEffectData.
		activateED = ed as ActivatePropEffectData;
	}
	
	protected override EffectData data { get { return activateED; } }
	
	public override void Init()
	{
		// Source가 먼저다.
		if (source != null && source.actor != null) {
			propED = source.actor.EffectRepository.GetProp(activateED.PropName);
		}
		
		// Source에 없으면 공용 데이터에서 찾아본다.
		if (propED == null) {
			propED = VisualDataManager.HeroCommonEffectData.GetProp(activateED.PropName);
		}
	}
	
	public override bool CanStart()
	{
		// Refuses to start when the data cast failed or Init found no prop.
		if (!base.CanStart() || activateED == null || propED == null) {
			return false;
		}
		
		return true;
	}
}
