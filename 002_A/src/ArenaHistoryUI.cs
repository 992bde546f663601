/*
 * Arena battle history panel. Enabling it shows the network loader and asks the server for
 * history. When ArenaHistoryRefreshMessage arrives, Refresh grows a pool of row objects to at
 * least the entry count. It then fills one row per entry in order, hides the leftover rows, and
 * shows NoEntry when the history is empty. Rows are only hidden, never destroyed, so the pool
 * stays at the largest history size seen.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.GameClient.Script.Network.Handlers;


public class ArenaHistoryUI : PanelBase
{
	[SerializeField]	private GameObject				NoEntry			= null;

	[SerializeField]	private UIScrollView			HistoryScroll	= null;
	[SerializeField]	private UIGrid					HistoryGrid		= null;
	[SerializeField]	private GameObject				HistoryUnitPrefab	= null;

	private List<ArenaHistoryUnitUI>					HistoryUnitList	= new List<ArenaHistoryUnitUI>();


	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(ArenaHistoryRefreshMessage), new MessageHandlerDelegate(HandleArenaHistoryRefreshMessage));
	}
	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive) {
			MessagingSystem.Instance.DetachListener(typeof(ArenaHistoryRefreshMessage), new MessageHandlerDelegate(HandleArenaHistoryRefreshMessage));
		}
	}


	protected override void OnEnable()
	{
		// Base enable logic runs before the history request is sent.
		base.OnEnable();

		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendArenaHistory();
	}
	private bool HandleArenaHistoryRefreshMessage(BaseMessage msg)
	{
		Refresh();
		return true;
	}


	/// <summary>
	/// BuildList must run first so that HistoryUnitList has at least as many rows as there are
	/// history entries before they are indexed.
	/// </summary>
	public void Refresh()
	{
		BuildList();
		List<ArenaBattleHistory>				allHistroy				= GamePlayer.Instance.ArenaComponent.GetArenaBattleHistory();
		NoEntry.gameObject.SetActive(allHistroy.Count == 0);

		int													index				= 0;
		foreach (ArenaBattleHistory history in allHistroy) {
			if (index < allHistroy.Count) {
				HistoryUnitList[ index ].gameObject.SetActive(true);
				HistoryUnitList[ index ].Init(history);
			}
			index++;
		}
		// Rows past the current history are hidden. With 5 pooled rows and 3 entries, rows 3 and 4
		// are hidden.
		for (int i = index; i < HistoryUnitList.Count; ++i) {
			HistoryUnitList[ i ].gameObject.SetActive(false);
		}

		HistoryGrid.Reposition();
		// Scrolls back to the top after the content changes.
		HistoryScroll.ResetPosition();
	}

	private void BuildList()
	{
		List<ArenaBattleHistory>			allHistroy				= GamePlayer.Instance.ArenaComponent.GetArenaBattleHistory();
		// The pool only grows. When the history has 7 entries and 4 rows exist, 3 rows are added.
		if (HistoryUnitList.Count < allHistroy.Count) {
			int						newCount		= allHistroy.Count - HistoryUnitList.Count;
			for (int i = 0; i < newCount; ++i)
			{
				GameObject			go				= NGUITools.AddChild(HistoryGrid.gameObject, HistoryUnitPrefab);
				ArenaHistoryUnitUI		csUnit			= go.GetComponent<ArenaHistoryUnitUI>();
				if (null != csUnit) {
					HistoryUnitList.Add(csUnit);
				}
			}
		}
	}
}
