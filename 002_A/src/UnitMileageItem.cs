/*
 * One mileage reward slot: a count label, an item icon created under ItemIconPos on first use, a
 * received overlay, and a receive animation with sound. The static Init finds the component on a
 * GameObject and fills it in.
 */
using UnityEngine;

public class UnitMileageItem : MonoBehaviour {

	[SerializeField]
	private UILabel MileageLabel;

	[SerializeField]
	private GameObject Received;// 획득물 뒷면 ( 획득시에만 보여진다 )

	[SerializeField]
	private GameObject ItemIconPos;// 획득물이 표시될 위치

	private Transform ItemIcon;

	[SerializeField]
	private Animator Anim;

	[SerializeField]
	private GameObject EffectRoot;

	[SerializeField]
	private string ItemIconPref = "Prefab/UI/Scene/SceneCommon/Item/ItemIcon80";

	[SerializeField]
	private string SoundName = string.Empty;

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Returns silently when the object is null or has no component.
	/// </summary>
	public static void Init(GameObject go, int mileageCount, CommonItemObject item, bool isReceived)
	{
		if (go == null)
		{
			return;
		}
		UnitMileageItem comp = go.GetComponent<UnitMileageItem>();
		if (comp == null)
		{
			return;
		}
		comp.SetMileageItem(mileageCount, item, isReceived);
	}

	public void SetMileageItem(int mileageCount, CommonItemObject item, bool isReceived)
	{
		// A null item hides the whole slot.
		if (item == null)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		SetMileageLabel(mileageCount);
		SetIcon(item);
		SetAcquired(isReceived);

		// The effect is switched off each time the slot is filled.
		EffectRoot.SetActive(false);
	}

	private void SetIcon(CommonItemObject item)
	{
		// The icon prefab is instantiated only once; later calls reuse it and only refresh its
		// contents.
		if (ItemIcon == null)
		{
			GameObject prefab = ResourceWrapper.Load<GameObject>(ItemIconPref);
			ItemIcon = NGUITools.AddChild(ItemIconPos, prefab).transform;
			ItemIconUI iconUI = ItemIcon.GetComponent<ItemIconUI>();
			iconUI.AddTooltipHandler();
		}

		NGUIService.SetCommonIcon(ItemIcon, item);
		// For example, Kind 1, ObjectId 2001 and Amount 3 give the name "MileageItem_1_2001_3".
		ItemIcon.name = string.Format("MileageItem_{0}_{1}_{2}", item.Kind, item.ObjectId, item.Amount);
	}

	private void SetMileageLabel(int mileageCount)
	{
		if (MileageLabel == null)
		{
			return;
		}
		// A count of 0 or less leaves the label empty.
		MileageLabel.text = mileageCount > 0 ? string.Format(GameData.UITextRepository.Instance.GetText(22102), mileageCount) : string.Empty;
	}

	private void SetAcquired(bool isReceived)
	{
		if (MileageLabel)
		{
			// Received items dim the label to half alpha.
			MileageLabel.alpha = isReceived ? 0.5f : 1f;
		}
		if (Received)
		{
			Received.SetActive(isReceived);
		}
	}

	public void PlayReceived()
	{
		// Sets the animator flag and plays the clip named in SoundName.
		Anim.SetBool("ShowReceiveAnimation", true);
		SoundEffectManager.Instance.PlayClip(SoundName);
	}
}
