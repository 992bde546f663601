/*
 * Shows a hero's experience as a percent label and a progress bar. It remembers the last level so
 * a later update can loop the bar once for each level gained. Call SetInitialLevelAndExp first to
 * set the bar without animation and store the level. Then call UpdateLevelAndExp to animate.
 */
using UnityEngine;

public class HeroThumbExpController : MonoBehaviour {
	[SerializeField]
	private UILabel Exp;
	[SerializeField]
	private UIProgressBar ExpGauge;

	[SerializeField]
	private LevelUpEffectPositionUpdater EffectPositionUpdater;

	private int PrevLevel;


	void Start () {
	}
	
	void Update () {
	}


	public void SetInitialLevelAndExp(int level, float expRatio)
	{
		this.InitExpGauge(expRatio);
		this.SetExpRatio(expRatio);
		this.PrevLevel = level;
	}


	private void InitExpGauge(float expRatio)
	{
		if(this.ExpGauge == null)
			return;

		this.ExpGauge.barAnimation = false;
		this.ExpGauge.value = expRatio;
	}

	public void UpdateExpRatio()
	{
		if(this.ExpGauge)
		{
			this.SetExpRatio(this.ExpGauge.value);
		}
	}

	private void SetExpRatio(float ratio)
	{
		if(this.Exp == null)
			return;

		// "P0" gives a whole percent, so 0.456 shows as 46 with a culture-dependent percent sign.
		this.Exp.text = ratio.ToString("P0");
	}


	public void UpdateLevelAndExp(int level, float expRatio)
	{
		// PrevLevel is updated here, so each call counts levels gained since
		// the previous call.
		this.UpdateExpGauge(level - this.PrevLevel, expRatio);
		this.PrevLevel = level;
	}
	
	private void UpdateExpGauge(int levelDiff, float expRatio)
	{
		if(this.ExpGauge == null)
			return;

		if(this.EffectPositionUpdater != null) {
			// The level-up effect is shown only if a level was gained or the bar's target value
			// changes.
			if(levelDiff > 0 || this.ExpGauge.value != expRatio) {
				this.EffectPositionUpdater.UpdateLevelUpEffectPosition();
				this.EffectPositionUpdater.gameObject.SetActive(true);
			}
		}

		this.ExpGauge.barAnimation = true;
		this.ExpGauge.loopAnimation = true;
		// The loop count is the number of levels gained; going from level 3 to 5 loops the bar
		// twice before settling on expRatio.
		this.ExpGauge.loopCount = levelDiff;
		this.ExpGauge.value = expRatio;
	}
}
