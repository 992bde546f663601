/*
 * Shows the daily attendance list with its reward cells and a side area of upturn heroes. If the
 * attendance data is already synced, Init sizes a pool of day cells from a prefab to match the
 * list, fills them in list order, marks the last cell and today's cell, and lays out the grid. If
 * the data is not synced, Init shows the network loading overlay and requests the list; Update
 * then polls every frame and runs Init again once sync completes. Hide does not close the popup
 * while today's reward is unclaimed; it requests the reward instead.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

/// <summary>
/// 출석 팝업
/// </summary>
public class DailyAttendancePopup : PanelBase
{
	[SerializeField]
	private UIEventTrigger				InsideFrameEventHandler;
	[SerializeField]
	private UIGrid						grid;
	[SerializeField]
	private UIScrollView				scrollView;
	[SerializeField]
	private DailyAttendanceUpturnHero[]	UpturnHeroes;
	[SerializeField]
	private GameObject					DailyAttendanceObj;
	[SerializeField]
	private GameObject					UpTurnHeroesObj;
	[SerializeField]
	private TextWithIconAligned			InfoText;

	/// <summary>
	/// Pool of day cells that only grows, so cells are reused across Init calls; the code reaches
	/// the cell for a given day at index day - 1.
	/// </summary>
	private readonly List<DailyAttendanceUnit> dailyAttendanceUnits = new List<DailyAttendanceUnit>();

	[SerializeField]
	GameObject	dailyAttendanceUnit;

	/// <summary>
	/// Set only when Init had to request the list, and cleared once the cells are filled, so Update
	/// re-runs Init exactly once per request.
	/// </summary>
	bool waitForSync = false;

	/// <summary>
	/// Kept so that the Init call repeated from Update, and the later Hide, use the value passed by
	/// the first caller.
	/// </summary>
	bool ShowNextPopup = false;

	void Awake()
	{
		InfoText.Init(0f, 0f, GameData.UITextRepository.Instance.GetText(18002), false);
	}

	public void Init(bool bShowNextPopup)
	{
		ShowNextPopup = bShowNextPopup;

		// Once today's reward is taken, the click handlers on the inner frame trigger are removed,
		// so clicks there no longer fire them.
		bool received = GamePlayer.Instance.DailyAttendanceComponent.IsReceivedToday();
		if (received)
		{
			//트리거 이벤트핸들러를 지운다.
			InsideFrameEventHandler.onClick.Clear();
		}

		if (GamePlayer.Instance.DailyAttendanceComponent.isSyncComplete)
		{
			// Creates only the missing cells: with 3 pooled cells and 7 entries, 4 are added and
			// the first 3 are reused.
			if (dailyAttendanceUnits.Count < GamePlayer.Instance.DailyAttendanceComponent.DailyAttendanceList.Count)
			{
				int iCreateSize = GamePlayer.Instance.DailyAttendanceComponent.DailyAttendanceList.Count - dailyAttendanceUnits.Count;

				for (int i = 0; i < iCreateSize; i++ )
				{
					GameObject unit = NGUITools.AddChild(grid.gameObject, dailyAttendanceUnit);
					if (unit != null)
					{
						DailyAttendanceUnit itemScript = unit.GetComponent<DailyAttendanceUnit>();
						if (itemScript != null)
						{
							dailyAttendanceUnits.Add(itemScript);
						}
					}
				}
			}
			
			// Cleared before the cells are filled so that the next Update does not call Init
			// again.
			waitForSync = false;

			int index = 0;
			foreach (DailyAttendance info in GamePlayer.Instance.DailyAttendanceComponent.DailyAttendanceList)
			{
				DailyAttendanceUnit unit = dailyAttendanceUnits[index];

				unit.gameObject.SetActive(true);
				unit.Init(info, scrollView.gameObject);

				index++;
			}


			// The last pooled cell gets the last-day frame and colors; Init on each cell turns
			// that frame off first, so this must run after the loop.
			dailyAttendanceUnits[dailyAttendanceUnits.Count - 1].SetLastDay();

			// Repositioning runs after the cells are activated, so the grid lays out the full set;
			// ResetPosition then returns the scroll view to its start.
			if(grid)
				grid.Reposition();

			if (scrollView)
				scrollView.ResetPosition();
			
		}
		else
		{
			// Update later hides this loading overlay and re-runs Init when isSyncComplete turns
			// true.
			waitForSync = true;
			SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
			SendManager.SendEventDailyAttendanceList();
		}


		// Runs on both branches; while waiting for sync the pool may still be short, and the range
		// check in SetTodayReward then skips the highlight until Init runs again.
		SetTodayReward();


		// 승급 영웅
		InitUpturnHeroes();
	}

	/// <summary>
	/// Static entry point that finds the popup in the scene; it does nothing when no popup instance
	/// exists.
	/// </summary>
	public static void RefreshReceived(int day)
	{
		DailyAttendancePopup daPopup = FindObjectOfType<DailyAttendancePopup>();
		if (daPopup != null)
		{
			daPopup.RefreshReceivedElement(day);
		}
	}

	/// <summary>
	/// Day(-1)번째에 SetReceive()를 한다.
	/// </summary>
	/// <param name="day"></param>
	public void RefreshReceivedElement(int day)
	{
		// day is 1-based; day 3 needs at least 3 cells and animates index 2. The click handlers
		// are cleared even when the day is out of range.
		if (dailyAttendanceUnits.Count > day - 1)
		{
			//사운드를 여기서 한번만 플레이하자
			SoundEffectManager.Instance.PlayClip("sfx_daily", true);
			
			dailyAttendanceUnits[day - 1].AnimateReceiveCheck();
		}

		// 리셋 이벤트 핸들러
		InsideFrameEventHandler.onClick.Clear();
	}

	void Update()
	{
		// Polled every frame and runs only while a list request is pending.
		if (waitForSync == true && GamePlayer.Instance.DailyAttendanceComponent.isSyncComplete == true)
		{
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			Init(ShowNextPopup);
		}
	}

	void SetTodayReward()
	{

		DailyAttendance todayReward = GamePlayer.Instance.DailyAttendanceComponent.GetTodayReward();
		if (todayReward != null)
		{
			string itemName = string.Empty;
			// The reward name is resolved by kind: one kind through the currency name lookup,
			// another through the item repository, and all others through the common object table
			// keyed by the (Kind, ObjectId) pair.
			if(todayReward.Kind == 2)
			{
				itemName = GameDataUtility.GetItemName((int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, todayReward.ObjectId);
			}
			else if (todayReward.Kind == 6)
			{
				VALMEBEX.GameLogic.Data.ItemData itemData;
				if (VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.TryGetValue(todayReward.ObjectId, out itemData))
				{
					itemName = itemData.LocalEquipName;
				}
			}
			else
			{
				CommonObjectTableCSV csvCommon;
				if (Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.TryGetValue(new KeyValuePair<int, int>(todayReward.Kind, todayReward.ObjectId), out csvCommon))
				{
					itemName = csvCommon.Name;
				}
			}
		}

		// Highlights today only when its day lies between 1 and the pool size; day 5 with 7 cells
		// marks index 4.
		if (todayReward != null && todayReward.day > 0 && dailyAttendanceUnits.Count >= todayReward.day)
		{
			dailyAttendanceUnits[todayReward.day - 1].SetToday();	
		}
	}

	private void InitUpturnHeroes()
	{
		// With no slots assigned, the hero area is left exactly as it is.
		if (UpturnHeroes == null)
		{
			return;
		}

		List<UpturnHero> upturnHeroList = new List<UpturnHero>(GamePlayer.Instance.UpturnHeroComponent.GetUpturnHeroList());
		int validCnt = 0;

		for (int i = 0; i < UpturnHeroes.Length; i++)
		{
			if (UpturnHeroes[i] == null)
			{
				continue;
			}

			// Slot i shows hero i only when that entry exists and has a HeroId above 0; with 3
			// slots and 2 valid heroes, slots 0 and 1 show and slot 2 is hidden.
			if (i < upturnHeroList.Count && upturnHeroList[i].HeroId > 0)
			{
				UpturnHeroes[i].SetUpturnHero(upturnHeroList[i]);
				++validCnt;
			}
			else
			{
				UpturnHeroes[i].SetUpturnHero(null);
			}
		}

		// When no slot shows a hero, the hero area is hidden and the attendance block is shifted
		// to local x = 200 to fill the space.
		if (validCnt == 0)
		{
			// 승급 영웅 영역을 숨기고 출석에 대한 개체의 위치를 재조정 한다.
			UpTurnHeroesObj.SetActive(false);
			var vec = new Vector3(200.0f, 0.0f, 0.0f);
			DailyAttendanceObj.transform.localPosition = vec;
		}
	}

	public override void Hide()
	{
		// While today's reward is unclaimed, closing becomes a reward request and the popup stays
		// open.
		if (GamePlayer.Instance.DailyAttendanceComponent.IsReceivedToday() == false)
		{
			GamePlayer.Instance.DailyAttendanceComponent.RequestDailyAttendanceReward();
		}
		else
		{
			if (TutorialManager.Instance.IsMainPopupFlagEnabled(TutorialManager.MainPopupFlag.DailyAttendance))
			{
				TutorialManager.Instance.SetMainPopupFlag(TutorialManager.MainPopupFlag.DailyAttendance, false);
			}

			// The panel is hidden before the main popup message is triggered, so the next popup
			// opens after this one has closed.
			base.Hide();

			if (ShowNextPopup)
			{
				SceneMainPopupMessage msg = new SceneMainPopupMessage();
				MessagingSystem.Instance.TriggerMessage(msg);
			}
		}
	}
	
}
