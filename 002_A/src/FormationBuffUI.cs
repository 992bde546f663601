/*
 * Panel that lists the formation buffs for a match type, with the player's total buff level and
 * points and an upgrade button per position. Init builds the position-to-row map once from the
 * serialized list, then reads the buff ids for the match type and fills each matching row. A row's
 * button is enabled only when a next level exists and both requirements are met. Clicking either
 * button of a row stores that row's position in a shared field and opens the level-up popup for
 * it. A FormationLevelUpMessage refreshes the rows and replays the level-up effect for the stored
 * position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class FormationBuffUI: MonoBehaviour
{
	[System.Serializable]
	public class FormationBuffDescription
	{
		public FormationBuffPositionType PositionType;
		public UILabel DescriptionText;
		public UILabel ValueText;
		public GameObject Button;
		public GameObject ButtonDisabled;
	}
	
	[SerializeField]
	private UILabel Title;
	
	[SerializeField]
	private UILabel Points;
	
	[SerializeField]
	private List<FormationBuffDescription> BuffDescription;
	
	[SerializeField]
	private GameObject[] LevelUpEffects;
	
	/// <summary>
	/// Kept from the public Init so the parameterless refresh after a level-up reads the same match
	/// type.
	/// </summary>
	private MatchTypes mMatchType;
	
	/// <summary>
	/// Built on the first Init only; Dictionary.Add throws if two serialized rows share a position.
	/// </summary>
	Dictionary<FormationBuffPositionType, FormationBuffDescription> BuffDescriptionDic;
	
	private void Awake()
	{
		// Attached in Awake and detached in OnDestroy, so the handler stays registered for the
		// object's whole lifetime.
		MessagingSystem.Instance.AttachListener(typeof(FormationLevelUpMessage), HandleFormationLevelUp);
	}
	
	private void OnDestroy()
	{
		// The detach is skipped when the messaging singleton is no longer alive.
		if(SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(FormationLevelUpMessage), HandleFormationLevelUp);
		}
	}
	
	private void OnEnable()
	{
		// Effects start hidden each time the panel is enabled, so one from an earlier level-up
		// does not linger.
		for (int i = 0; i < LevelUpEffects.Length; ++i)
		{
			LevelUpEffects[i].SetActive(false);
		}
	}
	
	public void Init(MatchTypes matchType)
	{
		mMatchType = matchType;
		
		if (BuffDescriptionDic == null)
		{
			BuffDescriptionDic = new Dictionary<FormationBuffPositionType, FormationBuffDescription>();

			foreach(FormationBuffDescription unit in BuffDescription)
			{
				BuffDescriptionDic.Add(unit.PositionType, unit);

				unit.DescriptionText.text = string.Empty;
				unit.ValueText.text = string.Empty;
			}	
		}
	
		// Runs on every call, while the map setup above runs only once.
		Init();
	}
	
	void Init()
	{
		if (Title != null)
			Title.text = GameData.UITextRepository.Instance.GetText(10737, GamePlayer.Instance.TotalFormationBuffLevel.ToString());
	
		if (Points != null)
			Points.text = GameData.UITextRepository.Instance.GetText(17043, GamePlayer.Instance.FormationBuffLevelUpPoint.ToString());
	
		SetBuffInformation();
	}
	
	void SetBuffInformation()
	{
		IEnumerable<int> list = GamePlayer.Instance.TeamComponent.GetFormationBuffList(mMatchType);
		
		foreach(int id in list)
		{
			FormationBuff data = FormationBuffRepository.Instance.Find(id);
			
			if (data == null)
			{
				continue;
			}
			
			FormationBuffDescription unit = null;
			
			// Buff ids whose position has no row are skipped.
			if (BuffDescriptionDic.TryGetValue(data.FormationBuffPosition, out unit))
			{
				FormationBuff nextData = FormationBuffRepository.Instance.Find(data.NextId);
				
				int index = (int)data.FormationBuffPosition;
				
				// A NextId of 0 marks the last level, so level 5 with NextId 0 reads " Lv.Max"
				// instead of " Lv.5".
				string levelStrTag = " Lv." + (data.NextId != 0 ? data.FormationBuffLevel.ToString() : "Max");
				
				string descriptionStr = GameData.UITextRepository.Instance.GetText(GlobalConstants.FormationBuffNameTextId[index]) + levelStrTag;
				string valueStr = GameData.UITextRepository.Instance.GetText(GlobalConstants.FormationBuffValueTextId[index], data.BuffValue1.ToString("N0"));
				
				unit.DescriptionText.text = descriptionStr;
				unit.ValueText.text = valueStr;
				
				bool enable = false;
				
				if (nextData != null)
				{
					// Example: a next entry needing total level 12 and cost 5, with a player total
					// of 12 and 7 points, enables the button; a total of 11 disables it.
					enable = nextData.FormationTotalLevel <= GamePlayer.Instance.TotalFormationBuffLevel && data.CostAmount <= GamePlayer.Instance.FormationBuffLevelUpPoint;
				}
				else
				{
					enable = false;
				}
				
				if (unit.Button != null)
				{
					unit.Button.SetActive(enable);
				}
				
				if (unit.ButtonDisabled != null)
				{
					unit.ButtonDisabled.SetActive(!enable);
				}
			}
		}
	}
	
	/// <summary>
	/// Written by OnClickUpgrade and read by the popup callback and by PlayLevelUpEffectCoroutine,
	/// so the effect plays for the position whose upgrade was opened last.
	/// </summary>
	FormationBuffPositionType type;
	
	
	public void OnClickUpgrade()
	{
		if (UIButton.current != null)
		{
			foreach(FormationBuffDescription button in BuffDescription)
			{
				// Matching against the disabled button too means the popup opens even when the
				// requirements are not met.
				if (UIButton.current.gameObject == button.Button || UIButton.current.gameObject == button.ButtonDisabled)
				{
					type = button.PositionType;
					
					SceneManager.Instance.ShowPopup<FormationBuffLevelUpPopup>(PopupType.FormationLevelUp, delegate(FormationBuffLevelUpPopup popup)
					{
						if (popup != null)
							popup.Init(type);
					});
					
					break;
				}
			}
		}
	}
	
	IEnumerator PlayLevelUpEffectCoroutine()
	{
		// Effects are indexed by position value minus one, so LevelUpEffects[0] belongs to
		// position value 1; turning it off and waiting a frame makes the later SetActive(true)
		// enable it afresh even if it was still on.
		LevelUpEffects[(int)type - 1].SetActive(false);
		
		yield return new WaitForEndOfFrame();
		
		LevelUpEffects[(int)type - 1].SetActive(true);
	}

	#region work for formation
	bool HandleFormationLevelUp(BaseMessage msg)
	{
		var formationMsg = msg as FormationLevelUpMessage;
		if (formationMsg != null)
		{
			Init();

			StartCoroutine(PlayLevelUpEffectCoroutine());
			
			// Returns true only for a FormationLevelUpMessage; any other message returns false.
			return true;
		}
		
		return false;
	}
	#endregion // work for formation end
	
}
