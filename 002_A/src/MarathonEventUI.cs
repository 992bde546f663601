/*
 * Shows one marathon event reward slot: before the reward is received, the drop range for the
 * energy spent; after, the reward itself, with an item icon in both cases. If the event id is
 * unknown, the object is hidden instead.
 */
using UnityEngine;

using VALMEBEX.GameLogic.Data;


public class MarathonEventUI : MonoBehaviour
{
  [SerializeField]
  private GameObject RewardInfo;

  [SerializeField]
  private GameObject Reward;
  [SerializeField]
  private UILabel RewardAmount;

  [SerializeField]
  private GameObject ItemIconPosition;

  [SerializeField]
  private GameObject ItemIconPrefab;

  private ItemIconUI itemIconUI;

  public void Init(int eventId, bool isReceived, int consumeEnergy, int receiveAmount)
  {
    MarathonEvent data;
    if (GamePlayer.Instance.EventComponent.TryGetMarathonEvent(eventId, out data))
    {
      RewardInfo.SetActive(!isReceived);
      Reward.SetActive(isReceived);

      if (!isReceived)
      {
        // Limit Info
        EventDropCSV eventDrop = EventDropCSVRepository.Instance.Find(consumeEnergy);
        // For example, min 1 and max 3 give "1~3", inserted into text 72001; with no drop row, an
        // empty string is inserted.
        string limitAmount = string.Empty;
        if (eventDrop != null)
          limitAmount = string.Format("{0}~{1}", eventDrop.min, eventDrop.max);
        
        RewardAmount.text = GameData.UITextRepository.Instance.GetText(72001, new string[]{limitAmount});
      }
      
      // 아이템 아이콘
      if (itemIconUI == null)
        itemIconUI = NGUIService.AddChild<ItemIconUI>(ItemIconPosition, ItemIconPrefab);

      // isReceived is passed on to SetCommonIcon, along with the amount received.
      NGUIService.SetCommonIcon(itemIconUI.transform, data.Kind, data.ObjectId, receiveAmount, isReceived);
      itemIconUI.AddTooltipHandler(data.Kind, data.ObjectId, 0);
    }
    else
      this.gameObject.SetActive(false);
  }
}
