/*
 * Draws one stage button on a PvE map: visibility, lock state, stage number, clear stars, title or
 * completed marker, boss marker, remaining play count, and selection animations. SetStage sets all
 * of this from the stage table and PVEComponent. A stage id of 0, or one missing from the table,
 * hides the object. Each unit listens for StageUnitRefreshPlayCountMesssage from Awake to
 * OnDestroy, so one broadcast refreshes the remaining-count label on every live unit. Touching a
 * unit broadcasts SelectPvEStageMessage.
 */
using UnityEngine;

/// <summary>
/// Carries no data; its type alone tells every StageUnit to redraw its remaining count.
/// </summary>
public class StageUnitRefreshPlayCountMesssage : BaseMessage
{
}

public class StageUnit : MonoBehaviour
{
	[SerializeField]
	private GameObject StageTitle;
	[SerializeField]
	private GameObject StageTitle_Selected;
	[SerializeField]
	private GameObject StageCompleted;
	[SerializeField]
	private UILabel StageNumber;
	[SerializeField]
	private GameObject Disabled;
	[SerializeField]
	private GameObject[] ClearStars;
	[SerializeField]
	private Animator SelectedAnimator;
	[SerializeField]
	private GameObject SelectedEffect;
	[SerializeField]
	private GameObject BossStage;
	[SerializeField]
	private Animator BossStageAnimator;
	[SerializeField]
	private UILabel RemainStageCount;
	private int StageId;

	private void Awake()
	{
		// Listening starts in Awake and lasts until OnDestroy, including while the object is
		// inactive.
		MessagingSystem.Instance.AttachListener(typeof(StageUnitRefreshPlayCountMesssage), new MessageHandlerDelegate(this.HandleStageUnitRefreshPlayCountMessage));
	}

	private void OnDestroy()
	{
		// Skipped when the messaging singleton is no longer alive, so Instance is not accessed
		// then.
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(StageUnitRefreshPlayCountMesssage), new MessageHandlerDelegate(this.HandleStageUnitRefreshPlayCountMessage));
		}
	}

	private bool HandleStageUnitRefreshPlayCountMessage(BaseMessage msg)
	{
		this.RefreshRemainCount();
		return true;
	}

	public void SetStage(int stageId, bool IsSelected, bool isBossStage)
	{
		this.StageId = stageId;
		PVEStageTable pVEStageTable;
		if (stageId != 0 && PVEStageCSVRepository.Instance.TryGetValue(stageId, out pVEStageTable))
		{
			this.gameObject.SetActive(true);
			bool flag = GamePlayer.Instance.PVEComponent.IsStageOpened(stageId);
			// flag marks the stage as opened; flag2 marks a stage that has a play limit.
			bool flag2 = pVEStageTable.maxPlayCount > 0;
			// A locked stage has its collider off, so touches don't reach OnTouchSelf.
			base.GetComponent<Collider>().enabled = flag;
			this.Disabled.SetActive(!flag);
			this.RemainStageCount.gameObject.SetActive(flag && flag2);
			if (flag)
			{
				this.StageNumber.gameObject.SetActive(true);
				// Shows the last two digits of team_name_id; for example, 10307 gives "7".
				this.StageNumber.text = (pVEStageTable.team_name_id % 100).ToString();
				int stageClearStar = GamePlayer.Instance.PVEComponent.GetStageClearStar(stageId);
				for (int i = 0; i < this.ClearStars.Length; i++)
				{
					if (!(this.ClearStars[i] == null))
					{
						// Star i is lit when more than i stars were earned, so 2 stars light
						// indices 0 and 1.
						this.ClearStars[i].SetActive(stageClearStar > i);
					}
				}
				// Play-limited stages show none of the three markers. Otherwise, 3 stars shows the
				// completed marker, and fewer stars show whichever title matches the selection.
				this.StageCompleted.SetActive(stageClearStar == 3 && !flag2);
				this.StageTitle.SetActive(stageClearStar != 3 && !IsSelected && !flag2);
				this.StageTitle_Selected.SetActive(stageClearStar != 3 && IsSelected && !flag2);
				this.RefreshRemainCount();
			}
			else
			{
				// A locked stage hides its title, completed marker, number and all stars.
				this.StageTitle.SetActive(false);
				this.StageCompleted.SetActive(false);
				this.StageNumber.gameObject.SetActive(false);
				for (int j = 0; j < this.ClearStars.Length; j++)
				{
					if (!(this.ClearStars[j] == null))
					{
						this.ClearStars[j].SetActive(false);
					}
				}
			}
			// BossStage is set before the animation calls because they check its activeInHierarchy
			// to decide whether to drive the boss animator.
			this.BossStage.SetActive(isBossStage);
			this.SelectedEffect.SetActive(IsSelected);
			if (IsSelected)
			{
				this.PlaySelectedAnimation();
			}
			else
			{
				this.DisableSelectedAnimation();
			}
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void RefreshRemainCount()
	{
		PVEStageTable pVEStageTable;
		// Only play-limited stages update the label; other stages leave it untouched.
		if (this.StageId != 0 && PVEStageCSVRepository.Instance.TryGetValue(this.StageId, out pVEStageTable) && pVEStageTable.maxPlayCount > 0)
		{
			StageRecord stageRecord = null;
			int num = pVEStageTable.maxPlayCount;
			// With no record, the full limit is shown. For example, limit 5 with 2 plays gives
			// "[FFFFFF]3[-] / 5". At 0 or below the number turns red, and [-] ends the color.
			if (GamePlayer.Instance.PVEComponent.cStageRecords.TryGetValue(this.StageId, out stageRecord))
			{
				num -= stageRecord.PlayCount;
			}
			UILabel text = this.RemainStageCount;
			string text2 = "{0}{1}[-] / {2}";
			object[] array = new object[3];
			int num2 = 0;
			string text3;
			if (num <= 0)
			{
				text3 = "[FF0000]";
			}
			else
			{
				text3 = "[FFFFFF]";
			}
			array[num2] = text3;
			array[1] = num.ToString();
			array[2] = pVEStageTable.maxPlayCount;
			text.text = string.Format(text2, array);
		}
	}

	public void OnTouchSelf()
	{
		if (this.StageId > 0)
		{
			SoundEffectManager.Instance.PlayClip("sfx_click", true);
			MessagingSystem.Instance.TriggerMessage(new SelectPvEStageMessage(this.StageId));
		}
		else if (!TutorialManager.Instance.IsTutorialCompleted())
		{
			// With no stage id, and only before the tutorial is completed, the id is parsed from
			// the object's name after its first six characters. A shorter name, or non-digits
			// after those characters, makes this throw.
			int num = int.Parse(base.name.Substring(6));
			SoundEffectManager.Instance.PlayClip("sfx_click", true);
			MessagingSystem.Instance.TriggerMessage(new SelectPvEStageMessage(num));
		}
	}

	private void PlaySelectedAnimation()
	{
		this.ResetAndPlayAnimation(this.SelectedAnimator);
		if (this.BossStage.activeInHierarchy)
		{
			this.ResetAndPlayAnimation(this.BossStageAnimator);
		}
	}

	private void DisableSelectedAnimation()
	{
		this.DisableAnimator(this.SelectedAnimator);
		if (this.BossStage.activeInHierarchy)
		{
			this.DisableAnimator(this.BossStageAnimator);
		}
	}

	private void ResetAndPlayAnimation(Animator anim)
	{
		if (anim == null)
		{
			return;
		}
		anim.enabled = true;
		// Restarts the current state on layer 0 from normalized time 0.
		anim.Play(anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
	}

	private void DisableAnimator(Animator anim)
	{
		if (anim == null)
		{
			return;
		}
		anim.enabled = false;
		// Disabling the animator leaves its last pose, so the scale is restored to one here.
		anim.transform.localScale = Vector3.one;
	}
}
