/*
 * Shows queued ticker messages one at a time on a pooled TickerPanel, driven by OnUpdate through
 * the TickerState cycle. QueueMessage appends text only once the tutorial is complete. Outside the
 * listed scenes, OnUpdate opens the next message when idle and starts closing once a message
 * reaches ShowEnd. Closing hides the panel, waits two seconds, marks HideEnd, and despawns the
 * panel if the queue is empty.
 */
using VALMEBEX.GameLogic.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ticker
/// </summary>
public class TickerUpdater : UpdateableMonoBehaviour
{
    /// <summary>
    /// 티커 메시지 내용
    /// </summary>    
    private struct TickerContent
    {
        public DateTime EventTime;
        public string Content;
        public bool IsInstant;

        public TickerContent(DateTime _time, string _content, bool _isInstant)
        {
            EventTime = _time;
            Content = _content;
            IsInstant = _isInstant;
        }
    }

    /// <summary>
    /// ticker 표시 상태
    /// </summary>    
    private enum TickerState
    {
        None,
        Showing,
        ShowEnd,
        Hiding,
        HideEnd,
    }

    /// <summary>
    /// 현재 ticker 상태
    /// </summary>
    private TickerState state;

    /// <summary>
    /// ticker panel
    /// </summary>
    private TickerPanel tickerPanel;

    /// <summary>
    /// 표시 대기 중인 ticker 메시지
    /// </summary>
    private Queue<TickerContent> messageQueue = new Queue<TickerContent>();

    public override void OnUpdate(float deltaTime)
    {
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // In loading, title and arena scenes the ticker is frozen: no state changes, and queued
        // messages just accumulate.
        if (scene.StartsWith("SceneLoading") || scene.Equals("SceneTitle") || scene.Equals("SceneBattleArena") || scene.Equals("SceneArena"))
        {
            return;
        }

        // ShowEnd moves to Hiding here, so the guard below returns on this same frame.
        if (state == TickerState.ShowEnd)
        {
            CloseTicker();
        }

        if (state == TickerState.Showing || state == TickerState.Hiding)
        {
            return;
        }

        if (messageQueue.Count == 0)
        {
            return;
        }

        // Example: in state HideEnd with two queued messages, the ticker reopens at once with the
        // next message.
        if (state == TickerState.None || state == TickerState.HideEnd)
        {
            OpenTicker();
        }
    }

    public void QueueMessage(string strMessage, bool bInstant = false)
    {
        if (!TutorialManager.Instance.IsTutorialCompleted())
        {
            return;
        }

        messageQueue.Enqueue(new TickerContent(DateTime.Now, strMessage, bInstant));
    }

    public void InitializeTickerPanel()
    {
        StartCoroutine(SetTickerVisibleCoroutine());
    }

    private IEnumerator SetTickerVisibleCoroutine()
    {
        InitTickerPanel();
        yield return null;
    }

    private void OpenTicker()
    {
        StopCoroutine(ProcessSchedule());
        state = TickerState.Showing;
        StartCoroutine(ProcessSchedule());
    }

    private IEnumerator ProcessSchedule()
    {
        // OnUpdate opens the ticker only after checking that the queue is non-empty, so Dequeue
        // has an item here.
        TickerContent nnextScheduleData = messageQueue.Dequeue();

        TickerPanel.Show(nnextScheduleData.Content, nnextScheduleData.EventTime);

        // Only instant messages end themselves, after seven seconds; otherwise the state stays
        // Showing until CloseTicker or ForceCloseTicker is called.
        if (nnextScheduleData.IsInstant)
        {
            yield return new WaitForSeconds(7);
            state = TickerState.ShowEnd;
        }

        yield return null;
    }

    public void CloseTicker()
    {
        state = TickerState.Hiding;

        StartCoroutine(CloseTickerCoroutine());
    }

    public void ForceCloseTicker()
    {
        DisableTickerPanel();
        state = TickerState.HideEnd;
    }

    private IEnumerator CloseTickerCoroutine()
    {
        if (GameObjectService.IsComponenetUpdatable<TickerPanel>(tickerPanel))
        {
            tickerPanel.Hide();
        }

        // The wait keeps the state at Hiding, so OnUpdate opens nothing until it ends.
        yield return new WaitForSeconds(2);

        state = TickerState.HideEnd;

        // If messages arrived during the wait, the panel is kept for reuse; otherwise it goes back
        // to the pool.
        if (messageQueue.Count == 0)
        {
            DisableTickerPanel();
        }
    }

    private TickerPanel TickerPanel
    {
        get
        {
            // Reloads and respawns the panel under the current scene's UI root whenever the cached
            // reference is missing, such as after DisableTickerPanel.
            if (GameObjectService.IsComponentNull<TickerPanel>(tickerPanel))
            {
                var prefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommonPanel/Panel_Ticker");
                var go = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);

                if (go != null)
                {
                    GameObjectService.AddChildInstance(SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, go);
                    tickerPanel = go.GetComponent<TickerPanel>();
                }
            }

            return tickerPanel;
        }
    }

    private void InitTickerPanel()
    {
        TickerPanel.SetTickerVisible(true);
        TickerPanel.gameObject.SetActive(false);
    }

    private void DisableTickerPanel()
    {
        if (tickerPanel != null)
        {
            PrefabPoolingSingletonComponent.Instance.Despawn(tickerPanel.gameObject);
            // Clearing the reference makes the next TickerPanel access spawn a new one.
            tickerPanel = null;
        }
    }
}
