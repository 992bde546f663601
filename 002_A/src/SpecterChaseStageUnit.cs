/*
 * Represents one stage button in the chase list, plus the message broadcast when any such button
 * is clicked. Every unit listens for that message and turns on its Selected marker only when the
 * id matches its own, so clicking one unit clears the others. Init works out a status, and
 * SetStatus switches to the sprite and label that match it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SpecterChaseStageUnitSelectedMessage : BaseMessage
{
	public int StageId { get; set; }

	public SpecterChaseStageUnitSelectedMessage(int stageId)
	{
		StageId = stageId;
	}
}

public class SpecterChaseStageUnit : MonoBehaviour
{
	[Serializable]
	public class SpecterChaseStageUnitSprite
	{
		public SpecterChaseStageStatus Status;
		public GameObject Sprite;
	}

	[Serializable]
	public class SpecterChaseStageUnitLabel
	{
		public SpecterChaseStageStatus Status;
		public UILabel Text;
	}

	[SerializeField] private UILabel Name;

	[SerializeField] private List<SpecterChaseStageUnitSprite> StageSprites;
	[SerializeField] private List<SpecterChaseStageUnitLabel> StageLabels;

	[SerializeField] private GameObject BossStageIndicator;

	[SerializeField] private GameObject Selected;
	[SerializeField] private GameObject RewardNotice;

	/// <summary>
	/// Set by Init and 0 before that.
	/// </summary>
	private int StageId;
	private bool IsCurrentStage;

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(SpecterChaseStageUnitSelectedMessage), HandleSpecterChaseStageUnitSelectedMessage);

		// The reward marker starts hidden until Init sets it.
		RewardNotice.SetActive(false);
	}

	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(SpecterChaseStageUnitSelectedMessage), HandleSpecterChaseStageUnitSelectedMessage);
		}
	}

	private bool HandleSpecterChaseStageUnitSelectedMessage(BaseMessage msg)
	{
		var message = msg as SpecterChaseStageUnitSelectedMessage;

		if (message != null)
		{
			SetSelected(message.StageId == StageId);
			return true;
		}

		return false;
	}

	public void Init(int stageId, bool isBossStage, bool isCurrent, bool isCompleted, bool isRewardAvailable)
	{
		StageId = stageId;

		// Boss takes precedence over current, and current over incomplete. A non-boss, non-current
		// stage with isCompleted true stays Completed. For example, with current stage 3, stage 2
		// is Completed, 3 is Current and 4 is Locked.
		var status = SpecterChaseStageStatus.Completed;

		IsCurrentStage = false;
		
		if (isBossStage)
		{
			status = SpecterChaseStageStatus.Boss;
		}
		else if (isCurrent)
		{
			status = SpecterChaseStageStatus.Current;
			IsCurrentStage = true;
		}
		else if (!isCompleted)
		{
			status = SpecterChaseStageStatus.Locked;
		}

		SetStatus(status);
		SetSelected(false);
		RewardNotice.SetActive(isRewardAvailable);
	}

	public void OnClickStageUnit()
	{
		MessagingSystem.Instance.TriggerMessage(new SpecterChaseStageUnitSelectedMessage(StageId));
	}

	/// <summary>
	/// Shows only the sprite and label whose Status matches. For Completed every label gets the
	/// shared completed text; otherwise the matching label gets the team name from the stage row
	/// and the others are blanked.
	/// </summary>
	public void SetStatus(SpecterChaseStageStatus status)
	{
		var table = SpecterChaseCSVRepository.Instance.Find(StageId);

		foreach (var iter in StageSprites)
		{
			iter.Sprite.SetActive(iter.Status == status);
		}

		foreach (var iter in StageLabels)
		{
			iter.Text.gameObject.SetActive(iter.Status == status);

			if (status == SpecterChaseStageStatus.Completed)
			{
				iter.Text.text = GameData.UITextRepository.Instance.GetText(104023);
			}
			else
			{
				iter.Text.text = (iter.Status == status) ? GameData.UITextRepository.Instance.GetText(table.team_name_id) : string.Empty;
			}			
		}

		BossStageIndicator.SetActive(status == SpecterChaseStageStatus.Boss);
	}

	public void SetSelected(bool selected)
	{
		Selected.SetActive(selected);
	}
}
