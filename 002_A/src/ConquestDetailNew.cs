/*
 * Shows and drives the detail panel for one conquest entry. It looks up the player's ConquestInfo
 * by index and the matching ConquestTable, fills the hero slots, animates the success ratio and
 * switches the action buttons by the conquest's state. Before a conquest starts, heroes picked in
 * ConquestHeroesSelector arrive through SetSelectedHeroes. Friends picked in
 * ConquestFriendsSelector come back through SendConquestWithFriend, which sends both lists in one
 * request. Listeners attached in Awake reload the panel on select and finish messages and close
 * the selector popups after a send. SetConquestIdx loads the ConquestInfo, ConquestTable and
 * SelectedHeroes state that every later refresh reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConquestDetailNew : MonoBehaviour
{
    [SerializeField]
    private GameObject Widgets;
    [SerializeField]
    private ConquestInfo_Detail Detail;
    [SerializeField]
    private ConquestDetailHeroSlot[] ConquestHeroSlots;
    [SerializeField]
    private FloatNumberAnimation SuccessRatio;
    [SerializeField]
    private UIProgressBar SuccessRatioGraph;

    [SerializeField]
    private GameObject SelectHeroButton;
    [SerializeField]
    private GameObject SelectFriendButton_Dis;
    [SerializeField]
    private GameObject SelectFriendButton;
    [SerializeField]
    private GameObject DoneButton;
    [SerializeField]
    private GameObject RewardButton;
    [SerializeField]
    private GameObject AutoSelectHeroButton;
    [SerializeField]
    private UILabel ForceCompleteCost;

    [SerializeField]
    private ConquestHeroesSelector ConquestHeroesSelector;
    [SerializeField]
    private ConquestFriendsSelector ConquestFriendsSelector;

    /// <summary>
    /// Key into the player's ConquestComponent; it is also the index sent with send and reward
    /// requests.
    /// </summary>
    private int ConquestIdx;
    private ConquestInfo ConquestInfo;
    private ConquestTable ConquestTable;
    /// <summary>
    /// Hero indices picked before the conquest starts. Null means no pick session is active, which
    /// is one condition for showing SelectHeroButton. SetSelectedHeroes stores the list object it
    /// is given, not a copy.
    /// </summary>
    private List<int> SelectedHeroes;

    /// <summary>
    /// Update re-runs SetButtons once Interval seconds of Time.time have passed since LastUpdate.
    /// This lets the Done and Reward buttons and the cost label change when the server end time
    /// passes, even with no other event.
    /// </summary>
    private float LastUpdate = 0f;
    private float Interval = 60f;

    private void Awake()
    {
        // Listeners are attached in Awake and detached only in OnDestroy, so the panel keeps
        // handling these messages while it is inactive.
        MessagingSystem.Instance.AttachListener(typeof(SelectConquestUnitMessage), new MessageHandlerDelegate(HandleSelectConquestUnitMessage));
        MessagingSystem.Instance.AttachListener(typeof(ConquestSendMessage), new MessageHandlerDelegate(HandleConquestSendMessage));
        MessagingSystem.Instance.AttachListener(typeof(ConquestFinishMessage), new MessageHandlerDelegate(HandleConquestFinishMessage));
    }

    private void OnDestroy()
    {
        // Detaches only while the messaging singleton still exists during teardown.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(SelectConquestUnitMessage), new MessageHandlerDelegate(HandleSelectConquestUnitMessage));
            MessagingSystem.Instance.DetachListener(typeof(ConquestSendMessage), new MessageHandlerDelegate(HandleConquestSendMessage));
            MessagingSystem.Instance.DetachListener(typeof(ConquestFinishMessage), new MessageHandlerDelegate(HandleConquestFinishMessage));
        }
    }

    private void OnEnable()
    {
        // Reopening the panel never leaves a hero or friend selector open from an earlier visit.
        ClosePopups();
    }

    private void ClosePopups()
    {
        if (ConquestFriendsSelector != null &&
            ConquestFriendsSelector.gameObject.activeSelf)
        {
            ConquestFriendsSelector.Hide();
        }

        if (ConquestHeroesSelector != null &&
            ConquestHeroesSelector.gameObject.activeSelf)
        {
            ConquestHeroesSelector.Hide();
        }
    }

    public void SetConquestIdx(int conquestIdx)
    {
        ConquestIdx = conquestIdx;

        Init();
    }

    private void Init()
    {
        ConquestInfo conquestInfo;

        // When the index is not found, only the widgets are hidden; ConquestInfo, ConquestTable
        // and SelectedHeroes keep their previous values.
        if (GamePlayer.Instance.ConquestComponent.TryGetValue(ConquestIdx, out conquestInfo))
        {
            // Loading a conquest ends any earlier pick session, so SetButtons can show the
            // select-hero button again.
            SelectedHeroes = null;

            ConquestInfo = conquestInfo;

            ConquestTable = Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.Find(conquestInfo.ConquestId);

            Detail.SetConquestIdx(ConquestIdx);

            SetButtons();

            // True turns off the bar animation, so switching conquests makes the graph jump to its
            // value instead of sliding.
            FillHeroes(true);

            Widgets.SetActive(true);
        }
        else
        {
            Widgets.SetActive(false);
        }
    }

    public void FillHeroes(bool OnInit)
    {
        for (int i = 0; i < ConquestHeroSlots.Length; ++i)
        {
            // Slots past the table's MaxHeroCount (all slots when there is no table) stay visible
            // but disabled and empty.
            if (ConquestTable != null && i < ConquestTable.MaxHeroCount)
            {
                ConquestHeroSlots[i].SetEnable(true);

                ConquestHeroSlots[i].SetHero(GetHeroSlotHeroIndex(i));
            }
            else
            {
                ConquestHeroSlots[i].SetEnable(false);

                ConquestHeroSlots[i].SetHero(0);//0번 인덱스는 유저의 영웅이 아닙니다.
            }
        }

        SetSuccessRatio(OnInit);
    }

    /// <summary>
    /// A started conquest shows the server's hero list; otherwise the local picks are shown. Slots
    /// beyond either list get 0. For example, picks [12, 7] with MaxHeroCount 4 give slots 12, 7,
    /// 0, 0.
    /// </summary>
    private int GetHeroSlotHeroIndex(int slot)
    {
        if (ConquestInfo == null)
        {
            return 0;
        }

        if (ConquestInfo.IsStarted == true)
        {
            int heroIndex;

            if (slot < ConquestInfo.Heroes.Count)
            {
                heroIndex = ConquestInfo.Heroes[slot];
            }
            else
            {
                heroIndex = 0;
            }

            return heroIndex;
        }
        else
        {
            int heroIndex;

            if (SelectedHeroes != null && slot < SelectedHeroes.Count)
            {
                heroIndex = SelectedHeroes[slot];
            }
            else
            {
                heroIndex = 0;
            }

            return heroIndex;
        }
    }

    private void SetSuccessRatio(bool OnInit)
    {
        float weight = 0;

        // A started conquest uses the stored rate. Before start, the rate is computed from the
        // current picks, which may still be null.
        if (ConquestInfo.IsStarted == true)
        {
            weight = ConquestInfo.SuccessRate;
        }
        else
        {
            weight = GamePlayer.Instance.ConquestComponent.CalculateConquestSuccessRatio(ConquestInfo.ConquestId, SelectedHeroes);
        }

        if (SuccessRatio)
        {
            if (weight > 0)
            {
                SuccessRatio.gameObject.SetActive(true);
                SuccessRatio.StartNumberAnimation(weight, 0, true);
            }
            else
            {
                // For a zero or negative weight, the number is still set before the label is
                // hidden, so it holds that value when shown later.
                SuccessRatio.StartNumberAnimation(weight, 0, true);
                SuccessRatio.gameObject.SetActive(false);
            }
        }

        if (SuccessRatioGraph)
        {
            // Only refreshes after init animate the bar, for example when a hero is picked.
            SuccessRatioGraph.barAnimation = !OnInit;
            SuccessRatioGraph.value = weight;
        }
    }

    /// <summary>
    /// Passing null ends the pick session; the hero selector does this when it closes.
    /// </summary>
    public void SetSelectedHeroes(List<int> selectedHeroes)
    {

        SelectedHeroes = selectedHeroes;
        Refresh();
    }

    /// <summary>
    /// Closing the friend selector returns to hero picking with the same picks still marked.
    /// </summary>
    public void OnCancelFriendSelect()
    {
        if (ConquestHeroesSelector)
        {
            ConquestHeroesSelector.ShowHeroesSelector(ConquestTable, SelectedHeroes);
        }
        Refresh();
    }

    private void Refresh()
    {
        FillHeroes(false);

        SetButtons();
    }

    /// <summary>
    /// Before start: SelectHero shows only with no selector open and no picks. The disabled friend
    /// button shows whenever the hero selector is active, and the live friend button also shows
    /// once at least one hero is picked. After start: Done shows while running with EndTime still
    /// ahead. Reward shows when not running or when EndTime has passed. At the instant EndTime
    /// equals serverTime, neither of the two shows.
    /// </summary>
    private void SetButtons()
    {
        // Resetting the timestamp here makes the periodic Update refresh count from the last
        // refresh on any path.
        LastUpdate = Time.time;

        SelectHeroButton.SetActive(ConquestInfo != null && !ConquestInfo.IsStarted && !ConquestHeroesSelector.gameObject.activeSelf && SelectedHeroes == null);
        SelectFriendButton_Dis.SetActive(ConquestInfo != null && !ConquestInfo.IsStarted && ConquestHeroesSelector.gameObject.activeSelf);
        SelectFriendButton.SetActive(ConquestInfo != null && !ConquestInfo.IsStarted && ConquestHeroesSelector.gameObject.activeSelf && SelectedHeroes != null && SelectedHeroes.Count > 0);
        DoneButton.SetActive(ConquestInfo != null && ConquestInfo.IsStarted && ConquestInfo.IsRun && ConquestInfo.EndTime > GamePlayer.Instance.serverTime);
        RewardButton.SetActive(ConquestInfo != null && ConquestInfo.IsStarted && (!ConquestInfo.IsRun || ConquestInfo.EndTime < GamePlayer.Instance.serverTime));
        AutoSelectHeroButton.SetActive(ConquestInfo != null && !ConquestInfo.IsStarted && ConquestHeroesSelector.gameObject.activeInHierarchy);

        SetCostLabel();
    }

    private void SetCostLabel()
    {
        // The force-complete cost is shown only for a started conquest whose end time is still in
        // the future.
        if (ConquestInfo != null &&
            ConquestInfo.IsStarted &&
            ConquestInfo.EndTime > GamePlayer.Instance.serverTime &&
            ConquestTable != null)
        {
            ForceCompleteCost.text = GetCost().ToString();
        }
        else
        {
            ForceCompleteCost.text = string.Empty;
        }
    }

    private int GetCost()
    {
        if (ConquestInfo != null)
        {
            return ConquestInfo.GetFinishCost();
        }

        return 0;
    }

    public void SendConquestWithFriend(List<int> friendList)
    {
        // Nothing is sent without at least one picked hero.
        if (SelectedHeroes != null && SelectedHeroes.Count > 0)
        {
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

            SendManager.SendConquestSend(ConquestIdx, SelectedHeroes, friendList);

            // Records a tracking event tagged with the player's rank.
            var extraInfo = string.Format("{0};{1}", "토벌", TapjoyManager.GetCommonInfoString(true));
            TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.Etc, GamePlayer.Instance.PlayerRank.ToString(), extraInfo);
        }
    }

    public void OnClickSelectHero()
    {
        if (ConquestHeroesSelector)
        {
            // No list is passed, so the selector clears its own picks. SetButtons then runs with
            // the selector active, which hides the select-hero button.
            ConquestHeroesSelector.ShowHeroesSelector(ConquestTable);
        }

        SetButtons();
    }

    public void OnClickSelectFriend()
    {
        if (ConquestHeroesSelector)
        {
            // The hero selector is hidden but SelectedHeroes is kept, so it can be sent with the
            // friends or restored by OnCancelFriendSelect.
            ConquestHeroesSelector.Hide();
        }

        if (ConquestFriendsSelector)
        {
            ConquestFriendsSelector.Show(ConquestTable);
        }

        SetButtons();
    }

    public void OnClickDone()
    {
        if (ConquestInfo != null && ConquestTable != null)
        {
            CommonItemObject itemObject;
            // Checks that the reward items can be received before anything is sent; on failure,
            // the error names the item that blocked it.
            if (GamePlayer.Instance.CanReceiveItemList(ConquestTable.RewardList, false, out itemObject))
            {
                SetButtons();

                // A positive finish cost goes through a confirmation popup; a free finish sends
                // the reward request at once.
                if (ConquestInfo.GetFinishCost() > 0)
                    SceneManager.Instance.ShowConquestDonePopup(ConquestIdx);
                else
                {
                    SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

                    SendManager.SendConquestReward(ConquestIdx);
                }
            }
            else
            {
                SceneManager.Instance.ShowCommonItemReceiveErrorMessage(itemObject);
            }
        }
    }

    public void OnClickReward()
    {
        // Without a table the inventory check is skipped and the reward request is sent directly.
        if (ConquestInfo != null && ConquestInfo.IsReadyToReceive())
        {
            if (ConquestTable != null)
            {
                CommonItemObject itemObject;
                if (GamePlayer.Instance.CanReceiveItemList(ConquestTable.RewardList, false, out itemObject))
                {
                    SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

                    SendManager.SendConquestReward(ConquestIdx);
                }
                else
                {
                    SceneManager.Instance.ShowCommonItemReceiveErrorMessage(itemObject);
                }
            }
            else
            {
                SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

                SendManager.SendConquestReward(ConquestIdx);
            }
        }
    }

    private void Update()
    {
        // Only started conquests poll, since their buttons depend on the server time.
        if (ConquestInfo != null && ConquestInfo.IsStarted && (LastUpdate + Interval) < Time.time)
        {
            SetButtons();
        }
    }

    private bool HandleSelectConquestUnitMessage(BaseMessage msg)
    {
        var message = msg as SelectConquestUnitMessage;
        if (message != null)
        {
            SetConquestIdx(message.ConquestIdx);
        }
        return true;
    }

    private bool HandleConquestSendMessage(BaseMessage msg)
    {
        // After a send, both selector popups are closed.
        ClosePopups();
        return true;
    }

    private bool HandleConquestFinishMessage(BaseMessage msg)
    {
        // On a finish message, the panel reloads the current index from ConquestComponent.
        Init();
        return true;
    }
}
