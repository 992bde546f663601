/*
 * Drives one item icon widget: a grade background, an icon sprite with a text-name fallback,
 * count, enchant level, lock, new and class badges, an optional full texture and origin effects.
 * Every Init overload ends in the string-count Init, which resets each part through its Set
 * method. SetGrade, SetIcon and SetEnchantCount skip work when the value equals the last one
 * applied. The static overloads that take a GameObject or Transform look up this component and do
 * nothing when either is missing. Clicks go through the attached UIEventTrigger, and the
 * BoxCollider is toggled to allow or block touches.
 */
using VALMEBEX.GameLogic.Character;
using UnityEngine;

public class ItemIconUI : MonoBehaviour
{
	[SerializeField]
	UISprite Icon;			// 아이콘 스프라이트
	[SerializeField]
	protected UILabel Count;			// 갯수 표시
	[SerializeField]
	UISprite Grade;			// 등급배경 아틀라스
	/// <summary>
	/// Hero class badge; hidden when ShowClass is false, when the hero type is None, or when the
	/// class sprite cannot be set.
	/// </summary>
	[SerializeField]
	UISprite iconClass;
	[SerializeField]
	protected UILabel ItemName;		// 아이템 이름

	[SerializeField]
	UITexture Texture;		// 풀사이즈 이미지. 일단 스킬카드에서만 사용한다고 가정.

	[SerializeField]
	UILabel Enchant;		// 강화수치. 장비에서만 사용함
	[SerializeField]
	UISprite Lock;			// 잠금표시. 장비에서만 사용함
	[SerializeField]
	UISprite New;			// NEW표시. 장비에서만 사용함

	[SerializeField]
	UIWidget Slot;			// 아이콘이 없을 때 슬롯표시함

	[SerializeField]
	GameObject Selected;    // 장비에서 장착해제할때 보여줄것
	[SerializeField]
	GameObject SellSelected; // 일괄판매 선택창

	[SerializeField]
	UIEventTrigger eventHandler;	//터치 이벤트 핸들러 델리게이트 추가용

	/// <summary>
	/// Effect objects that DisplayEquipOriginGachaEffect matches by name against
	/// "Grade_&lt;grade&gt;"; null entries are skipped.
	/// </summary>
	[SerializeField]
	GameObject[] OriginEffectList;

	/// <summary>
	/// Found in Awake. UseInteraction does nothing before then, or if the object has no
	/// BoxCollider.
	/// </summary>
	BoxCollider iconCollider;

	/// <summary>
	/// Last values applied by SetIcon, SetGrade and SetEnchantCount. The int caches start at
	/// int.MinValue, so the first call always applies. prevIconName starts empty, so a first call
	/// with an empty icon name takes the unchanged-name branch and only clears the sprite.
	/// </summary>
	string prevIconName = string.Empty;
	int prevGrade = int.MinValue;
	int prevEnchant = int.MinValue;

	/// <summary>
	/// When false, LockItem and SetNew hide their badge whatever the argument is; set them before
	/// Init for them to affect that call.
	/// </summary>
	public bool ShowNew;
	public bool ShowLock;

	public bool ShowClass = true;

	/// <summary>
	/// Set by any Init; if Init runs before Awake, Awake keeps that state instead of blanking it.
	/// </summary>
	bool isInitialized = false;
	/// <summary>
	/// Blank defaults: no icon, texture, lock, new, count, class, enchant, selection or owned
	/// markers. The grade and icon-name caches are not touched here.
	/// </summary>
	void Awake()
	{
        // Fetched before the early return, so the collider is known even when Init already ran.
        iconCollider = gameObject.GetComponent<BoxCollider>();

		if(isInitialized) return;

		NGUIService.SetUISprite("ItemUI", string.Empty, Icon);
		SetTexture(string.Empty);
		LockItem(false);
		SetNew(false);
		SetCount(0);
		SetClass(HeroTypes.None);
		SetEnchantCount(0);
		SetSelected(show: false);
		SetOwnedIndicator(false, false);

		isInitialized = true;
	}

	/// <summary>
	/// Grade 0 hides the background and dims the slot to 0.4 alpha, and the empty count string
	/// hides the count. The collider is then turned off after Init turned it on.
	/// </summary>
	public void InitEmpty()
	{
		Init(0, string.Empty, string.Empty, string.Empty, false);
		UseInteraction(false);
	}

	public static void Init(GameObject gameObj, int grade, string iconName, string itemName,
							int count, bool isLocked, int enchantCount = 0, bool isNew = false, string atlasName = "")
	{
		if(gameObj != null)
		{
			ItemIconUI iconUI = gameObj.GetComponent<ItemIconUI>();

			if(iconUI != null)
			{
				iconUI.Init(grade, iconName, itemName, count, isLocked, enchantCount, isNew, atlasName);
			}
		}
	}

	public static void Init(GameObject gameObj, int grade, string iconName, string itemName, string count,
							bool isLocked, int enchantCount = 0, bool isNew = false, string atlasName = "", bool showAmount = true)
	{
		if (gameObj != null)
		{
			ItemIconUI iconUI = gameObj.GetComponent<ItemIconUI>();

			if (iconUI != null)
			{
				iconUI.Init(grade, iconName, itemName, count, isLocked, enchantCount, isNew, atlasName, showAmount);
			}
		}
	}


	/// <summary>
	/// An item whose id is not in ItemDataRepository leaves the icon unchanged. Init resets the
	/// class badge and the origin effects, so the equipment-specific calls must come after it. The
	/// empty count string hides the count label.
	/// </summary>
	public void InitEquipItem(PlayerEquipItem equipItem)
	{
		VALMEBEX.GameLogic.Data.ItemData item = null;
		if(VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.TryGetValue(equipItem.ItemId, out item))
		{
			Init((int)item.Grade, item.IconName, item.LocalEquipName, string.Empty, equipItem.IsLocked, equipItem.EnchantCount, GamePlayer.Instance.IsEquipNew(equipItem.ItemIndex), "ItemUI");
			DisplayEquipOriginGachaEffect(item);

			SetClass(item.SpecialOptionHeroType);
		}
	}

	/// <summary>
	/// The amount becomes a string, so 0 is shown as "0", unlike SetCount(int), which hides zero.
	/// </summary>
	public void Init(int kind, int objectId, int amount)
	{
		CommonObjectTableCSV commonObjTable = GamePlayer.Instance.GetCommonObjectTable(kind, objectId);
		string atlasName = "ItemUI";
		Init(commonObjTable.Grade, commonObjTable.IconName, commonObjTable.Name, amount, false, atlasName: atlasName);
	}

	/// <summary>
	/// Full refresh path: it also re-enables interaction and clears the class badge and origin
	/// effects, which callers such as InitEquipItem then set again.
	/// </summary>
	public void Init(int grade, string iconName, string itemName, string strCount, bool isLocked, int enchantCount = 0,
					 bool isNew = false, string atlasName = "", bool showAmount = true)
	{
		isInitialized = true;
		UseInteraction(true);
		SetGrade(grade);
		SetIcon(iconName, itemName, atlasName);
		SetCount(strCount, showAmount);
		SetClass(HeroTypes.None);
		SetEnchantCount(enchantCount);
		LockItem(isLocked);
		SetNew(isNew);
		DisplayEquipOriginGachaEffect(null);
	}

	public void Init(int grade, string iconName, string itemName, int count, bool isLocked, int enchantCount = 0,
					 bool isNew = false, string atlasName = "", bool showAmount = true)
	{
		Init(grade, iconName, itemName, count.ToString(), isLocked, enchantCount, isNew, atlasName, showAmount);
	}

	void SetGrade(int grade)
	{
		if (Grade == null)
		{
			return;
		}
		
		// Compared with the cached grade, so repeated Init calls with the same grade skip the
		// sprite lookup.
		if (grade != prevGrade)
		{
			// A grade of 0 or below means an empty slot: the background is hidden and the slot
			// frame stays at 40% alpha.
			if(grade > 0)
			{
				Grade.alpha = 1f;

				string gradeSpriteName = GetItemGradeSpriteName(grade);
				NGUIService.SetUISprite("NewGameUI", gradeSpriteName, Grade);
				
				if (Slot)
				{
					Slot.alpha = 1f;
				}
			}
			else
			{
				Grade.alpha = 0f;
				
				if (Slot)
				{
					Slot.alpha = 0.4f;
				}
			}

			prevGrade = grade;
		}
	}

	public static string GetItemGradeSpriteName(int grade)
	{
		// Appends the grade number directly after "0"; for example, grade 3 gives
		// "CBT_Base/icon_BG_03".
		return "CBT_Base/icon_BG_0" + grade.ToString();
	}

	void SetIcon(string iconName, string itemName, string atlasName)
	{
		if (Icon == null)
		{
			return;
		}
		
		// For a new icon name the atlas defaults to "ItemUI" when none is given. If the sprite
		// cannot be set, the item name label is shown in its place; on success the label is hidden
		// and cleared.
		if (iconName != prevIconName)
		{
			string useAtlasName;
			if(string.IsNullOrEmpty(atlasName)) {
				useAtlasName = "ItemUI";
			}
			else {
				useAtlasName = atlasName;
			}

			if(NGUIService.SetUISprite(useAtlasName, iconName, Icon))
			{
				Icon.type = UIBasicSprite.Type.Simple;

				if (ItemName != null)
				{
					ItemName.gameObject.SetActive(false);
					ItemName.text = string.Empty;
				}
			}
			else
			{
				if (ItemName != null)
				{
					ItemName.gameObject.SetActive(true);
					ItemName.text = itemName;
				}
			}

			prevIconName = iconName;
		}
		else
		{
			// Same name as before: only an empty name is applied again, to blank the sprite. A
			// repeated non-empty name keeps the current sprite and label.
			if (string.IsNullOrEmpty(iconName))
			{
				string useAtlasName;
				if(string.IsNullOrEmpty(atlasName)) {
					useAtlasName = "ItemUI";
				}
				else {
					useAtlasName = atlasName;
				}

				NGUIService.SetUISprite(useAtlasName, string.Empty, Icon);
			}
		}
	}

	void SetCount(int count)
	{
		if (Count == null)
		{
			return;
		}

		// Zero and negative counts hide the label.
		if (count > 0)
		{
			Count.gameObject.SetActive(true);
			Count.text = count.ToString();
		}
		else
		{
			Count.gameObject.SetActive(false);
		}
	}

	void SetCount(string count, bool showAmount = true)
	{
		if (Count == null)
		{
			return;
		}

		// Any non-empty string is shown, including "0"; showAmount false hides the label
		// regardless.
		if (!string.IsNullOrEmpty(count) && showAmount == true)
		{
			Count.gameObject.SetActive(true);
			Count.text = count.ToString();
		}
		else
		{
			Count.gameObject.SetActive(false);
		}
	}

	void SetEnchantCount(int enchantCount)
	{
		// The cache is updated even when the Enchant label is absent. Values of 0 or below clear
		// and hide the label; 5 shows "5".
		if (enchantCount != prevEnchant)
		{
			if (Enchant != null)
			{
				Enchant.text = enchantCount > 0 ? enchantCount.ToString() : string.Empty;
				Enchant.gameObject.SetActive(enchantCount > 0);
			}
			prevEnchant = enchantCount;
		}
	}

	public static void SetTexture(Transform tr, string textureResourcePath)
	{
		if(tr != null)
		{
			SetTexture(tr.gameObject, textureResourcePath);
		}
	}

	public static void SetTexture(GameObject gameObj, string textureResourcePath)
	{
		if(gameObj != null)
		{
			ItemIconUI iconUI = gameObj.GetComponent<ItemIconUI>();

			if(iconUI != null)
			{
				iconUI.SetTexture(textureResourcePath);
			}
		}
	}

	public void SetTexture(string textureResourcePath)
	{
		if (Texture == null)
		{
			return;
		}

		// Loads from resources on each call with a non-empty path; an empty path hides the
		// texture.
		if (!string.IsNullOrEmpty(textureResourcePath))
		{
			Texture.gameObject.SetActive(true);
			Texture.mainTexture = ResourceWrapper.Load (textureResourcePath) as UnityEngine.Texture;
		}
		else
		{
			Texture.gameObject.SetActive(false);
		}
	}

	public static void LockItem(GameObject gameObj, bool isLock)
	{
		if(gameObj != null)
		{
			ItemIconUI iconUI = gameObj.GetComponent<ItemIconUI>();

			if(iconUI != null)
			{
				iconUI.LockItem(isLock);
			}
		}
	}
	public void LockItem(bool isLock)
	{
		if (Lock == null)
		{
			return;
		}

		if(ShowLock == false)
		{
			Lock.gameObject.SetActive(false);
			return;
		}

		Lock.gameObject.SetActive(isLock);
	}

	public void SetNew(bool isNew)
	{
		if (New == null)
		{
			return;
		}

		if(ShowNew == false)
		{
			New.gameObject.SetActive(false);
			return;
		}
		
		New.gameObject.SetActive(isNew);
	}

	public void SetClass(HeroTypes heroType)
	{
		if (iconClass == null)
		{
			return;
		}
		
		if(ShowClass == false)
		{
			iconClass.gameObject.SetActive(false);
			return;
		}

		if( heroType == HeroTypes.None)
		{
			iconClass.gameObject.SetActive(false);
		}
		else
		{
			// A false return from the class sprite helper hides the badge.
			if( NGUIService.SetHeroClassUISprite(iconClass, heroType) == false)
			{
				iconClass.gameObject.SetActive(false);
			}
			else
			{
				iconClass.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Handlers are appended, not replaced, so repeated calls add further delegates.
	/// </summary>
	public void AddClickHandler(MonoBehaviour target, string methodName)
	{
		if(eventHandler)
		{
			eventHandler.onClick.Add(new EventDelegate(target, methodName));
		}
	}

	public void AddClickHandler(MonoBehaviour target, string methodName, int param)
	{
		if(eventHandler)
		{
			eventHandler.onClick.Add(GameDataUtility.MakeIntParameterEventDelegate(target, methodName, param));
		}
	}

	public void AddTooltipHandler()
	{
		//new ui handler 로 전환. IconUI 의 parent 및 name 설정으로 넘어간다고 가정함.
		AddClickHandler(CommonUIManager.Instance, "OnClickItem");
	}

	public void AddTooltipHandler(int kind, int objectId, int amount = 0)
	{
		// Clears every earlier click delegate, then encodes kind, objectId and amount in the
		// object name; for example, kind 2, id 100 and amount 3 give "item_2_100_3".
		eventHandler.onClick.Clear();
		gameObject.name = string.Format("item_{0}_{1}_{2}", kind, objectId, amount);
		AddTooltipHandler();
	}

	public void AddTooltipHandler(CommonItemObject item)
	{
		AddTooltipHandler(item.Kind, item.ObjectId, item.Amount);
	}

	public void AddTooltipHandler(CommonObjectInfo info)
	{
		AddTooltipHandler(info.Kind, info.ObjectId, info.Amount);
	}

	/// <summary>
	/// Turns the BoxCollider that receives touches on or off.
	/// </summary>
	public void UseInteraction(bool use)
	{
		if(iconCollider)
		{
			iconCollider.enabled = use;
		}
	}

	public void DisplayEquipOriginGachaEffect(VALMEBEX.GameLogic.Data.ItemData itemData)
	{
		DisplayEquipOriginGachaEffect(OriginEffectList, itemData);
	}

	public static void DisplayEquipOriginGachaEffect(GameObject[] origineEffectList, VALMEBEX.GameLogic.Data.ItemData itemData)
	{
		if (origineEffectList == null)
		{
			return;
		}

		for (int loop = 0; loop < origineEffectList.Length; loop++)
		{
			if (origineEffectList[loop] == null)
			{
				continue;
			}

			// An effect is shown only when data is given, its origin is LimitBreak or later in
			// enum order, and the object's name is "Grade_" plus the grade number ("Grade_4" for
			// grade 4). All others are deactivated, so null data hides every effect.
			if (itemData != null && itemData.Origin >= VALMEBEX.GameLogic.Data.ItemOrigin.LimitBreak && origineEffectList[loop].name == string.Format("Grade_{0}", (int)itemData.Grade))
			{
				origineEffectList[loop].SetActive(true);
			}
			else
			{
				origineEffectList[loop].SetActive(false);
			}
		}
	}

	public static void DisplayEquipOriginGachaEffect(Transform trRoot, VALMEBEX.GameLogic.Data.ItemData itemData)
	{
		if(trRoot == null)
		{
			return;
		}

		ItemIconUI iconUI = trRoot.GetComponent<ItemIconUI>();

		if(iconUI == null)
		{
			return;
		}

		iconUI.DisplayEquipOriginGachaEffect(itemData);
	}

	/// <summary>
	/// Children named "owned" and "neverOwned" are looked up by name on each call; a missing child
	/// is skipped.
	/// </summary>
	public void SetOwnedIndicator(bool owned, bool neverOwned)
	{
		//owned
		Transform ownedIndicator = transform.FindChild("owned");
		if(ownedIndicator != null)
		{
			ownedIndicator.gameObject.SetActive(owned);
		}

		//neverOwned
		Transform neverOwnedIndicator = transform.FindChild("neverOwned");
		if(neverOwnedIndicator != null)
		{
			neverOwnedIndicator.gameObject.SetActive(neverOwned);
		}
	}

	/// <summary>
	/// Virtual, so a subclass can override how the selection marker is shown.
	/// </summary>
	public virtual void SetSelected(bool show)
	{
		if(Selected != null)
		{
			Selected.SetActive(show);
		}
	}

    public void SetSellSelected(bool show)
    {
        if (SellSelected != null)
        {
            SellSelected.SetActive(show);
        }
    }

	/// <summary>
	/// Returns the child named "back", or null if there is none.
	/// </summary>
	public Transform GetBackSprite() {
		return transform.FindChild ("back");
	}
}
