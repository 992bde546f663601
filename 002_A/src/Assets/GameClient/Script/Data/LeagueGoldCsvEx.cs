/*
 * Holds one judging row after translation, with conditions parsed to ints and CheckParameters
 * flagging which of them apply.
 */
namespace Assets.GameClient.Script.Data
{
  public class LeagueGoldCsvEx
  {
    public int id;

    public LeagueGoldParameters CheckParameters;

    public int uiLine;

    public int Result;

    public int BattleTimeMin;

    public int BattleTimeMax;

    public int HeroCount;

    public int UseCard;

    public int CardCountered;

    public int HeroMaxKill;

    public float[] BonusRatio = new float[5];
  }
}
