/// <summary>
/// The arena round event, tracked like the other scenario events: "C_{battle no};{round};{opponent account};{common info}".
/// </summary>
public partial class TapjoyManager
{
	public static void TrackTapjoyCustomEventPVP(int battleNo, int round, int targetAccountNo)
	{
		string param2 = string.Format("C_{0};{1};{2};{3}", battleNo, round, targetAccountNo, GetCommonInfoString(false));
		TrackScenarioEvent(CustomEventScenarioCategory.PVP, GamePlayer.Instance.PlayerRank.ToString(), param2);
	}
}
