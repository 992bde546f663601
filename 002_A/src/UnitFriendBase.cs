using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 친구 목록에서 사용하는 유닛입니다.
/// </summary>
public class UnitFriendBase : MonoBehaviour
{
	[SerializeField]
	UISprite LeagueGradeSpr;

	[SerializeField]
	UILabel LeagueGradeName;

	[SerializeField]
	ProfileThumb PlayerThumbnail;

	[SerializeField]
	UILabel PlayerRank;

	[SerializeField]
	UILabel PlayerName;

	[SerializeField]
	protected UILabel LastConnectLabel;

	[SerializeField]
	Transform TweenRoot;

	[SerializeField]
	TweenPosition PositionTweener;

	[SerializeField]
	TweenAlpha AlphaTweener;

	public UILabel RemoveLabel;

	//친구의 AccountNo
	public int FriendAccountNo = 0;

	System.DateTime LastConnectTime { get; set; }

	/// <summary>
	/// 스크롤 뷰에 사용된 UIDragScrollView들을 전부 넣어주세요.
	/// </summary>
	[SerializeField]
	List<UIDragScrollView> DragScrollViewList = new List<UIDragScrollView>();

	float Interval = 1.0f;
	float PrevUpdate = 0f;

	/// <summary>
	/// 호출 X.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// 1초에 한번씩 컨텐츠를 업데이트 합니다.
	/// </summary>
	void Update()
	{
		// Throttles refreshes to roughly one per Interval (1 second); PrevUpdate is reset inside
		// UpdateContents, so any direct call also restarts the wait.
		if (PrevUpdate + Interval >= Time.time)
		{
			return;
		}

		UpdateContents();
	}

	/// <summary>
	/// 친구 기본 초기화.
	/// </summary>
	/// <param name="info">친구 정보</param>
	public void InitFriendBase(FriendInfo info, UIScrollView view)
	{
		// 이미 fromPool로 false일 것.
		if (info == null)
		{
			gameObject.SetActive(false);
			return;
		}

		// Units are reused, so a row hidden by a previous null init must be switched back on here.
		gameObject.SetActive(true);

		//서버 시간 저장
		LastConnectTime = info.LastConnectServerDateTime;

		SetLeagueGrade(info);
		SetPlayerThumb(info);
		SetPlayerInfo(info);
		// Runs before SetLabelBelow so the elapsed-time label and button state are current on the
		// first frame instead of after the first interval.
		UpdateContents();

		SetLabelBelow();

		// The object name starts with LastConnect and then AccountNo, so rows sorted by name group
		// by last login; AccountNo keeps names distinct.
		name = string.Format("Friend_{0}_{1}", info.LastConnect, info.AccountNo);
		FriendAccountNo = info.AccountNo;

		// Reattaches the drag handlers to the current scroll view and re-enables colliders that a
		// previous remove/accept animation switched off.
		SetUIDragScrollViews(view);
		EnableDragScrollViewColliders(true);

		// Resets the slide/fade tweens and leaves them disabled, so a reused row shows at its rest
		// position and full alpha.
		NGUIService.ResetTweens(TweenRoot);
		EnableTweens(false);
	}

	void EnableTweens(bool bEnable)
	{
		if (PositionTweener)
		{
			PositionTweener.enabled = bEnable;
		}

		if (AlphaTweener)
		{
			AlphaTweener.enabled = bEnable;
		}
	}

	/// <summary>
	/// UIDragScrollView를 Unit에 뿌려주기.
	/// </summary>
	/// <param name="view">연결시킬 UIScrollView</param>
	void SetUIDragScrollViews(UIScrollView view)
	{
		for (int i = 0; i < DragScrollViewList.Count; i++)
		{
			if (DragScrollViewList[i] == null)
			{
				continue;
			}

			DragScrollViewList[i].scrollView	= view;
		}
	}

	/// <summary>
	/// UIDragScrollView를 On/Off 합니다.
	/// </summary>
	/// <param name="bEnable">On/Off</param>
	public void EnableDragScrollViewColliders(bool bEnable)
	{
		for (int i = 0; i < DragScrollViewList.Count; i++)
		{
			if (DragScrollViewList[i] == null)
			{
				continue;
			}

			// Assumes each listed UIDragScrollView has a Collider; a missing one throws here.
			DragScrollViewList[i].GetComponent<Collider>().enabled	= bEnable;
		}
	}

	/// <summary>
	/// 리그 등급 이미지를 설정합니다.
	/// </summary>
	/// <param name="info">Info</param>
	void SetLeagueGrade(FriendInfo info)
	{
		NGUIService.SetLeagueGradeFrame(LeagueGradeSpr, info.LeagueGrade);

		if (LeagueGradeName)
		{
			// 자릿수 상관없이 랭크는 최대 3000이면 4자리 수는 표현하지 않아도 된다 하여 뺌.
			NGUIService.SetLeagueGradeText(LeagueGradeName, info.LeagueGrade, "{0}");
		}
	}

	/// <summary>
	/// Player의 Profile 썸네일 설정.
	/// </summary>
	/// <param name="info">
	/// Info
	/// - AccountNo: 유저의 AccountNo.
	/// - ProfileImageUrl: Url
	/// - HeroID: EHero로 형변환 해야 함.
	/// </param>
	void SetPlayerThumb(FriendInfo info)
	{
		if (PlayerThumbnail == null)
		{
			return;
		}

		// A custom profile image wins; the hero portrait is only the fallback when no URL is set.
		if (string.IsNullOrEmpty(info.ProfileImageURL) == false)
		{
			PlayerThumbnail.SetUrlThumb(info.AccountNo, info.ProfileImageURL, false, false);
		}
		else
		{
			PlayerThumbnail.SetHeroThumb(info.AccountNo, info.ThumbnailHeroId, false);
		}
	}

	void SetPlayerInfo(FriendInfo info)
	{
		if (PlayerRank)
		{
			PlayerRank.text = string.Format(GameData.UITextRepository.Instance.GetText(80000), info.Rank);
		}

		if (PlayerName)
		{
			PlayerName.text = info.UserName;
		}
	}

	void UpdateLastConnectLabel()
	{
		if (LastConnectLabel == null)
		{
			return;
		}

		// Both times are server times, so the device clock does not affect the shown elapsed time.
		System.TimeSpan ServerSpan = GamePlayer.Instance.serverTime - LastConnectTime;
		LastConnectLabel.text = GameDataUtility.GetLeftTimeString(ServerSpan, false, true);
	}

	public virtual void UpdateContents()
	{
		PrevUpdate = Time.time;
		UpdateLastConnectLabel();
	}

	public void OnButtonRemove()
	{
		SceneManager.Instance.ShowNetLoading(true);

		SendManager.SendFriendRemove(FriendAccountNo);
	}

	/// <summary>
	/// 친구 삭제에 대한 응답을 받았을 때 서버에서 받은 AccountNo로 이 친구를 지울 수 있는가를 판단합니다.
	/// 지워져도 된다면, true.
	/// </summary>
	/// <param name="accountNo">AccountNo</param>
	/// <returns>bool</returns>
	public virtual bool TryRemoveFriend(int accountNo)
	{
		// The animation and collider shutdown run only for the row whose account number matches;
		// the return value says whether this row is the one to drop.
		if (accountNo != FriendAccountNo)
		{
			return false;
		}

		PlayTween();
		EnableDragScrollViewColliders(false);
		return true;
	}

	/// <summary>
	/// Remove 레이블을 셋팅합니다.
	/// </summary>
	public virtual void SetLabelBelow()
	{
		if (RemoveLabel)
		{
			RemoveLabel.text = GameData.UITextRepository.Instance.GetText(80052);
		}
	}

	/// <summary>
	/// Moves the item to the left or right and fades it out.
	/// </summary>
	public void PlayTween(bool toLeft = true)
	{
		if (PositionTweener)
		{
			PositionTweener.from = Vector3.zero;
			// Slides 1200 units sideways from the rest position, far enough to leave the list area
			// while the alpha goes from 1 to 0.
			PositionTweener.to = new Vector3(toLeft ? -1200 : 1200, 0, 0);
		}

		if (AlphaTweener)
		{
			AlphaTweener.from = 1;
			AlphaTweener.to = 0;
		}

		EnableTweens(true);
	}
}
