/*
 * Shows one hero's thumbnail in a conquest detail slot and switches between the enabled and
 * disabled sprites. A hero index of 0 means the slot is empty. SetHero builds the thumbnail from
 * the prefab on its first call and reuses it after that. Touching a slot that holds a nonzero
 * index broadcasts a CancelConquestHeroSelection message carrying that index.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class ConquestDetailHeroSlot : MonoBehaviour {
	[SerializeField] private GameObject DisabledSprite;
	[SerializeField] private GameObject EnabledSprite;
	[SerializeField] private GameObject ThumbPos;

	private string ThumbPath = "Prefab/UI/Scene/SceneCommonUnit/HeroThumbNew";
	private HeroThumb HeroThumb;
	private int HeroIndex;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetEnable(bool enableSlot)
	{
		// Disabling resets HeroIndex to 0, so OnTouch sends nothing afterwards. Enabling keeps
		// whatever index was set before.
		if(!enableSlot)
		{
			HeroIndex = 0;
		}
		
		if(DisabledSprite)
			DisabledSprite.SetActive(!enableSlot);
		if(EnabledSprite)
			EnabledSprite.SetActive(enableSlot);
	}

	public void SetHero(int heroIndex)
	{
		HeroIndex = heroIndex;

		// The thumbnail is created only once. If ThumbPos is unassigned, HeroThumb stays null and
		// the block below is skipped on every call.
		if(HeroThumb == null && ThumbPos != null)
		{
			GameObject thumbObj = ResourceWrapper.Load<GameObject>(ThumbPath);
			GameObject instThumb = NGUITools.AddChild(ThumbPos, thumbObj);
			HeroThumb = instThumb.GetComponent<HeroThumb>();
		}

		if(HeroThumb)
		{
			// Index 0 hides the thumbnail, but SetMyHero is still called with 0.
			HeroThumb.gameObject.SetActive(heroIndex != 0);
			HeroThumb.SetMyHero(heroIndex, global::HeroThumb.HeroThumbType.TeamManage, false, false);
		}
	}

	public void OnTouch()
	{
		if (HeroIndex != 0)
		{
			MessagingSystem.Instance.TriggerMessage(new CancelConquestHeroSelection(HeroIndex));
		}
	}
}

class CancelConquestHeroSelection : BaseMessage
{
	public CancelConquestHeroSelection(int idx)
	{
		HeroIndex = idx;
	}

	public int HeroIndex { get; set; }
}
