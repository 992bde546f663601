/*
 * Shows one reward from the postbox in an animated reveal popup. ShowPostboxGachaOpen takes the
 * first CommonObjectInfo, draws it into the icon, picks the grade covers, turns off the icon's
 * collider, plays the start sound and activates the popup. OnButtonCheckResult then sets the
 * animator's CheckResult bool, plays the open sound and turns the collider back on, so the icon
 * can only be clicked after the reveal. OnButtonClose hides the popup, and OnDisable makes the
 * icon's parent visible again.
 */
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Postbox_UI_Open_Control : MonoBehaviour
{
	[SerializeField]
	private Animator PostboxUIAnimator;

	[SerializeField]
	private Transform ItemIcon;

	[SerializeField]
	private GameObject ItemGradeCover;

	[SerializeField]
	private GameObject[] ItemGradeCoverList;

	[SerializeField]
	private string StartSoundName = string.Empty;

	[SerializeField]
	private string OpenSoundName = string.Empty;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnDisable()
	{
		// Runs on every disable, including the close button, and only when an icon is assigned.
		if (this.ItemIcon)
		{
			this.ItemIcon.parent.gameObject.SetActive(true);
		}
	}

	public void PlayStartSound()
	{
		SoundEffectManager.Instance.PlayClip(this.StartSoundName, true);
	}

	public void OnButtonCheckResult()
	{
		if (this.PostboxUIAnimator)
		{
			this.PostboxUIAnimator.SetBool("CheckResult", true);
		}
		SoundEffectManager.Instance.PlayClip(this.OpenSoundName, true);
		// The collider was turned off when the popup opened, so the icon becomes clickable only
		// from this point.
		this.ActivateItemIconCollider(true);
	}

	private void ActivateItemIconCollider(bool activate)
	{
		if (this.ItemIcon == null)
		{
			return;
		}
		this.ItemIcon.GetComponent<Collider>().enabled = activate;
	}

	public void OnButtonClose()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_closepopup", true);
		base.gameObject.SetActive(false);
	}

	public void ShowPostboxGachaOpen(List<CommonObjectInfo> itemInfo)
	{
		if (itemInfo != null && itemInfo.Count > 0)
		{
			CommonUIManager.Instance.CloseTooltip();
			NGUIService.SetCommonIcon(this.ItemIcon, itemInfo[0]);
			this.ItemIcon.name = string.Format("Gacha_{0}_{1}_{2}", itemInfo[0].Kind, itemInfo[0].ObjectId, itemInfo[0].Amount);
			// The handler is added only when the trigger has none, so opening the popup again does
			// not stack duplicate OnClickItem delegates.
			if (this.ItemIcon.GetComponent<UIEventTrigger>().onClick.Count < 1)
			{
				this.ItemIcon.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(CommonUIManager.Instance, "OnClickItem"));
			}
			GachaResultCover.SetGachaResultCover(this.ItemGradeCover, itemInfo[0].Kind, itemInfo[0].ObjectId);
			this.SetCoverList(itemInfo[0]);
			this.ActivateItemIconCollider(false);
			this.PlayStartSound();
			base.gameObject.SetActive(true);
			// Started only after the object is activated, because Unity cannot start a coroutine
			// on an inactive GameObject.
			base.StartCoroutine(this.ResetTrigger());
		}
		else
		{
			// A null or empty list hides the popup instead of showing an empty icon.
			base.gameObject.SetActive(false);
		}
	}

	private void SetCoverList(CommonObjectInfo obj)
	{
		// Kind 6 takes its grade from ItemDataRepository and every other kind from the common
		// object table. If the lookup finds nothing, the covers are left as they were.
		if (obj.Kind == 6)
		{
			ItemData itemData = ItemDataRepository.Instance.Find(obj.ObjectId);
			if (itemData != null)
			{
				this.SetCoverList((int)itemData.Grade);
			}
		}
		else
		{
			CommonObjectTableCSV commonObjectTable = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(obj.Kind, obj.ObjectId);
			if (commonObjectTable != null)
			{
				this.SetCoverList(commonObjectTable.Grade);
			}
		}
	}

	private void SetCoverList(int grade)
	{
		if (this.ItemGradeCoverList == null)
		{
			return;
		}
		// Only the cover whose index equals the grade is shown. For example, grade 2 shows element
		// 2 and hides the rest, while a grade outside the array hides them all. Null slots are
		// skipped.
		for (int i = 0; i < this.ItemGradeCoverList.Length; i++)
		{
			if (!(this.ItemGradeCoverList[i] == null))
			{
				this.ItemGradeCoverList[i].SetActive(i == grade);
			}
		}
	}

	private IEnumerator ResetTrigger()
	{
		// Waits until the end of the frame in which the popup was activated, then resets the
		// animator trigger named CheckResult.
		yield return new WaitForEndOfFrame();
		if (this.PostboxUIAnimator)
		{
			this.PostboxUIAnimator.ResetTrigger("CheckResult");
		}
		yield return true;
	}
}
