/// <summary>
/// Holds a friend record whose daily social-sent flag counts only on the server day-of-year on
/// which it was set; on any other day it reads false.
/// </summary>
public class FriendInfo : OtherPlayerInfo
{
  private bool todaySendSocial;
  private int todaySendSocialDayOfYear;

  public FriendInfo()
  {
  }

  public bool TodaySendSocial
  {
    get
    {
      if (this.todaySendSocial)
        return this.todaySendSocialDayOfYear == GamePlayer.Instance.serverTime.DayOfYear;
      else
        return false;
    }
    set
    {
      this.todaySendSocial = value;
      this.todaySendSocialDayOfYear = GamePlayer.Instance.serverTime.DayOfYear;
    }
  }
}
