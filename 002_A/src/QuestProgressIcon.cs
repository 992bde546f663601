/*
 * Shows one milestone box: it looks up the mission at SortingOrder, shows the name of its first
 * reward in grade colour, shows a chapter label, and picks an opened or default box sprite
 * depending on whether the player's record of that mission is marked as rewarded. SetOrder
 * reassigns the milestone and refreshes.
 */
using UnityEngine;

public class QuestProgressIcon : MonoBehaviour
{
	[SerializeField]
	int			SortingOrder;

	[SerializeField]
	UILabel		TargetChapter;

	[SerializeField]
	UILabel		ItemName;

	[SerializeField]
	UISprite	Icon;
	[SerializeField]
	int			IconOrder;

	[SerializeField]
	GameObject	NotiEffect;

	CommonItemObject Reward { get; set; }

	public void Refresh()
	{
		MissionTable	table	= MissionCSVRepository.Instance.GetSortingMissionTable(SortingOrder);

		SetItemName(table);
		SetChapterLabel(SortingOrder);

		MissionInfo	info;
		// TryGetValue leaves info null when the player has no entry, which falls through to the
		// default sprite.
		GamePlayer.Instance.MissionComponent.QuestMissionDic.TryGetValue(table.MissionId, out info);
		SetIcon(info);
	}

	void SetItemName(MissionTable table)
	{
		// Cleared first so Reward stays null whenever no name is shown.
		Reward	= null;

		if(table.RewardList != null && table.RewardList.Count > 0)
		{
			CommonObjectTableCSV	data	= Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(table.RewardList[0].Kind, (int)table.RewardList[0].ObjectId);
			if(data != null)
			{
				Reward				= table.RewardList[0];
				ItemName.text		= data.Name;
				// Grades start at 1, so grade 1 takes the first colour in GradeColor.
				ItemName.color		= GlobalConstants.GradeColor[data.Grade - 1];
			}
			else
			{
				ItemName.text	= string.Empty;
			}
		}
		else 
		{
			ItemName.text	= string.Empty;
		}
	}

	void SetChapterLabel(int sorting)
	{
		TargetChapter.text = string.Format(GameData.UITextRepository.Instance.GetText(70111), sorting);
	}

	void SetIcon(MissionInfo info)
	{
		// IconOrder picks the box art; for example, 3 gives the BoxGrade3 sprite in its opened or
		// default form.
		string spriteName = info != null && info.IsReward ? string.Format("CBT_Icon/BoxGrade{0}_Opne", IconOrder) : string.Format("CBT_Icon/BoxGrade{0}_Default", IconOrder);
		NGUIService.SetUISprite("NewGameUI", spriteName, Icon, true);
	}

	void SetEffect(MissionInfo info)
	{
		if(NotiEffect != null)
		{
			NotiEffect.SetActive(info == null || (info != null && !info.IsReward));
		}
	}

	public void SetOrder(int order)
	{
		SortingOrder = order;
		Refresh();
	}
}
