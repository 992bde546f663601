/*
 * Draws one stage row in a PvE stage list from the stage table and PVEComponent: open or locked
 * look, clear stars, selection highlight and animations, team name labels, and remaining play
 * count. SetStage is the only setup call. A stage id of 0, or one absent from the table, hides the
 * row. The row has no refresh listener, so the remaining count changes only when SetStage runs
 * again.
 */
using UnityEngine;

public class UnitStageList : MonoBehaviour
{
	[SerializeField]
	private GameObject Enabled;
	[SerializeField]
	private GameObject Disabled;
	[SerializeField]
	private GameObject[] ClearStars;
	[SerializeField]
	private GameObject Selected;
	[SerializeField]
	private UILabel RemainStageCount;
	[SerializeField]
	private Animator LabelAnimator;
	[SerializeField]
	private Animator SelectedBgAnimator;
	[SerializeField]
	private UILabel[] TeamNameList;
	private int StageId;

	public void SetStage(int stageId, bool IsSelected, bool IsNormalArea)
	{
		this.StageId = stageId;
		PVEStageTable pVEStageTable;
		if (stageId != 0 && PVEStageCSVRepository.Instance.TryGetValue(stageId, out pVEStageTable))
		{
			this.gameObject.SetActive(true);
			bool flag = GamePlayer.Instance.PVEComponent.IsStageOpened(stageId);
			if (flag)
			{
				// Unity's bool conversion on these optional references skips any slot left
				// unassigned.
				if (this.Enabled)
				{
					this.Enabled.SetActive(true);
				}
				if (this.Disabled)
				{
					this.Disabled.SetActive(false);
				}
				int stageClearStar = GamePlayer.Instance.PVEComponent.GetStageClearStar(stageId);
				for (int i = 0; i < this.ClearStars.Length; i++)
				{
					if (!(this.ClearStars[i] == null))
					{
						// Star i is lit when more than i stars were earned.
						this.ClearStars[i].SetActive(stageClearStar > i);
					}
				}
				if (this.Selected)
				{
					this.Selected.SetActive(IsSelected);
				}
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
				if (this.Enabled)
				{
					this.Enabled.SetActive(false);
				}
				if (this.Disabled)
				{
					// A locked stage shows the Disabled overlay only when the caller passes
					// IsNormalArea. Selection visuals are not touched in this branch.
					this.Disabled.SetActive(IsNormalArea);
				}
			}
			if (this.TeamNameList != null)
			{
				for (int j = 0; j < this.TeamNameList.Length; j++)
				{
					// Every label in TeamNameList gets the same text, looked up by team_name_id.
					this.TeamNameList[j].text = GameData.UITextRepository.Instance.GetText(pVEStageTable.team_name_id);
				}
			}
			// Remaining plays are maxPlayCount minus recorded plays. For example, 10 with 4 played
			// gives "[FFFFFF]6[-] / 10", shown in red at 0 or below. Stages with no limit hide the
			// label.
			if (pVEStageTable.maxPlayCount > 0)
			{
				int num = pVEStageTable.maxPlayCount;
				StageRecord stageRecord = null;
				if (GamePlayer.Instance.PVEComponent.cStageRecords.TryGetValue(stageId, out stageRecord))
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
				this.RemainStageCount.gameObject.SetActive(true);
			}
			else
			{
				this.RemainStageCount.gameObject.SetActive(false);
			}
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	public void OnTouchSelf()
	{
		// Ids of zero or below send nothing.
		if (this.StageId > 0)
		{
			SoundEffectManager.Instance.PlayClip("sfx_click", true);
			MessagingSystem.Instance.TriggerMessage(new SelectPvEStageMessage(this.StageId));
		}
	}

	private void PlaySelectedAnimation()
	{
		this.ResetAndPlayAnimation(this.LabelAnimator);
		this.ResetAndPlayAnimation(this.SelectedBgAnimator);
	}

	private void DisableSelectedAnimation()
	{
		this.DisableAnimator(this.LabelAnimator);
		this.DisableAnimator(this.SelectedBgAnimator);
	}

	private void ResetAndPlayAnimation(Animator anim)
	{
		if (anim == null)
		{
			return;
		}
		anim.enabled = true;
		anim.Play(anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
	}

	private void DisableAnimator(Animator anim)
	{
		if (anim == null)
		{
			return;
		}
		anim.enabled = false;
	}
}
