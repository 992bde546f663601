/*
 * Drives one result slot of the gacha reveal. SetGachaItemIcon fills the slot with an item,
 * records whether it and the next item are high grade, and leaves the animator disabled.
 * PlayItemOpen then enables the animator and plays the sound for the item's grade. The half-frame
 * and full-frame methods use those grade flags to decide when to open the next slot, and the last
 * slot tells GachaCutscene to show its buttons instead.
 */
using System;
using UnityEngine;

public class GachaCutsceneIcon : MonoBehaviour
{
	[SerializeField]
	private GameObject ItemIconPosition;
	[SerializeField]
	private GachaResultCover ItemGradeCover;
	[SerializeField]
	private Transform LightEffect;
	[SerializeField]
	private Animator IconAnimator;
	[SerializeField]
	private GameObject ItemIconUIPrefab;
	private GameObject HighGradeBackEffect;
	private GachaCutscene GachaCutscene;
	private GachaCutsceneIcon NextItemIcon;
	public bool IsCurrentItemGradeHigh;
	public bool IsNextItemGradeHigh;
	public bool IsNextItemExist;
	private ItemIconUI itemIcon;
	private string TriggerString = "ShowHigh";

	public void SetNextItemIcon (GachaCutsceneIcon next)
	{
		this.NextItemIcon = next;
	}

	public void SetBackEffect (GameObject effect)
	{
		this.HighGradeBackEffect = effect;
	}

	public void SetLightEffectRotation (Vector3 rot)
	{
		this.LightEffect.localEulerAngles = rot;
	}

	public void ResetGachaItemIcon ()
	{
		// Requires a child named Item; its rotation returns to identity before the slot is hidden.
		this.transform.FindChild("Item").localRotation = Quaternion.identity;

		this.ShowHighGradeBackEffect(false);
		this.gameObject.SetActive(false);
	}

	private void ResetTweens ()
	{
		// Works two levels deep: tweens are reset on children and grandchildren, and direct
		// children whose names start with FX are also hidden.
		for (int i = 0; i < this.transform.childCount; ++ i) {
			Transform child = this.transform.GetChild(i);
			if (child.name.StartsWith("FX")) {
				child.gameObject.SetActive(false);
			}
			NGUIService.ResetTweens(child);
			for (int j = 0; j < child.childCount; j++) {
				NGUIService.ResetTweens(child.GetChild(j));
			}
		}
	}

	public void SetGachaItemIcon (CommonItemObject currentItem, CommonItemObject nextItem, GachaCutscene cutscene)
	{
		// InitFields runs first so itemIcon and IconAnimator exist before any reset touches them.
		this.InitFields();
		this.ResetTweens();
		this.ResetIconAnimator();

		this.GachaCutscene = cutscene;

		// The cutscene is stored even for an empty slot; a null item only hides it.
		if (currentItem == null) {
			this.gameObject.SetActive(false);
			return;
		}

		this.gameObject.SetActive(true);
		if (this.itemIcon != null) {
			this.itemIcon.AddTooltipHandler(currentItem);
			NGUIService.SetCommonIcon(this.itemIcon.transform, currentItem);
			// Interaction stays off until PlayItemOpen reveals the item.
			this.itemIcon.UseInteraction(false);
			if (currentItem.Kind == (int)Assets.GameClient.Script.Base.ObjectKind.KIND_EQUIPMENT) {
				VALMEBEX.GameLogic.Data.ItemData data = VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.Find(currentItem.ObjectId);
				if (data != null) {
					this.itemIcon.SetClass(data.SpecialOptionHeroType);
				}
			}
		}

		// 현재 획득 아이템의 등급이 높다면
		this.IsCurrentItemGradeHigh = currentItem.ShowHighGrade();

		this.ResetIconAnimator();
		this.SetItemGradeCover();

		this.IsNextItemExist = nextItem != null;
		this.IsNextItemGradeHigh = nextItem != null && nextItem.ShowHighGrade();

		this.ShowHighGradeBackEffect(this.IsCurrentItemGradeHigh);
	}

	private void InitFields ()
	{
		if (this.itemIcon == null) {
			GameObject go = NGUITools.AddChild(this.ItemIconPosition, this.ItemIconUIPrefab);
			this.itemIcon = go.GetComponent<ItemIconUI>();
		}

		// Falls back to an Animator on this object and keeps it disabled, so the icon holds still
		// until PlayItemOpen.
		if (this.IconAnimator == null) {
			this.IconAnimator = this.gameObject.GetComponent<Animator>();
			this.IconAnimator.enabled = false;
		}
	}

	private void SetItemGradeCover ()
	{
		if (this.ItemGradeCover == null)
			return;
		
		this.ItemGradeCover.SetCover(this.IsCurrentItemGradeHigh);
	}

	private void ResetIconAnimator ()
	{
		if (this.IconAnimator == null)
			return;

		if (this.IconAnimator.enabled) {
			this.IconAnimator.ResetTrigger(TriggerString);
			this.IconAnimator.enabled = false;
		}
	}

	public void PlayItemOpen ()
	{
		if (this.IconAnimator == null)
			return;

		// The bool is set after the animator is enabled, as enabling it may reset its parameters;
		// its first update then sees the grade.
		this.IconAnimator.enabled = true;
		this.IconAnimator.SetBool(TriggerString, this.IsCurrentItemGradeHigh);
		if (this.itemIcon)
			this.itemIcon.UseInteraction(true);

		if (this.IsCurrentItemGradeHigh)
			SoundEffectManager.Instance.PlayClip("sfx_gacha_turn_high", true);
		else
			SoundEffectManager.Instance.PlayClip("sfx_gacha_turn_low", true);
	}

	// 높이 펼쳐져서 뻥 데이터만 보여주고 있는 순간.
	// 다음이 높으면 return;
	public void TryPlayNextOnHalfFrame ()
	{
		// With a low next item the chain advances here; a high next item is left for
		// TryPlayNextOnFullFrame, which opens it because IsNextItemGradeHigh is set.
		if (this.IsNextItemExist) {
			if (this.IsNextItemGradeHigh)
				return;

			this.PlayNext();
		} else 
			return;
	}

	// 낮게 펼쳐지고, 콘텐츠가 훤히 보이는 순간
	// 둘 중에 하나 높으면 무조건 PlayNext 호출.
	public void TryPlayNextOnFullFrame ()
	{
		if (this.IsNextItemExist) {
			// Two low items don't advance here, since that case is handled at the half-frame
			// point; with no next item, this last slot shows the cutscene buttons.
			if (this.IsCurrentItemGradeHigh || this.IsNextItemGradeHigh) {
				this.PlayNext();
			} else {
				return;
			}
		} else {
			if (this.GachaCutscene == null)
				return;
			
			this.GachaCutscene.ShowButtons();
		}
	}

	private void PlayNext ()
	{
		if (this.IsNextItemExist) {
			if (this.NextItemIcon == null)
				return;
			
			this.NextItemIcon.PlayItemOpen();
		}
	}

	private void ShowHighGradeBackEffect (bool show)
	{
		if (this.HighGradeBackEffect) {
			this.HighGradeBackEffect.SetActive(show);
		}
	}
}
