/*
 * Shows progress toward the next milestone quest. TargetOrderList holds milestone sorting orders,
 * and the first entry at or above the current quest's order becomes the target. The panel shows
 * that target's label, its first reward as either a hero or an item, and a label with the current
 * order and the total quest count. It refreshes when Init is called from QuestPopupUI and when a
 * quest reward message arrives.
 */
using UnityEngine;
using System.Linq;

public class QuestProgressUI : MonoBehaviour
{
	[SerializeField]
	int[]			TargetOrderList;
	int				TargetQuestId;

	[SerializeField]
	GameObject		HeroFrame;
	[SerializeField]
	UISprite		HeroClass;
	[SerializeField]
    UITexture		HeroThumb;

	[SerializeField]
	UISprite		ItemIcon;

	[SerializeField]
	UILabel			QuestTargetLabel;
	[SerializeField]
	UILabel			RewardLabel_Up;
	[SerializeField]
	UILabel			RewardLabel_Down;
	[SerializeField]
	UILabel			ProgressLabel;

	/// <summary>
	/// When the target is the final entry of TargetOrderList, these replace the item's own icon and
	/// name.
	/// </summary>
	[SerializeField]
	int				LastOrderTextId					= 70116;
	[SerializeField]
	string			LastOrderSpriteAtlas			= "ShopUI";
	[SerializeField]
	string			LastOrderSpriteName				= "Shop_GoodsBlueStone_06";

	void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(QuestRewardMessage), HandleQuestRewardMessage);
	}

	void OnDestroy()
	{
		if (MessagingSystem.IsAlive) 
		{
			MessagingSystem.Instance.DetachListener(typeof(QuestRewardMessage), HandleQuestRewardMessage);
		}
	}

	public void Init()
	{
		Refresh();
	}

	void Refresh()
	{
		int			currentQuestId	= (int)GamePlayer.Instance.MissionComponent.CurrentQuestId;
		MissionTable	table		= MissionCSVRepository.Instance.Find(currentQuestId);

		// With no table for the current id, nothing is updated and the labels keep their earlier
		// values.
		if(table != null)
		{
			MissionTable	targetTable	= FindCurrentTargetQuest(table.SortingOrder);

			// True only when the target is the final milestone in the list.
			SetReward(targetTable, targetTable != null && targetTable.SortingOrder == TargetOrderList.Last());
			SetTargetLabel(targetTable);
			SetProgress((int)table.SortingOrder);
		}
	}

	MissionTable FindCurrentTargetQuest(int currentQuestSortingOrder)
	{
		if(TargetOrderList == null || TargetOrderList.Length < 1)	return null;

		MissionTable	table			= null;
		// Picks the first match in array order, so the list is expected to ascend. Example: for
		// {5, 10, 20} and current 7, the target is 10. For current 25, First throws
		// InvalidOperationException.
		int				targetOrder		= TargetOrderList.First(order => order >= currentQuestSortingOrder);

		table = MissionCSVRepository.Instance.GetSortingMissionTable(targetOrder);
		return table;
	}

	void SetTargetLabel(MissionTable table)
	{
		if(table == null)
		{
			QuestTargetLabel.text = string.Empty;
		}
		else
		{
			QuestTargetLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(70200), table.SortingOrder);
		}
	}

	void SetReward(MissionTable table, bool bIsLast)
	{
		if(table == null) return;

		// Only the first reward is shown. Kind 1 takes the hero branch, and each branch hides the
		// other branch's widget.
		if(table.RewardList[0].Kind == 1)
		{
			ItemIcon.gameObject.SetActive(false);
			SetRewardHero(table.RewardList[0].ObjectId);
		}
		else
		{
			HeroFrame.SetActive(false);
			SetRewardItem(table.RewardList[0], bIsLast);
		}
	}

	void SetRewardHero(int heroId)
	{
		HeroClientCSV	heroData	= HeroClientCSVRepository.Instance.Find(heroId);
		SkinClientCSV	skinData	= SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
		VALMEBEX.GameLogic.Data.HeroData				heroInfo	= VALMEBEX.GameLogic.Data.HeroDataRepository.Instance.Find(heroId);

		// All three hero records must exist; otherwise the frame is hidden and both labels are
		// cleared.
		if(heroData != null && skinData != null && heroInfo != null)
		{
			HeroFrame.SetActive(true);

			HeroThumb.mainTexture 	= ResourceWrapper.Load<Texture>(string.Format("Textures/HeroUI/{0}/thumb", skinData.textureDir));
			NGUIService.SetHeroClassUISprite(HeroClass, heroInfo.HeroType, true);

			RewardLabel_Up.text		= heroData.role;
			RewardLabel_Up.color	= Color.white;

			RewardLabel_Down.text	= string.Format(GameData.UITextRepository.Instance.GetText(70201), heroData.localname);
		}
		else
		{
			HeroFrame.SetActive(false);

			RewardLabel_Up.text		= string.Empty;
			RewardLabel_Down.text	= string.Empty;
		}
	}

	void SetRewardItem(CommonItemObject obj, bool bIsLast)
	{
		CommonObjectTableCSV	data	= Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(obj.Kind, (int)obj.ObjectId);
		if(data != null)
		{
			ItemIcon.gameObject.SetActive(true);

			if(bIsLast)
			{
				NGUIService.SetUISprite(LastOrderSpriteAtlas, LastOrderSpriteName, ItemIcon, false);
				RewardLabel_Up.text	= GameData.UITextRepository.Instance.GetText(LastOrderTextId);
			}
			else
			{
				NGUIService.SetUISprite("ItemUI", data.IconName, ItemIcon, false);
				RewardLabel_Up.text	= data.Name;
			}

			// The grade colour of the actual reward is used even when the final-milestone text
			// replaces its name.
			RewardLabel_Up.color	= GlobalConstants.GradeColor[data.Grade - 1];

			string cnt	= string.Empty;
			// An amount of 1 or less shows only the name. For an amount of 3, the name is followed
			// by text 22120 formatted with "3".
			if(obj.Amount > 1)
			{
				cnt = string.Format("{0} {1}", data.Name, GameData.UITextRepository.Instance.GetText(22120, obj.Amount.ToString()));
			}
			else
			{
				cnt = data.Name;
			}

			RewardLabel_Down.text	= string.Format(GameData.UITextRepository.Instance.GetText(70201), cnt);
		}
		else
		{
			ItemIcon.gameObject.SetActive(false);
			RewardLabel_Up.text		= string.Empty;
			RewardLabel_Down.text	= string.Empty;
		}
	}

	void SetProgress(int currentSortingOrder)
	{
		int count = GamePlayer.Instance.MissionComponent.QuestMissionDic.Count;

		// The total is the number of quest entries the player holds, not the number of milestones.
		ProgressLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(70202), currentSortingOrder, count);
	}

	bool HandleQuestRewardMessage(BaseMessage msg)
	{
		QuestRewardMessage data = msg as QuestRewardMessage;
		if(data != null)
		{
			Refresh();
			return true;
		}
		return false;
	}
}
