/*
 * Draws one attendance day cell on top of the inherited item icon. Init writes the day number,
 * icon, description and count, turns off the last-day, today and effect frames, and shows the
 * received mark from the entry's flag. The popup calls SetToday and SetLastDay after Init, because
 * Init resets both frames. AnimateReceiveCheck plays the claim animation and this cell's sound.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using Assets.GameClient.Script.Base;

/// <summary>
/// 출석 유닛 UI
/// </summary>
public class DailyAttendanceUnit : ItemIconUI	// 고정 크기의 Unit UI 이므로 ItemIconUI를 상속받아도 문제가 없을 듯.
{
	[SerializeField]
	GameObject LastDayFrame;

	[SerializeField]
	GameObject TodayFrame;

	[SerializeField]
	UILabel ItemDescription;

	[SerializeField]
	UILabel ReceiveDay;

	[SerializeField]
	GameObject Received;

	[SerializeField]
	Color GoldColor;
	[SerializeField]
	Color EnergyColor;
	[SerializeField]
	Color ConditionUpColor;
	[SerializeField]
	Color CashColor;

	[SerializeField]
	Animator receivedAnimator;
	[SerializeField]
	GameObject EffectRoot;

	[SerializeField]
	string	SoundName = string.Empty;

	public void Init(DailyAttendance info, GameObject parentScroll)
	{
		if (info == null)
			return;
		
		// The day label colors are reset on every Init, so a pooled cell recolored by SetLastDay
		// goes back to the default colors when it is reused.
		ReceiveDay.text = info.day.ToString();
		ReceiveDay.color = new Color32(0x5F, 0x64, 0x6A, 0xFF);
		ReceiveDay.effectColor = Color.black;

		NGUIService.SetCommonIcon(transform, info);
		SetDescription(info.Kind, info.ObjectId, info.Amount);
		SetCount(info.Kind, info.ObjectId, info.Amount);
		LastDayFrame.SetActive(false);
		TodayFrame.SetActive(false);
		EffectRoot.SetActive(false);
		// The mark shows only when the flag is exactly "Y"; any other value, including null, hides
		// it.
		Received.SetActive(info.isReceivedReward == "Y");
	}

	void SetDescription(int kind, int objectId, int amount)
	{
		string itemName = string.Empty;
		ObjectKind objKind = (ObjectKind)kind;
		
		if(objKind == ObjectKind.KIND_HERO)
		{
			// Hero and strategy card names come from their own tables and are empty when the id is
			// not found; these branches leave the description color as it was last set.
			itemName = HeroClientCSVRepository.Instance.Find(objectId) != null ? HeroClientCSVRepository.Instance.Find(objectId).localname : string.Empty;
		}
		else if (objKind == ObjectKind.KIND_STRATEGYCARD)
		{
			itemName = A.CS_StrategyCardInfoCsvRepositories.instance.Find(objectId) != null ? A.CS_StrategyCardInfoCsvRepositories.instance.Find(objectId).Name : string.Empty;
		}		
		else if (objKind == ObjectKind.KIND_CURRENCY)
		{
			// Currencies show the amount as the description, tinted by currency type; for example,
			// 500 gold shows "500" in GoldColor, and an unlisted currency shows in white.
			CurrencyType Op = (CurrencyType)objectId;
			switch (Op)
			{
				case CurrencyType.CURRENCY_GOLD: ItemDescription.color = GoldColor; break;
				case CurrencyType.CURRENCY_ENERGY: ItemDescription.color = EnergyColor; break;
				case CurrencyType.CURRENCY_CASH:
				case CurrencyType.CURRENCY_CASH_MAIN:
				case CurrencyType.CURRENCY_CASH_BONUS: ItemDescription.color = CashColor; break;
				default: ItemDescription.color = Color.white; break;
			}
			itemName = amount.ToString();
		}
		else
		{
			// Other kinds use the common table and wrap the name in an NGUI color tag closed by
			// "[-]"; a gacha ticket takes its tag from the item grade. A missing entry leaves the
			// text empty.
			CommonObjectTableCSV csvCommon = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(kind, objectId);
			if(csvCommon != null)
			{
				string itemColor = "[FFFFFF]";
				if (objKind == ObjectKind.KIND_HERO_CONDITION_UP)
				{
					ItemDescription.color = ConditionUpColor;
				}
				else if (objKind == ObjectKind.KIND_GACHA_TICKET)
				{
					ItemDescription.color = Color.white;
					itemColor = GameDataUtility.GetItemGradeColorTag((ItemGrade)csvCommon.Grade);
				}
				else
				{
					ItemDescription.color = Color.white;
				}
				itemName = itemColor + csvCommon.Name + "[-]";
			}
		}

		ItemDescription.text = itemName;
	}

	void SetCount(int kind, int objectId, int amount)
	{
		// Count is the inherited label, and it may not be assigned on every prefab.
		if (Count == null)
		{
			return;
		}

		ObjectKind objKind = (ObjectKind)kind;

		// Currency cells leave the count blank because the amount is already in the description;
		// other kinds show the amount only above 1, so 1 shows blank and 3 shows "3".
		if(objKind == ObjectKind.KIND_CURRENCY)
		{
			Count.text = string.Empty;
		}
		else
		{
			if (amount > 1)
			{
				Count.text = amount.ToString();
			}
			else
			{
				Count.text = string.Empty;
			}
		}
	}


	public void SetToday()
	{
		TodayFrame.SetActive(true);
	}

	public void SetLastDay()
	{
		LastDayFrame.SetActive(true);
		
		//day 폰트의 색깔 변경
		ReceiveDay.color = new Color32(0xF7, 0xFF, 0x70, 0xFF);
		ReceiveDay.effectColor = new Color32(0xA8, 0x6C, 0x00, 0xFF);
	}

	public void AnimateReceiveCheck()
	{
		// Sets the animator flag and plays this cell's own sound; RefreshReceivedElement in the
		// popup plays its separate "sfx_daily" clip before calling this.
		receivedAnimator.SetBool("ShowReceiveAnimation", true);
		SoundEffectManager.Instance.PlayClip(SoundName, true);
	}
	
}
