/*
 * Shows an icon while any Jewel event dungeon is open, but only for players whose rank reaches a
 * threshold from game constants. It refreshes every second while open and every 60 seconds
 * otherwise, and it always hides the frame and clears the label.
 */
using UnityEngine;


public class JewelDungeonTimer : MonoBehaviour
{
  [SerializeField]
  private GameObject Frame;
  [SerializeField]
  private UILabel LeftTime;
  [SerializeField]
  private GameObject Icon;

  /// <summary>
  /// Set by each UpdateContents call and compared with Time.time to throttle refreshes.
  /// </summary>
  private float LastUpdate;
  private float UpdateInterval_Open = 1.0f;
  private float UpdateInterval_Close = 60.0f;

  private bool OpenNow = false;

  void OnEnable()
  {
    UpdateContents();
  }

  void Update()
  {
    if (CheckUpdateTime())
    {
      UpdateContents();
    }
  }

  private void UpdateContents()
  {
    LastUpdate = Time.time;

    int needRank = GameConstantSQLiteRepository.Instance.GetInt("Main_Specialdungeon_Button", 0);
    if (GamePlayer.Instance.PlayerRank >= needRank)
    {
      int leftTime = 0;
      OpenNow = GamePlayer.Instance.EventComponent.IsAnyEventDungeonOpened(AreaType.Jewel, out leftTime);
      
      if(Icon)
        Icon.SetActive(OpenNow);

      if (Frame)
        Frame.SetActive(false);

      if (LeftTime)
        LeftTime.text = string.Empty;
    }
    else
    {
      if (Icon)
        Icon.SetActive(false);

      if (Frame)
        Frame.SetActive(false);

      if (LeftTime)
        LeftTime.text = string.Empty;
    }
  }

  private bool CheckUpdateTime()
  {
    bool bUpdate = false;

    float now = Time.time;
    float interval;
    if (OpenNow)
      interval = UpdateInterval_Open;
    else
      interval = UpdateInterval_Close;

    // For example, when closed with LastUpdate 100, the next refresh comes once Time.time passes
    // 160.
    if (now > (LastUpdate + interval))
      bUpdate = true;

    return bUpdate;
  }
}
