/*
 * Holds one reward icon inside a grid cell. Awake instantiates an ItemIconUI under ItemIconPos.
 * The static entry finds this component on a cell and forwards to the instance method. That method
 * hides and rewinds every child, fills and names the icon, then shows the children again after a
 * delay, with a sound.
 */
using System.Collections;
using UnityEngine;

public class GetItemCutsceneIcon : MonoBehaviour
{
	[SerializeField]
	private GameObject ItemIconPos = null;
	[SerializeField]
	private GameObject ItemIconPrefab = null;

	private ItemIconUI ItemIcon = null;

	private void Awake()
	{
		if (ItemIcon == null)
		{
			GameObject itemIconObj = NGUITools.AddChild(ItemIconPos, ItemIconPrefab);
			ItemIcon = itemIconObj.GetComponent<ItemIconUI>();
		}
	}

	public static void SetItemCutsceneIcon(GameObject go, CommonObjectInfo info, float delay)
	{
		// A null object or a missing component makes the call do nothing.
		if (go == null)
		{
			return;
		}

		GetItemCutsceneIcon icon = go.GetComponent<GetItemCutsceneIcon>();
		if (icon == null)
		{
			return;
		}

		icon.SetItemCutsceneIcon(info, delay);
	}

	public void SetItemCutsceneIcon(CommonObjectInfo info, float delay)
	{
		if (ItemIcon == null)
		{
			return;
		}

		// Hiding and rewinding the children lets their tweens replay from the start when
		// DelayedShow activates them again.
		EnableChildObjects(false);
		ResetTweens();

		NGUIService.SetCommonIcon(ItemIcon.transform, info);
		if (ItemIcon != null)
		{
			// For example, ObjectId 7 and Amount 100 give the name "reward_<Kind>_7_100".
			ItemIcon.name = string.Format("reward_{0}_{1}_{2}", info.Kind, info.ObjectId, info.Amount);
			ItemIcon.AddTooltipHandler(info.Kind, info.ObjectId, info.Amount);
		}

		StartCoroutine(DelayedShow(delay));
	}

	private void EnableChildObjects(bool enable)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(enable);
		}
	}

	IEnumerator DelayedShow(float delay)
	{
		yield return new WaitForSeconds(delay);

		SoundEffectManager.Instance.PlayClip("sfx_reward_public_item", true);
		EnableChildObjects(true);
		yield return true;
	}

	private void ResetTweens()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			NGUIService.ResetTweens(transform.GetChild(i));
		}
	}
}
