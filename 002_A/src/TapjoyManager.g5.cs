using VALMEBEX.GameLogic.Character;

public partial class TapjoyManager
{
    /// <summary>
    /// A PvE battle start from the setup screen: stage, tactic order and first target hero, like the league's setup event.
    /// </summary>
    public static void TrackTapjoyCustomEventPve(int stageId, HeroOrder order, int initialTargetHeroId)
    {
        string param2 = string.Format("전투설정-시작;{0};{1};{2};{3}", stageId, order, initialTargetHeroId, GetCommonInfoString(true));
        TrackScenarioEvent(CustomEventScenarioCategory.PVE, GamePlayer.Instance.PlayerRank.ToString(), param2);
    }
}
