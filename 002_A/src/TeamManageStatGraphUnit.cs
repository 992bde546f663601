/*
 * Sets one hero's four stat bars, for HP, attack, defense and skill, to the ratios passed in by
 * TeamManageStatGraph, activating each bar first. The same steps repeat for every bar.
 */
using UnityEngine;

public class TeamManageStatGraphUnit : MonoBehaviour
{
	[SerializeField]
	private UIProgressBar	GaugesHP;
	[SerializeField]
	private UIProgressBar	GaugesAttack;
	[SerializeField]
	private UIProgressBar	GaugesDefense;
	[SerializeField]
	private UIProgressBar	GaugesSkill;
	

	
	public void InitGraph(bool bInit, bool bAnimation, float hpValue, float atkValue, float defValue, float skillValue)
	{
		GaugesHP.transform.gameObject.SetActive(true);
		// With bInit, the bar is set to 0 with animation off, and ForceUpdate applies that at
		// once. When bAnimation is on, the bar then animates up from empty instead of from its
		// previous value.
		if(bInit)
		{
			GaugesHP.barAnimation = false;
			GaugesHP.value = 0f;
			GaugesHP.ForceUpdate();
		}
		GaugesHP.barAnimation = bAnimation;
		GaugesHP.value = hpValue;

		GaugesAttack.transform.gameObject.SetActive(true);
		if(bInit)
		{
			GaugesAttack.barAnimation = false;
			GaugesAttack.value = 0f;
			GaugesAttack.ForceUpdate();
		}
		GaugesAttack.barAnimation = bAnimation;
		GaugesAttack.value = atkValue;

		GaugesDefense.transform.gameObject.SetActive(true);
		if(bInit)
		{
			GaugesDefense.barAnimation = false;
			GaugesDefense.value = 0f;
			GaugesDefense.ForceUpdate();
		}
		GaugesDefense.barAnimation = bAnimation;
		GaugesDefense.value = defValue;

		GaugesSkill.transform.gameObject.SetActive(true);
		if(bInit)
		{
			GaugesSkill.barAnimation = false;
			GaugesSkill.value = 0f;
			GaugesSkill.ForceUpdate();
		}
		GaugesSkill.barAnimation = bAnimation;
		GaugesSkill.value = skillValue;
	}
}
