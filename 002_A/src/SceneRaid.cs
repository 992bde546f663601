/*
 * Drives the raid scene through the messaging system. The message classes carry a raid id, a group
 * key or boss hit points, and SceneRaid attaches one handler per type in Awake and detaches them
 * in OnDestroy. Opening a group selects its current raid: training raids open the detail panel at
 * once, while others send a raid info request first. Starting a raid likewise skips the server for
 * training raids and otherwise sends a status request. The RaidStartMessage handler then stores
 * boss HP and starts the raid. Update polls for post-battle raid info, and the selected raid
 * number is kept on GamePlayer.
 */
using UnityEngine;

using DG.Tweening;
using VALMEBEX.GameLogic.Data;

//--------------------------------------------------------------
// Message for network service
//--------------------------------------------------------------
class RaidRefreshInfoMessage : BaseMessage
{
	public RaidRefreshInfoMessage(int raidId) { RaidId = raidId; }
	public int RaidId { get; private set; }
}

class RaidShowDetailMessage : BaseMessage
{
	public RaidShowDetailMessage(string groupKey) { GroupKey = groupKey; }
	public string GroupKey { get; private set; }
}

class RaidRequestStartMessage : BaseMessage
{
	public RaidRequestStartMessage(int raidId) { RaidId = raidId; }
	public int RaidId { get; private set; }
}

class RaidStartMessage : BaseMessage
{
	public RaidStartMessage(long hp) { BossHitPoint = hp; }
	public long BossHitPoint { get; private set; }
}

class RaidUpdateListMessage : BaseMessage
{
	public RaidUpdateListMessage() { }
}
//--------------------------------------------------------------

public class SceneRaid : SceneBase
{
	/// <summary>
	/// Stored on GamePlayer rather than here, so the value is shared with anything else reading
	/// selectedRaidNo.
	/// </summary>
	public int SelectedRaidNo
	{
		get { return GamePlayer.Instance.selectedRaidNo; }
		set { GamePlayer.Instance.selectedRaidNo = value; }
	}

	[SerializeField]
	private RaidGroupListPanel raidListPanel;
	
	[SerializeField]
	private RaidDetailPanel raidDetailPanel;

	[SerializeField]
	RaidRankRewardInfoPanel raidRankRewardInfoPanel;

	[SerializeField]
	UITexture BackgroundTexture;


	bool isListUpdated;
	/// <summary>
	/// Set when post-battle raid info arrives; it makes the next back press from the detail panel
	/// request a fresh raid list once.
	/// </summary>
	bool isReturnedAfterBattle;
	[SerializeField]
	private string BackgroundTexturePath = "Textures/Background/BG_Raid";

	void Awake()
	{
		// Detaching in OnDestroy works because new delegates to the same method and instance
		// compare equal.
		MessagingSystem.Instance.AttachListener(typeof(RaidRefreshInfoMessage), new MessageHandlerDelegate(HandleRaidRefreshInfoMessage));
		MessagingSystem.Instance.AttachListener(typeof(RaidShowDetailMessage), new MessageHandlerDelegate(HandleRaidShowDetailMessage));
		MessagingSystem.Instance.AttachListener(typeof(RaidRequestStartMessage), new MessageHandlerDelegate(HandleRaidRequestStartMessage));
		MessagingSystem.Instance.AttachListener(typeof(RaidStartMessage), new MessageHandlerDelegate(HandleRaidStartMessage));
		MessagingSystem.Instance.AttachListener(typeof(RaidUpdateListMessage), new MessageHandlerDelegate(HandleRaidUpdateListMessage));

		TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[] { TapjoyManager.PlacementEnum.EnterRaid });
	}

    // Use this for initialization
    protected override void Start()
    {
        base.InitScene();
        CommonUIManager.Instance.ShowTopAccountPanel();
		
		isListUpdated = false;
        isReturnedAfterBattle = false;

		// The detail panel starts hidden; the list is shown at the end of Start.
		raidDetailPanel.gameObject.SetActive(false);

        UpdateRaidInfoByTargetNo();

        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
        {
            TutorialManager.Instance.ProcessTutorial();
        }
        else if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
        {
            TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
        }

        SoundEffectManager.Instance.PlayBGM();

		if (raidRankRewardInfoPanel)
		{
			raidRankRewardInfoPanel.CloseRaidRankInfoPanel();
		}

		UpdateRaidList();
    }

    void Update()
    {
        UpdateRaidInfoAfterBattle();
    }

    void OnDestroy()
    {
        // Detaching is skipped when the messaging singleton is no longer alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
			MessagingSystem.Instance.DetachListener(typeof(RaidRefreshInfoMessage), new MessageHandlerDelegate(HandleRaidRefreshInfoMessage));
			MessagingSystem.Instance.DetachListener(typeof(RaidShowDetailMessage), new MessageHandlerDelegate(HandleRaidShowDetailMessage));
			MessagingSystem.Instance.DetachListener(typeof(RaidRequestStartMessage), new MessageHandlerDelegate(HandleRaidRequestStartMessage));
			MessagingSystem.Instance.DetachListener(typeof(RaidStartMessage), new MessageHandlerDelegate(HandleRaidStartMessage));
			MessagingSystem.Instance.DetachListener(typeof(RaidUpdateListMessage), new MessageHandlerDelegate(HandleRaidUpdateListMessage));
		}

		TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[] { TapjoyManager.PlacementEnum.ExitRaid });
	}

    protected override void OnBackButtonPressed()
    {
        // Hardware back takes the same path as the on-screen back button, with no sender.
        MsgHandle(null, "Btn_Back");
    }
    
	private void LoadBgTexture()
	{
		if (BackgroundTexture == null || string.IsNullOrEmpty(BackgroundTexturePath))
		{
			return;
		}

		BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>(BackgroundTexturePath);
	}

	/// <summary>
	/// Each cast-based handler returns false when the message is not its type, and true once
	/// handled.
	/// </summary>
	bool HandleRaidRefreshInfoMessage(BaseMessage msg)
	{
		var refreshInfo = msg as RaidRefreshInfoMessage;
		if (refreshInfo != null)
		{
			OnReceiveRaidInfo(refreshInfo.RaidId);
			return true;
		}
		return false;
	}

	bool HandleRaidShowDetailMessage(BaseMessage msg)
	{
		var showDetail = msg as RaidShowDetailMessage;
		if (showDetail != null)
		{
			ShowRaidDetail(showDetail.GroupKey);
			return true;
		}
		return false;
	}

	bool HandleRaidRequestStartMessage(BaseMessage msg)
	{
		var requestStart = msg as RaidRequestStartMessage;
		if (requestStart != null)
		{
			RequestStart(requestStart.RaidId);
			return true;
		}
		return false;
	}

	bool HandleRaidStartMessage(BaseMessage msg)
	{
		var start = msg as RaidStartMessage;
		if (start != null)
		{
			OnRaidStatus(start.BossHitPoint);
			return true;
		}
		return false;
	}

	bool HandleRaidUpdateListMessage(BaseMessage msg)
	{
		// The message carries nothing; receiving this type alone redisplays the list.
		UpdateRaidList();
		return true;
	}

	void OnReceiveRaidInfo(int raidNo) //Raid 상세 정보 수신 시
	{
		SelectedRaidNo = raidNo;
		RefreshRaidInfo();
	}
	
	void ShowRaidDetail(string groupKey)
	{
		RaidGroupInfo groupInfo = GamePlayer.Instance.RaidComponent.GetRaidGroupByKey(groupKey);
		if(groupInfo != null)
		{
			// Selected before branching, so both the server request and the training path use the
			// group's current raid.
			SelectedRaidNo = groupInfo.GetCurrentRaidNo();

			if (!groupInfo.IsTrainingRaid)
			{
				SceneManager.Instance.ShowNetLoading(true, false);
				SendManager.SendRaidInfo(SelectedRaidNo);
			}
			else
			{
				raidListPanel.gameObject.SetActive(false);
				raidDetailPanel.Init(SelectedRaidNo, groupInfo.IsTrainingRaid);
			}
		}
	}
	

	void OnRaidStatus(long bossHP) //Raid 상세 정보의 Status 갱신 (돌입 가능 여부 확인 후 go)
	{
		GamePlayer.Instance.RaidComponent.UpdateRaidHP(SelectedRaidNo, bossHP);
		GamePlayer.Instance.StartRaid(SelectedRaidNo);
    }

	void RequestStart(int raidNo) //돌입 요청
	{
		// The selection changes only after CanBattle passes.
		if (CanBattle(raidNo))
		{
			SelectedRaidNo = raidNo;

			//돌입 요청은 트레이닝 맵에는 없으므로, true로 바로 치환.....
			RaidGroupInfo groupInfo = GamePlayer.Instance.RaidComponent.GetRaidGroupByRaidNo(SelectedRaidNo);
			// Training raids start immediately without asking the server.
			if (groupInfo.IsTrainingRaid) //트레이닝 맵일 경우, 즉시 입장. 서버에 정보 요청 안함
			{
				GamePlayer.Instance.StartRaid(SelectedRaidNo);
			}
			else
			{
                TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.Raid, GamePlayer.Instance.PlayerRank.ToString(), "입장;" + TapjoyManager.GetCommonInfoString(false));
                SceneManager.Instance.ShowNetLoading(true, false);
				SendManager.SendRaidStatus(raidNo);
			}
		}
	}

	public void MsgClicked()
	{
		// The touched object's name is the command, so only buttons named Btn_Back or
		// ButtonRankingRewards have an effect.
		string msg = UICamera.currentTouch.current.name;
		MsgHandle(UICamera.currentTouch.current, msg);
	}

	public void MsgHandle(GameObject sender, string msg)
	{
		// Back closes the innermost open layer. The rank panel goes first, then the detail panel,
		// which returns to the list. Otherwise the scene goes to the previous scene.
		if (msg == "Btn_Back")
		{
			if (raidRankRewardInfoPanel && raidRankRewardInfoPanel.isActiveAndEnabled)
			{
				raidRankRewardInfoPanel.CloseRaidRankInfoPanel();
			}
			else
			if (raidDetailPanel && raidDetailPanel.isActiveAndEnabled)
			{
				isListUpdated = false;
				if (isReturnedAfterBattle)
				{
					SendManager.SendRaidList();
					isReturnedAfterBattle = false;
				}
				SoundEffectManager.Instance.PlayClip("sfx_click_closepopup", true);
				raidDetailPanel.gameObject.SetActive(false);
				ShowRaidListPanel();
			}
			else
			{
				SoundEffectManager.Instance.PlayClip("sfx_click_back", true);
				SceneManager.Instance.GoPrevScene();
			}
		}
		else if (msg == "ButtonRankingRewards")
		{
			if (raidRankRewardInfoPanel)
				raidRankRewardInfoPanel.ShowRaidRankInfoPanel(SelectedRaidNo);
		}
	}
	
	void UpdateRaidList()
	{
		// The flag becomes true only once raid sync is complete; the list is shown either way.
		if (isListUpdated == false && GamePlayer.Instance.RaidComponent.IsSyncComplete)
		{
			isListUpdated = true;
		}

		ShowRaidListPanel();
	}

	void ShowRaidListPanel()
	{
		raidListPanel.gameObject.SetActive(true);
		raidListPanel.Init();
	}

	void UpdateRaidInfoAfterBattle()
	{
		if (GamePlayer.Instance.RaidComponent.updatedRaidInfo != null)
		{
			OnRaidInfoUpdate();
		}
	}

	void UpdateRaidInfoByTargetNo()
	{
		// int.MinValue means no target; resetting it after the request makes the request happen
		// only once.
		if (GamePlayer.Instance.RaidComponent.TargetRaidId != int.MinValue)
		{
			SceneManager.Instance.ShowNetLoading(true, false);
			SendManager.SendRaidInfo(GamePlayer.Instance.RaidComponent.TargetRaidId);
			GamePlayer.Instance.RaidComponent.TargetRaidId = int.MinValue;
		}		
	}

	public void RefreshRaidInfo()
	{
		raidListPanel.gameObject.SetActive(false);
		if (raidDetailPanel)
		{
			raidDetailPanel.Init(SelectedRaidNo, false);
		}
	}

	void OnRaidInfoUpdate()
	{
		// Marks that a battle result came back and clears the list flag, so the next
		// UpdateRaidList sets it again.
		isReturnedAfterBattle = true;

		GamePlayer.Instance.RaidComponent.UpdateRaidInfo();

		isListUpdated = false;
	}

	bool CanBattle(int raidNo)
	{
		return GamePlayer.Instance.RaidComponent.CanBattle(raidNo);
	}
}

//--------------------------------------------------------------
//	Message for async battle process
//--------------------------------------------------------------
class RefreshRaidBattleMessage : BaseMessage
{
	/// <summary>
	/// Carries no data; its type alone is the signal.
	/// </summary>
	public RefreshRaidBattleMessage() {}
}
//--------------------------------------------------------------
