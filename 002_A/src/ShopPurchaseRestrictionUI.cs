/*
 * Shows one purchase restriction on a label: either the player's current count against the
 * required count, or a league grade name. Colour tags are embedded in the text, and the fulfilled
 * and not-fulfilled icons are switched to match. The static Init finds the component on a
 * GameObject and returns whether the restriction is met.
 */
using UnityEngine;

public class ShopPurchaseRestrictionUI : MonoBehaviour {
	[SerializeField]
	private UILabel RestrictionLabel;

	[SerializeField]
	private GameObject RestrictionFulfilled;
	[SerializeField]
	private GameObject RestrictionNotFulfilled;

	private int MaxCount;
	private ShopTable.eShopPurchaseRestrictionType RestrictionType;
	private string FulfilledTextColorTag = "[808080]";
	private string ErrorColorTag = "[FF0000]";

	/// <summary>
	/// Returns false both when the object is null and when it has no component, so a caller sees
	/// these cases the same as "not fulfilled".
	/// </summary>
	public static bool Init(GameObject go, ShopTable.eShopPurchaseRestrictionType type, int max)
	{
		if (null == go)
			return false;

		ShopPurchaseRestrictionUI CompUI = go.GetComponent<ShopPurchaseRestrictionUI>();
		if (null == CompUI)
			return false;

		return CompUI.SetRestrictionUI(type, max);
	}

	public bool SetRestrictionUI(ShopTable.eShopPurchaseRestrictionType type, int max)
	{
		MaxCount = max;
		RestrictionType = type;

		return RefreshRestrictionUI();
	}

	public bool RefreshRestrictionUI()
	{
		int currentCount = GamePlayer.Instance.ShopComponent.GetShopPurchaseRestrictionCurrentValue(RestrictionType);
		// Fulfilled means current >= max. The displayed count is then clamped, so a current of 7
		// with a max of 5 shows "5/5".
		bool isFulfilled = (currentCount >= MaxCount);
		if (currentCount > MaxCount)
			currentCount = MaxCount;

		string header = string.Format("{0}{1}",
			isFulfilled ? FulfilledTextColorTag : GlobalConstants.FmWhiteStringTag,
			GameData.UITextRepository.Instance.GetText(90600 + (int)RestrictionType));
		string footer;
		// For league grade, MaxCount is used as a grade key and the grade's name is shown, or
		// "???" if no record is found.
		if (RestrictionType == ShopTable.eShopPurchaseRestrictionType.LeagueGrade)
		{
			footer = string.Format("{0}{1}",
				(isFulfilled ? string.Empty : ErrorColorTag),
				(null == A.LeagueGradeRepository.Instance.Find(MaxCount)) ?
				"???" : A.LeagueGradeRepository.Instance.Find(MaxCount).league_name);
		}
		else
		{
			// When not fulfilled, for example 3 of 5, the text reads error tag, "3", white tag,
			// "/5".
			footer = string.Format("{0}{1}{2}/{3}",
				(isFulfilled ? string.Empty : ErrorColorTag),
				currentCount,
				(isFulfilled ? string.Empty : GlobalConstants.FmWhiteStringTag),
				MaxCount);
		}

		if (RestrictionLabel)
		{
			RestrictionLabel.text = string.Format("{0}: {1}", header, footer);
		}

		SetRestrictionFullFillIcons(isFulfilled);

		return isFulfilled;
	}

	private void SetRestrictionFullFillIcons(bool bFullfilled = false)
	{
		if (RestrictionFulfilled)
		{
			RestrictionFulfilled.SetActive(bFullfilled);
		}
		if (RestrictionNotFulfilled)
		{
			RestrictionNotFulfilled.SetActive(!bFullfilled);
		}
	}

}
