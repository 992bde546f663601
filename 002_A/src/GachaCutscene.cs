/*
 * Runs the gacha result cutscene: it swaps the scene's UI root for its own, shows the box for the
 * paid currency, and reveals results once the box has been opened. ShowGachaCutsceneStart stores
 * the product and activates the cutscene, and SetGachaResult supplies the items.
 * GachaBoxOpenControl's DragEnd then leads to OnTouchDrag, which pushes the result count and
 * reaction type into the animators and fills the icon slots. The UI animation's finish event opens
 * the first icon, icons open one another in turn, and the last one shows the buttons. Disabling
 * the object clears the results and resets icons and buttons, which both the retry and shop
 * buttons rely on.
 */
using VALMEBEX.GameLogic.Data;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GachaCutscene : CutsceneBase
{
	[SerializeField]
	private Animator CameraAnimator;
	[SerializeField]
	private Animator DealerAnimator;
	[SerializeField]
	private Animator CashBoxAnimator;
	[SerializeField]
	private Animator SocialPointBoxAnimator;
	[SerializeField]
	private Animator TreasureGachaBoxAnimator;
	[SerializeField]
	private Animator GachaUIAnimator;
	[SerializeField]
	private Transform GachaUIRoot;
	/// <summary>
	/// The scene UI root that was active before the cutscene, kept so closing can hand control back
	/// to it.
	/// </summary>
	private Transform CurrentSceneUIRoot;
	[SerializeField]
	private GameObject[] GachaIconPosition;
	[SerializeField]
	private GameObject[] BackEffects;
	[SerializeField]
	private int[] EffectRotation;
	[SerializeField]
	private GameObject GachaCutsceneIconPrefab;
	/// <summary>
	/// Null until SetGachaResult runs and again after OnDisable; while null, OnTouchDrag does
	/// nothing.
	/// </summary>
	private List<CommonItemObject> GachaResults;
	private List<GachaCutsceneIcon> GachaIconList = new List<GachaCutsceneIcon>();
	[SerializeField]
	private GameObject[] Buttons;
	private int ProductId;
	private Assets.GameClient.Script.Base.CurrencyType ProductCurrencyType;

	private void Start ()
	{
		ShaderRemapper.RemapChildrenShaders(transform);
		SetUIResolution();
		HandleCameraViewport();
	}

	protected override void OnDisable ()
	{
		base.OnDisable();
		GachaResults = null;

		ResetTweensOfButtons();
		// ResetItemIcons deactivates every icon and ActivateItemIconParents then turns them back
		// on, so they end up active but with rotation and back effects reset.
		ResetItemIcons();
		DeactivateUIChilds();
		ActivateItemIconParents();
	}

	public void OnButtonGoShop ()
	{
		// Deactivating first runs OnDisable, which clears results and resets icons and buttons
		// before the previous UI root comes back.
		this.gameObject.SetActive(false);

		SceneManager.Instance.SetCurrentSceneUIRoot(this.CurrentSceneUIRoot);
		SceneManager.Instance.SetActiveCurrentSceneUIRoot(true);

        CommonUIManager.Instance.ShowTopAccountPanel();

        if (TutorialManager.Instance.IsMetaActive("new_shop_hardcode")) {
			TutorialManager.Instance.AdvanceStep(false);
		}

		MessagingSystem.Instance.TriggerMessage(new NotifyGachaCutsceneClosingMessage());
	}

	public void OnButtonRetry ()
	{
		GachaPriceTable priceRow = GachaPriceSQLiteRepository.Instance.Find(ProductId);
		if (priceRow == null)
			return;
		
		if (!GamePlayer.Instance.CheckMyCurrency(priceRow.PriceCurrencyType, priceRow.PriceAmount)) {
			SceneManager.Instance.ShowConfirmPopup(10901, string.Empty, string.Empty, null);
			if (priceRow.PriceCurrencyType == Assets.GameClient.Script.Base.CurrencyType.CURRENCY_CASH) {
				TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
			}
			return;
		} else if (priceRow.PriceCurrencyType != Assets.GameClient.Script.Base.CurrencyType.CURRENCY_CASH && !GamePlayer.Instance.InvenEquipComponent.IsEquipInvenAvailable()) {
			// EventDelegate finds CloseAndShowInventory by name, so renaming that method breaks
			// the OK button.
			SceneManager.Instance.ShowOkCancelPopup(15002, new EventDelegate(this, "CloseAndShowInventory"), null);
			return;
		}

		// Toggling the object off and on runs OnDisable, so the previous draw's results and icons
		// are cleared before the new request is sent; new results must arrive through
		// SetGachaResult before the next drag ends.
		this.gameObject.SetActive(false);

		this.PrepareGachaCutscene();

		SendManager.SendShopGacha(ProductId);
	}

	public void CloseAndShowInventory ()
	{
		this.OnButtonGoShop();
		SceneManager.Instance.ShowInventory();
	}

	public void OnTouchDrag ()
	{
		if (this.GachaResults == null)
			return;

		this.SetAnimatorsForGachaCount();
		this.SetItemIcons();
	}

	public void DragEnd (float delay)
	{
		if (delay > 0) {
			// A positive delay waits out the rest of the box animation before revealing; zero
			// reveals at once.
			StartCoroutine(this.DelayedTouchDragEnd(delay));
		} else {
			this.OnTouchDrag();
		}
	}

	private IEnumerator DelayedTouchDragEnd (float delay)
	{
		yield return new WaitForSeconds(delay);
		this.OnTouchDrag();
		yield return true;
	}

	private void SetAnimatorsForGachaCount ()
	{
		if (this.CameraAnimator) {
			this.CameraAnimator.SetInteger("GachaCount", this.GachaResults.Count);
		}

		if (this.DealerAnimator) {
			this.DealerAnimator.SetInteger("GachaCount", this.GachaResults.Count);
			this.DealerAnimator.SetInteger("ReactionType", this.GetGachaResultType());
		}

		if (this.GachaUIAnimator) {
			this.GachaUIAnimator.SetInteger("GachaCount", this.GachaResults.Count);
		}

		// Only the box that SetGachaBox activated receives the count; hidden boxes are skipped.
		if (this.CashBoxAnimator && this.CashBoxAnimator.gameObject.activeSelf) {
			this.CashBoxAnimator.SetInteger("GachaCount", this.GachaResults.Count);
		}

		if (this.SocialPointBoxAnimator && this.SocialPointBoxAnimator.gameObject.activeSelf) {
			this.SocialPointBoxAnimator.SetInteger("GachaCount", this.GachaResults.Count);
		}

		if (this.TreasureGachaBoxAnimator && this.TreasureGachaBoxAnimator.gameObject.activeSelf) {
			this.TreasureGachaBoxAnimator.SetInteger("GachaCount", this.GachaResults.Count);
		}
	}
		
	/// <summary>
	/// Picks the dealer's reaction from the highest grade among the results. Equipment grades come
	/// from ItemDataRepository, other kinds from the common object table by kind and id, and items
	/// found in neither add nothing. Example: grades 3, 6 and 4 give 6 and return 1; a best of 5
	/// returns 2; anything lower, including no grade found, returns 3.
	/// </summary>
	private int GetGachaResultType ()
	{
		// 접근 실패
		if (this.GachaResults == null || this.GachaResults.Count < 1)
			return 0;

		// 가챠 튜토리얼의 경우 고정 연출
		if (TutorialManager.Instance.IsMetaActive("new_shop_hardcode"))
			return 2;

		int resultGradeLevel = 0;

		for (int i = 0; i < this.GachaResults.Count; i++) {
			ItemData data;
			// 인형이다!
			if (this.GachaResults[i].Kind == (int)Assets.GameClient.Script.Base.ObjectKind.KIND_EQUIPMENT && ItemDataRepository.Instance.TryGetValue(this.GachaResults[i].ObjectId, out data)) {
				resultGradeLevel = Math.Max((int)data.Grade, resultGradeLevel);
			} else {
				CommonObjectTableCSV csv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(this.GachaResults[i].Kind, this.GachaResults[i].ObjectId);
				if (csv != null)
					resultGradeLevel = Math.Max(csv.Grade, resultGradeLevel);
			}
		}

		// SSR
		if (resultGradeLevel >= 6)
			return 1;

		// SR
		else if (resultGradeLevel >= 5)
			return 2;

		// R, N
		else
			return 3;
	}

	private void ResetTweensUnderTr (Transform trParent)
	{
		if (trParent == null)
			return;

		for (int i = 0; i < trParent.childCount; i++) {
			Transform child = trParent.GetChild(i);
			NGUIService.ResetTweens(child);
		}
	}

	private void ResetItemIcons ()
	{
		foreach (GachaCutsceneIcon GCIcon in this.GachaIconList) {
			GCIcon.ResetGachaItemIcon();
		}
	}

	private void SetItemIcons ()
	{
		// Creation runs only while there are fewer icons than positions; with none yet, one icon
		// is added under each position.
		if (this.GachaIconList.Count < this.GachaIconPosition.Length) {
			int moreCount = this.GachaIconPosition.Length - this.GachaIconList.Count;
			for (int i = 0; i < moreCount; i++) {
				GameObject itemIconObject = NGUITools.AddChild(this.GachaIconPosition[i], this.GachaCutsceneIconPrefab);
				GachaCutsceneIcon itemIcon = itemIconObject.GetComponent<GachaCutsceneIcon>();
				this.GachaIconList.Add(itemIcon);
			}
			// Each icon is linked to the one after it for the reveal chain and gets the back
			// effect and light rotation of the same index, so BackEffects and EffectRotation need
			// at least as many entries as there are icons.
			for (int i = 0; i < this.GachaIconList.Count; i++) {
				if (i < this.GachaIconList.Count - 1)
					this.GachaIconList[i].SetNextItemIcon(this.GachaIconList[i + 1]);
				this.GachaIconList[i].SetBackEffect(this.BackEffects[i]);
				this.GachaIconList[i].SetLightEffectRotation(new Vector3(0, 0, this.EffectRotation[i]));
			}
		}
		int index = 0;
		foreach (GachaCutsceneIcon GCIcon in this.GachaIconList) {
			// Each icon gets its result plus the following one as lookahead, and slots beyond the
			// result count get nulls and hide. With 1 result and 10 slots, slot 0 shows the result
			// with no next item and slots 1 to 9 are hidden.
			if (this.GachaResults != null && index < this.GachaResults.Count)
				GCIcon.SetGachaItemIcon(
					this.GachaResults[index], 
					index + 1 < this.GachaResults.Count ? this.GachaResults[index + 1] : null, 
					this);
			else
				GCIcon.SetGachaItemIcon(null, null, null);
			index++;
		}
	}

	public void ShowGachaCutsceneStart (Assets.GameClient.Script.Base.CurrencyType currency, int productId)
	{
		// 메인 배경을 잠시 비활성화 시키고
		SceneManager.Instance.SetActiveCurrentSceneUIRoot(false);
		CommonUIManager.Instance.HideTopAccountPanel();

		// Captured only while unset, before the next line switches the root to GachaUIRoot, so
		// later calls keep the root captured first.
		if (this.CurrentSceneUIRoot == null)
			this.CurrentSceneUIRoot = SceneManager.Instance.GetCurrentSceneUIRoot();
		SceneManager.Instance.SetCurrentSceneUIRoot(this.GachaUIRoot);
		this.GachaUIRoot.gameObject.SetActive(true);

		CommonUIManager.Instance.CloseTooltip();

		this.ProductCurrencyType = currency;
		this.ProductId = productId;

		this.SetGachaBox(currency);

		this.PrepareGachaCutscene();
	}

	private void PrepareGachaCutscene ()
	{
		this.gameObject.SetActive(true);

		// The object is activated first because a coroutine can only start on an active object;
		// the triggers are then cleared at the end of that frame.
		StartCoroutine(this.ResetTriggers());
	}

	private IEnumerator ResetTriggers ()
	{
		yield return new WaitForEndOfFrame();

		if (this.CameraAnimator)
			this.CameraAnimator.ResetTrigger("GachaCount");
		if (this.DealerAnimator)
			this.DealerAnimator.ResetTrigger("GachaCount");
		if (this.CashBoxAnimator && this.CashBoxAnimator.gameObject.activeSelf)
			this.ResetGachaBoxTrigger(this.CashBoxAnimator);
		if (this.SocialPointBoxAnimator && this.SocialPointBoxAnimator.gameObject.activeSelf)
			this.ResetGachaBoxTrigger(this.SocialPointBoxAnimator);
		if (this.TreasureGachaBoxAnimator && this.TreasureGachaBoxAnimator.gameObject.activeSelf)
			this.ResetGachaBoxTrigger(this.TreasureGachaBoxAnimator);
		if (this.GachaUIAnimator)
			this.GachaUIAnimator.ResetTrigger("GachaCount");

		yield return true;
	}

	private void ResetGachaBoxTrigger (Animator animator)
	{
		animator.ResetTrigger("GachaCount");
		animator.ResetTrigger("TryOpen");
		animator.ResetTrigger("OpenEnd");
	}

	private void DeactivateUIChilds ()
	{
		if (this.GachaUIAnimator) {
			Transform tfAniObject = this.GachaUIAnimator.transform;
			for (int i = 0, childCount = tfAniObject.childCount; i < childCount; i++) {
				Transform tfChild = tfAniObject.GetChild(i);
				tfChild.gameObject.SetActive(false);
			}
		}
	}

	private void ActivateItemIconParents ()
	{
		foreach (GachaCutsceneIcon GCIcon in this.GachaIconList)
			GCIcon.gameObject.SetActive(true);
	}

	/// <summary>
	/// Each assigned box is shown only when its currency matches, and any other currency hides all
	/// three.
	/// </summary>
	private void SetGachaBox (Assets.GameClient.Script.Base.CurrencyType currencyType)
	{
		if (this.CashBoxAnimator) {
			this.CashBoxAnimator.gameObject.SetActive(currencyType == Assets.GameClient.Script.Base.CurrencyType.CURRENCY_CASH);
		}

		if (this.SocialPointBoxAnimator) {
			this.SocialPointBoxAnimator.gameObject.SetActive(currencyType == Assets.GameClient.Script.Base.CurrencyType.CURRENCY_SOCIAL_POINT);
		}

		if (this.TreasureGachaBoxAnimator) {
			this.TreasureGachaBoxAnimator.gameObject.SetActive(currencyType == Assets.GameClient.Script.Base.CurrencyType.CURRENCY_TREASURE_GACHA_TICKET);
		}
	}

	public void SetGachaResult (List<CommonItemObject> itemList)
	{
		this.GachaResults = itemList;
	}

	public void ShowButtons ()
	{
		if (this.Buttons == null)
			return;

		for (int i = 0; i < this.Buttons.Length;i++) {
			if (this.Buttons[i] == null)
				continue;

			this.Buttons[i].SetActive(true);
		}
	}

	private void ResetTweensOfButtons ()
	{
		if (this.Buttons == null)
			return;

		for (int i = 0; i < this.Buttons.Length; i++) {
			if (this.Buttons[i] == null)
				continue;

			NGUIService.ResetTweens(this.Buttons[i]);
			this.Buttons[i].SetActive(false);
		}
	}

	public void OnOpenAnimationFinished ()
	{
		// Starts the reveal chain at the first icon; SetItemIcons must already have created the
		// icons, or the list is empty here.
		this.GachaIconList[0].PlayItemOpen();
	}
}
