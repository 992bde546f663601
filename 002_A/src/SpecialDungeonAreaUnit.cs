/*
 * One special dungeon button. Init fills its name, required-rank label, tint and click handler for
 * an area type. OnClicked either shows a blocking popup or plays a sound and broadcasts
 * SpecialDungeonClickMessage, which SpecialDungeonBackground turns into the touch animation and
 * then the enter message. Name text ids and open ranks come from two dictionaries filled on the
 * first Init.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

public class SpecialDungeonAreaUnit : MonoBehaviour
{
	#region property
	[SerializeField]
	private GameObject RequiredRank									= null;

	[SerializeField]
	private UILabel RequiredRankText								= null;

	[SerializeField]
	private UILabel AreaName										= null;

	[SerializeField]
	private UIEventTrigger EventTrigger								= null;

	/// <summary>
	/// Set in Init from the player's forbidden types; when true, the button hides all its children
	/// and a click only shows a popup.
	/// </summary>
	private bool IsForbidden										= false;
	#endregion

	#region properties
	[SerializeField]
	private string SoundName										= string.Empty;
	private Dictionary<AreaType, int> SpecialAreaNameTextIdDic		= new Dictionary<AreaType, int>();
	private Dictionary<AreaType, int> SpecialAreaOpenRankDic		= new Dictionary<AreaType, int>();
	#endregion

	#region methods
	/// <summary>
	/// Both dictionaries are filled together, and Dictionary.Add throws on a repeated key, so this
	/// runs only from Init while they are empty.
	/// </summary>
	private void InitDictionary()
	{
		SpecialAreaNameTextIdDic.Add(AreaType.Daily, 20101);
		SpecialAreaNameTextIdDic.Add(AreaType.Jewel, 20102);
		SpecialAreaNameTextIdDic.Add(AreaType.Hero, 20103);
		SpecialAreaNameTextIdDic.Add(AreaType.Skill, 20104);
		SpecialAreaNameTextIdDic.Add(AreaType.Challenge, 20105);
		SpecialAreaNameTextIdDic.Add(AreaType.None, 0);

		SpecialAreaOpenRankDic.Add(AreaType.Daily, GameConstantSQLiteRepository.Instance.GetInt("Special_DailyDungeon_Open_Rank", 0));
		SpecialAreaOpenRankDic.Add(AreaType.Jewel, GameConstantSQLiteRepository.Instance.GetInt("Special_TreasureDungeon_Open_Rank", 0));
		SpecialAreaOpenRankDic.Add(AreaType.Hero, GameConstantSQLiteRepository.Instance.GetInt("Special_HeroDungeon_Open_Rank", 0));
		SpecialAreaOpenRankDic.Add(AreaType.Skill, GameConstantSQLiteRepository.Instance.GetInt("Special_SkillDungeon_Open_Rank", 0));
		SpecialAreaOpenRankDic.Add(AreaType.Challenge, GameConstantSQLiteRepository.Instance.GetInt("Special_ChallengeDungeon_Open_Rank", 0));
		SpecialAreaOpenRankDic.Add(AreaType.None, 0);
	}

	public void Init(bool isAvailable, AreaType areaType)
	{
		if (SpecialAreaNameTextIdDic.Count <= 0 || SpecialAreaOpenRankDic.Count <= 0)
		{
			InitDictionary();
		}

		int nameTextId			= 0;
		int openRank			= 0;

		// Types missing from the dictionaries leave the name id and the open rank at 0.
		SpecialAreaNameTextIdDic.TryGetValue(areaType, out nameTextId);
		SpecialAreaOpenRankDic.TryGetValue(areaType, out openRank);

		RequiredRankText.text	= GameData.UITextRepository.Instance.GetText(20106, new string[] { openRank.ToString() });
		// The required-rank marker shows only while the player's rank is below the open rank.
		RequiredRank.SetActive(GamePlayer.Instance.PlayerRank < openRank);

		if (isAvailable)
		{
			AreaName.color		= Color.white;
		}
		else
		{
			AreaName.color		= new Color32(143, 139, 138, 255);
		}

		AreaName.text			= GameData.UITextRepository.Instance.GetText(nameTextId);

		// Clearing first keeps repeated Init calls from stacking click handlers; the delegate
		// calls OnClicked with the type as an int.
		EventTrigger.onClick.Clear();
		EventTrigger.onClick.Add(GameDataUtility.MakeIntParameterEventDelegate(this, "OnClicked", (int)areaType));

		IsForbidden				= GamePlayer.Instance.PVEComponent.IsSpecialAreaTypeForbidden(areaType);

		SetChildObjects();
	}

	private void SetChildObjects()
	{
		// Children are only ever hidden here, never shown again, so a forbidden button stays
		// hidden across later Init calls.
		if (!IsForbidden)
			return;

		for (int childIdx = 0, childCnt = transform.childCount; childIdx < childCnt; ++childIdx)
		{
			Transform child		= transform.GetChild(childIdx);
			child.gameObject.SetActive(!IsForbidden);
		}
	}
	#endregion

	#region events
	public void OnClicked(int areaType)
	{
		if (IsForbidden)
		{
			SceneManager.Instance.ShowConfirmPopup(10604, string.Empty, string.Empty, null);
			return;
		}

		int openRank			= 0;
		var type				= (AreaType)areaType;

		// Reads the dictionary filled in Init; before any Init, the open rank stays 0.
		SpecialAreaOpenRankDic.TryGetValue(type, out openRank);

		if (GamePlayer.Instance.PlayerRank < openRank)
		{
			SceneManager.Instance.ShowConfirmPopup(10602, openRank.ToString(), string.Empty, null);
		}
		else
		{
			SoundEffectManager.Instance.PlayClip(SoundName, true);
			MessagingSystem.Instance.TriggerMessage(new SpecialDungeonClickMessage(type));
		}
	}

	public void OnClickedInformation()
	{
	}
	#endregion
}



/// <summary>
/// Carries the clicked type to SpecialDungeonBackground.
/// </summary>
public class SpecialDungeonClickMessage : BaseMessage
{
	public AreaType areatype;
	public SpecialDungeonClickMessage(AreaType type)
	{
		areatype = type;
	}
}
