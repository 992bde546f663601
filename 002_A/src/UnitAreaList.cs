/*
 * Sets up one PvE area entry. On each enable, it decides from the area and event tables whether
 * the entry is visible. If visible, it looks up its child widgets by path and fills in the name,
 * star count and colors, the reward marker, and an event tag. A ReceivePvERewardMessage listener,
 * live from Awake to OnDestroy, refreshes only the reward marker. Touching the entry opens the
 * area via ShowPvEAreaMessage, except for one area blocked during the tutorial. AreaId must be set
 * before the object is enabled, since every lookup keys on it.
 */
using System;
using UnityEngine;

public class UnitAreaList : MonoBehaviour
{
	public int AreaId;
	[SerializeField]
	private UILabel AreaName;
	[SerializeField]
	private UILabel StarCount;
	[SerializeField]
	private UIEventTrigger Trigger;
	[SerializeField]
	private GameObject Lock;
	[SerializeField]
	private GameObject Reward;
	private PVEAreaTable AreaTable;
	/// <summary>
	/// Star label colors: an orange gradient while stars remain, grey-white once all are earned.
	/// The area name greys out when the area is closed.
	/// </summary>
	private Color StarCountTopColor_Progress = new Color(1f, 0.5882353f, 0f);
	private Color StarCountBottomColor_Progress = new Color(0.99215686f, 0.30980393f, 0.007843138f);
	private Color StarCountOutline_Progress = new Color(0.078431375f, 0.08235294f, 0.09019608f);
	private Color StarCountTopColor_Complete = new Color(1f, 1f, 1f);
	private Color StarCountBottomColor_Complete = new Color(0.6431373f, 0.6431373f, 0.6431373f);
	private Color StarCountOutline_Complete = new Color(0.14901961f, 0.14901961f, 0.14901961f);
	private Color AreaNameColor_Open = new Color(1f, 1f, 1f, 1f);
	private Color AreaNameColor_Closed = new Color(0.5f, 0.5f, 0.5f, 1f);
	private AreaEventTagUI EventTagUI;
	/// <summary>
	/// Resource path of the event tag prefab, loaded at most once per entry.
	/// </summary>
	private string EventTagUIPrefPath = "Prefab/UI/Scene/SceneExplore/AreaEventTagUI";

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(ReceivePvERewardMessage), new MessageHandlerDelegate(this.HandleReceivePvERewardMessage));
	}

	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(ReceivePvERewardMessage), new MessageHandlerDelegate(this.HandleReceivePvERewardMessage));
		}
	}

	private bool HandleReceivePvERewardMessage(BaseMessage msg)
	{
		this.SetReward();
		return true;
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		// DecideToActivate may deactivate this object from inside OnEnable; the check below skips
		// setup when that happens.
		this.DecideToActivate();
		if (base.gameObject.activeInHierarchy)
		{
			// Serialized references are overwritten by child lookups. The hierarchy needs name,
			// name/star_count, name/Lock and name/star_count/Star/New, or FindChild returns null
			// and the access throws.
			this.AssignSerializeField();
			this.SetName();
			this.SetStarCount();
			this.SetReward();
			this.InitEventTagUI();
		}
	}

	private void InitEventTagUI()
	{
		// Created only once; later enables reuse the same tag.
		if (this.EventTagUI == null)
		{
			GameObject original = ResourceWrapper.Load<GameObject>(this.EventTagUIPrefPath);
			GameObject gameObject = NGUITools.AddChild(base.gameObject, original);
			this.EventTagUI = gameObject.GetComponent<AreaEventTagUI>();
			this.EventTagUI.SetAreaId(this.AreaId);
		}
	}

	private void DecideToActivate()
	{
		this.AreaTable = GameData.PVEAreaRepository.Instance.Find(this.AreaId);
		if (this.AreaTable != null)
		{
			// Normal areas are always shown; other areas show unless PVEComponent reports them
			// blind.
			base.gameObject.SetActive(this.AreaTable.isNormalArea || !GamePlayer.Instance.PVEComponent.IsAreaBlind(this.AreaTable));
		}
		else
		{
			// With no area row, the id is tried as an event dungeon, whose table fills AreaTable.
			// If none exists, the entry hides.
			base.gameObject.SetActive(GamePlayer.Instance.EventComponent.TryGetEventDungeon(this.AreaId, true, out this.AreaTable));
		}
	}

	private void SetName()
	{
		if (this.AreaName == null)
		{
			return;
		}
		this.AreaName.text = ((this.AreaTable != null) ? this.AreaTable.AreaName : string.Empty);
	}

	private void SetStarCount()
	{
		if (this.StarCount == null)
		{
			return;
		}
		int num;
		int num2;
		GamePlayer.Instance.PVEComponent.GetAreaStars(this.AreaId, out num, out num2);
		// When all stars are earned, text 10209 from UITextRepository replaces the count;
		// otherwise the label reads "num/total", e.g. "12/30". An area with 0 of 0 counts as
		// complete.
		if (num == num2)
		{
			this.StarCount.text = GameData.UITextRepository.Instance.GetText(10209);
			this.StarCount.gradientTop = this.StarCountTopColor_Complete;
			this.StarCount.gradientBottom = this.StarCountBottomColor_Complete;
			this.StarCount.effectColor = this.StarCountOutline_Complete;
		}
		else
		{
			this.StarCount.text = string.Format("{0}/{1}", num, num2);
			this.StarCount.gradientTop = this.StarCountTopColor_Progress;
			this.StarCount.gradientBottom = this.StarCountBottomColor_Progress;
			this.StarCount.effectColor = this.StarCountOutline_Progress;
		}
		// The star label shows only for opened normal areas, and Lock is always hidden here.
		bool flag = GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(this.AreaId);
		this.StarCount.gameObject.SetActive(flag);
		this.Lock.SetActive(false);
		this.AreaName.color = ((!flag) ? this.AreaNameColor_Closed : this.AreaNameColor_Open);
	}

	private void SetReward()
	{
		if (this.Reward == null)
		{
			return;
		}
		this.Reward.SetActive(GamePlayer.Instance.PVEComponent.HasAreaRewardToReceive(this.AreaId));
	}

	private void AssignSerializeField()
	{
		this.AreaName = base.transform.FindChild("name").GetComponent<UILabel>();
		this.StarCount = base.transform.FindChild("name/star_count").GetComponent<UILabel>();
		this.Lock = base.transform.FindChild("name/Lock").gameObject;
		this.Trigger = base.gameObject.GetComponent<UIEventTrigger>();
		// The click handler is added only when none exists, so repeated enables don't register
		// OnTouchSelf twice. The handler is bound by method name, so the string must match the
		// method.
		if (this.Trigger != null && this.Trigger.onClick.Count < 1)
		{
			this.Trigger.onClick.Add(new EventDelegate(this, "OnTouchSelf"));
		}
		this.Reward = base.transform.FindChild("name/star_count/Star/New").gameObject;
	}

	public void OnTouchSelf()
	{
		// While the tutorial runs, area 1002 shows a Korean popup asking the player to collect all
		// 30 stars in area 1, instead of opening.
		if (this.AreaId == 1002 && !TutorialManager.Instance.IsTutorialCompleted())
		{
			SceneManager.Instance.ShowConfirmPopup("튜토리얼 진행중", "1지역에서 별 30개를 모두 획득해 주세요.", null, string.Empty, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null, false, false);
			return;
		}
		MessagingSystem.Instance.TriggerMessage(new ShowPvEAreaMessage(this.AreaId));
	}
}
