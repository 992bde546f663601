using UnityEngine;

// 일정 화면에서 경기들 중 하나의 경기를 표시하는 단위.
public class SceneLeagueScheduleSetUnitUI : MonoBehaviour
{
    // 경기 시간
    [SerializeField]
    private UILabel MatchTime;

    // 경기 결과
    [SerializeField]
    private UILabel MatchResult;

    // 획득한 골드
    [SerializeField]
    private UILabel ResultGold;

    // 전략 카드들
    [SerializeField]
    private UIButton[] StrategyCard;

    // 상세 버튼
    [SerializeField]
    private UIButton Button;

    // 상세 버튼의 텍스트
    [SerializeField]
    private UILabel ButtonText;

    // 경기 시간의 색 (경기가 지났을 때)
    private Color32 SetTime_Passed = new Color32(124, 128, 132, 255);
    // 경기 시간의 색 (경기가 지나지 않았을 때)
    private Color32 SetTime_NotPassed = new Color32(255, 255, 255, 255);

    // 경기 결과 텍스트
    // "경기 준비 중"
    public static int LeagueSetReadyTextId = 10504;
    // "결과 확인 필요"
    public static int LeagueSetUncheckTextId = 10510;
    // 경기 결과: 승리
    public static int LeagueSetWinTextId = 10511;
    /// <summary>
    /// Win uses a gold-to-yellow gradient on a brown outline; these values are applied to the
    /// label's gradientTop, gradientBottom and effectColor.
    /// </summary>
    public static Color32 ResultTextColor_Win_Top = new Color32(252, 158, 46, 255);
    public static Color32 ResultTextColor_Win_Bottom = new Color32(252, 245, 46, 255);
    public static Color32 ResultBorderColor_Win = new Color32(120, 62, 48, 255);
    // 경기 결과: 패배
    public static int LeagueSetLoseTextId = 10512;
    /// <summary>
    /// Lose uses a red gradient with a dark red outline.
    /// </summary>
    public static Color32 ResultTextColor_Lose_Top = new Color32(189, 4, 4, 255);
    public static Color32 ResultTextColor_Lose_Bottom = new Color32(254, 49, 78, 255);
    public static Color32 ResultBorderColor_Lose = new Color32(101, 5, 5, 255);
    // "경기 중"
    public static int LeagueSetPlayingTextId = 10513;
    /// <summary>
    /// Shared by not-played, playing and unchecked results, so one neutral grey look covers every
    /// state where no outcome is shown yet.
    /// </summary>
    public static Color32 ResultTextColor_Unknown_Top = new Color32(124, 128, 132, 255);
    public static Color32 ResultTextColor_Unknown_Bottom = new Color32(124, 128, 132, 255);
    public static Color32 ResultBorderColor_Unknown = new Color32(0, 0, 0, 255);

    // 상세 확인 버튼 관련 값
    private static string ButtonSprName_Preparing = "CBT_Button/NormalDisBTN";
    /// <summary>
    /// Preparing and Playing share the disabled sprite; only the text id differs between them.
    /// </summary>
    private static string ButtonSprName_ShowSummary = "CBT_Button/NormalGreenBTN";
    private static string ButtonSprName_ShowTeamCompare = "CBT_Button/NormalBlueBTN";
    private static string ButtonSprName_GetReward = "CBT_Button/NormalOrangeBTN";
    private static string ButtonSprName_Playing = "CBT_Button/NormalDisBTN";
    // 해당 경기 시간이 되지 않은 상태
    // "경기 준비 중"
    private static int ButtonTextId_Preparing = 10504;
    // "결과화면"
    private static int ButtonTextId_ShowSummary = 10516;
    // "상대팀 정보"
    private static int ButtonTextId_ShowTeamCompare = 10514;
    // "경기 리플레이"
    private static int ButtonTextId_WatchReplay = 10526;
    // "경기 결과"
    private static int ButtonTextId_GetReward = 10518;
    // "경기 중"
    private static int ButtonTextId_Playing = 10515;
    /// <summary>
    /// Preparing and Playing text colours are identical greys, matching their shared disabled
    /// sprite.
    /// </summary>
    private static Color32 ButtonTextColor_Preparing = new Color32(142, 142, 142, 255);
    private static Color32 ButtonTextColor_ShowSummary = new Color32(201, 249, 117, 255);
    private static Color32 ButtonTextColor_ShowTeamCompare = new Color32(117, 226, 249, 255);
    private static Color32 ButtonTextColor_GetReward = new Color32(255, 241, 121, 255);
    private static Color32 ButtonTextColor_Playing = new Color32(142, 142, 142, 255);
    private static Color32 ButtonTextBorderColor_Preparing = new Color32(42, 42, 42, 255);
    private static Color32 ButtonTextBorderColor_ShowSummary = new Color32(21, 62, 12, 255);
    private static Color32 ButtonTextBorderColor_ShowTeamCompare = new Color32(12, 38, 62, 255);
    private static Color32 ButtonTextBorderColor_GetReward = new Color32(62, 26, 12, 255);
    private static Color32 ButtonTextBorderColor_Playing = new Color32(42, 42, 42, 255);

    ///////////////////////////////////////////////////////////////////////////
    // Methods
    /// <summary>
    /// 셋팅
    /// </summary>
    public void SetupLeagueScheduleSetUnit(
        int matchDay,
        int matchHour,
        int setIndex,
        int idEnemyTeam,
        LeagueSet setInfo,
        MonoBehaviour eventHandler,
        bool useForTeamAnalysis) // 상대팀 분석용으로 호출됐나?
    {
        // 경기 시간 셋팅
        SetupLeagueSetTime(setInfo);

        // 결과 정보 셋팅
        SetupLeagueSetResult(matchDay, matchHour, setIndex, idEnemyTeam, setInfo, useForTeamAnalysis);

        // 수령한 골드 셋팅
        SetupRewardGold(matchDay, matchHour, setIndex);

        // 세부 정보 버튼 셋팅
        SetupButton(Button, ButtonText, matchDay, matchHour, setIndex, setInfo, useForTeamAnalysis);

        // 전략 카드들 셋팅
        SetupStrategyCards(setInfo, useForTeamAnalysis); // 해당 경기의 전략 카드의 구성을 변경.
    }

    /// <summary>
    /// '경기 시간'에 관련된 항목에 대하여 설정.
    /// </summary>
    private void SetupLeagueSetTime(LeagueSet setInfo)
    {
        // Every setup step checks its own widget for null, so a prefab may leave any of them
        // unassigned.
        if (MatchTime == null)
        {
            return;
        }

        // With no set, the time is cleared but its colour is left as the previous use set it.
        if (setInfo == null)
        {
            MatchTime.text = string.Empty;
            return;
        }

        // 경기 시작 시간.
        MatchTime.text = string.Format(
            "{0}:{1}",
            setInfo.LocalTime.Hour.ToString("D2"),
            setInfo.LocalTime.Minute.ToString("D2"));

        // 색상을 지정.
        MatchTime.color =
            (GamePlayer.Instance.serverTime >= setInfo.ServerTime)
                ? SetTime_Passed
                : SetTime_NotPassed;
    }

    /// <summary>
    /// '결과 정보'에 관련된 항목에 대하여 설정.
    /// </summary>
    private void SetupLeagueSetResult(
        int matchDay,
        int matchHour,
        int setIndex,
        int idEnemyTeam,
        LeagueSet setInfo,
        bool useForTeamAnalysis) // 상대팀 분석용으로 호출됐나?
    {
        // The result label is hidden rather than cleared for team analysis; nothing here turns it
        // back on, so a reused unit stays hidden.
        if (MatchResult == null)
        {
            return;
        }

        // 상대팀 분석용인 경우엔 표시하지 않는다.
        if (useForTeamAnalysis)
        {
            MatchResult.gameObject.SetActive(false);
            return;
        }

        // An empty set clears the text but keeps the last gradient and outline colours.
        if (setInfo == null)
        {
            MatchResult.text = string.Empty;
            return;
        }

        // 결과 정보
        int resultTextId = 0;
        // 표시할 결과 정보의 색상.
        Color resultTextGradientTop = Color.white;
        Color resultTextGradientBottom = Color.white;
        // If the state matches no case, text id 0 is looked up with white and black colours.
        Color resultTextBorderColor = Color.black;

        // 경기의 상태에 따라 출력될 항목이 다르다.
        switch (setInfo.GetLeagueSetState())
        {
            // 경기가 아직 시작되지 않은 상태.
            case LeagueSet.LeageSetState.SetNotPlayed:
                {
                    // "경기 준비 중"
                    resultTextId = LeagueSetReadyTextId;
                    // 텍스트 그라데이션 및 테두리 색상을 변경.
                    resultTextGradientTop = ResultTextColor_Unknown_Top;
                    resultTextGradientBottom = ResultTextColor_Unknown_Bottom;
                    // Win or lose is only revealed once the reward is received; until then a
                    // finished set reads as unchecked.
                    resultTextBorderColor = ResultBorderColor_Unknown;
                    break;
                }
            // 경기가 현재 진행 중인 상태.
            case LeagueSet.LeageSetState.SetPlaying:
                {
                    // "경기 중"
                    resultTextId = LeagueSetPlayingTextId;
                    // 텍스트 그라데이션 및 테두리 색상을 변경.
                    resultTextGradientTop = ResultTextColor_Unknown_Top;
                    resultTextGradientBottom = ResultTextColor_Unknown_Bottom;
                    resultTextBorderColor = ResultBorderColor_Unknown;
                    break;
                }
            // 경기가 종료된 상태.
            case LeagueSet.LeageSetState.SetFinish:
                {
                    // 경기 결과에 대한 보상을 수령하지 않은 경우.
                    if (GamePlayer.Instance.LeagueComponent.IsSetRewardReceived(matchDay, matchHour, setIndex) == false)
                    {
                        // "결과 확인 필요"
                        resultTextId = LeagueSetUncheckTextId;
                        // 텍스트 그라데이션 및 테두리 색상을 변경.
                        resultTextGradientTop = ResultTextColor_Unknown_Top;
                        resultTextGradientBottom = ResultTextColor_Unknown_Bottom;
                        resultTextBorderColor = ResultBorderColor_Unknown;
                    }
                    // 이미 보상을 받은 경우.
                    else
                    {
                        // 우리 팀이 승리한 경우
                        if (setInfo.WIN != idEnemyTeam)
                        {
                            // "승리!"
                            resultTextId = LeagueSetWinTextId;
                            // 텍스트 그라데이션 및 테두리 색상을 변경.
                            resultTextGradientTop = ResultTextColor_Win_Top;
                            resultTextGradientBottom = ResultTextColor_Win_Bottom;
                            resultTextBorderColor = ResultBorderColor_Win;
                        }
                        // 우리 팀이 패배한 경우
                        else
                        {
                            // "패배..."
                            resultTextId = LeagueSetLoseTextId;
                            // 텍스트 그라데이션 및 테두리 색상을 변경.
                            resultTextGradientTop = ResultTextColor_Lose_Top;
                            resultTextGradientBottom = ResultTextColor_Lose_Bottom;
                            resultTextBorderColor = ResultBorderColor_Lose;
                        }
                    }
                    break;
                }
        }

        // 텍스트 설정.
        MatchResult.text = GameData.UITextRepository.Instance.GetText(resultTextId);
        // 텍스트 그라데이션 및 테두리 색상을 변경.
        MatchResult.gradientTop = resultTextGradientTop;
        MatchResult.gradientBottom = resultTextGradientBottom;
        MatchResult.effectColor = resultTextBorderColor;
    }

    /// <summary>
    /// '획득한 골드'에 관련된 항목에 대하여 설정.
    /// </summary>
    private void SetupRewardGold(int matchDay, int matchHour, int setIndex)
    {
        // Gold is shown only after the reward is received; before that the label shows "--".
        if (ResultGold == null)
        {
            return;
        }

        // 경기 결과에 대한 보상을 이미 수령한 경우.
        if (GamePlayer.Instance.LeagueComponent.IsSetRewardReceived(matchDay, matchHour, setIndex) == true)
        {
            // 획득한 골드 셋팅.
            ResultGold.text = GamePlayer.Instance.LeagueComponent.GetRewardGold(matchDay, matchHour, setIndex).ToString("N0");
        }
        // 아직 경기 결과에 대한 보상을 받지 않은 경기인 경우
        else
        {
            ResultGold.text = "--";
        }
    }

    /// <summary>
    /// 상세 버튼에 대한 셋업을 수행한다.
    /// </summary>
    public static void SetupButton(UIButton Button, UILabel ButtonText, int matchDay,
                            int matchHour, int setIndex, LeagueSet setInfo, bool useForTeamAnalysis)
    {
        // 상세 버튼 설정
        SetupButtonCollider(Button, useForTeamAnalysis, setInfo);

        // 상세 버튼의 텍스트
        string SprName = string.Empty;
        // With a null set these defaults stay, so the button gets an empty sprite name and text id
        // 0.
        int TextId = 0;
        UnityEngine.Color32 TextColor = UnityEngine.Color.white;
        UnityEngine.Color32 TextBorderColor = UnityEngine.Color.black;

        // 상세 버튼의 텍스트, 텍스트의 색, 스프라이트를 결정한다.
        if (setInfo != null)
        {
            // Team analysis swaps the button meaning: a future set shows "preparing" instead of
            // the opponent info, and a finished set offers the replay.
            switch (setInfo.GetLeagueSetState())
            {
                // "경기 준비 중"
                case LeagueSet.LeageSetState.SetNotPlayed:
                    {
                        // 상대팀 분석용으로 호출되었다면...
                        if (useForTeamAnalysis)
                        {
                            SprName = ButtonSprName_Preparing;
                            TextId = ButtonTextId_Preparing;
                            TextColor = ButtonTextColor_Preparing;
                            TextBorderColor = ButtonTextBorderColor_Preparing;
                        }
                        else
                        {
                            SprName = ButtonSprName_ShowTeamCompare;
                            TextId = ButtonTextId_ShowTeamCompare;
                            TextColor = ButtonTextColor_ShowTeamCompare;
                            TextBorderColor = ButtonTextBorderColor_ShowTeamCompare;
                        }
                    }
                    break;
                // "경기 중"
                case LeagueSet.LeageSetState.SetPlaying:
                    {
                        SprName = ButtonSprName_Playing;
                        TextId = ButtonTextId_Playing;
                        TextColor = ButtonTextColor_Playing;
                        TextBorderColor = ButtonTextBorderColor_Playing;
                    }
                    break;
                // "경기 결과"
                case LeagueSet.LeageSetState.SetFinish:
                    {
                        // "리플레이 보기"
                        if (useForTeamAnalysis)
                        {
                            SprName = ButtonSprName_GetReward;
                            TextId = ButtonTextId_WatchReplay;
                            TextColor = ButtonTextColor_GetReward;
                            TextBorderColor = ButtonTextBorderColor_GetReward;
                        }
                        // 경기 결과에 대한 보상을 이미 수령한 경우.
                        else if (GamePlayer.Instance.LeagueComponent.IsSetRewardReceived(matchDay, matchHour, setIndex) == true)
                        {
                            SprName = ButtonSprName_ShowSummary;
                            TextId = ButtonTextId_ShowSummary;
                            TextColor = ButtonTextColor_ShowSummary;
                            TextBorderColor = ButtonTextBorderColor_ShowSummary;
                        }
                        // 아직 경기 결과에 대한 보상을 받지 않은 경기인 경우
                        else
                        {
                            SprName = ButtonSprName_GetReward;
                            // When the latest rewards can be received, the button reads as replay
                            // although it keeps the reward sprite.
                            TextId = GamePlayer.Instance.LeagueComponent.CanReceiveLatestRewards(matchDay, matchHour, setIndex) ? ButtonTextId_WatchReplay :  ButtonTextId_GetReward;
                            TextColor = ButtonTextColor_GetReward;
                            TextBorderColor = ButtonTextBorderColor_GetReward;
                        }
                    }
                    break;
            }
        }

        // 스프라이트 변경.
        NGUIService.SetUIButtonSprite("NewGameUI", SprName, Button);

        // 텍스트 설정.
        if (ButtonText)
        {
            ButtonText.text = GameData.UITextRepository.Instance.GetText(TextId);
            ButtonText.color = TextColor;
            ButtonText.effectColor = TextBorderColor;
        }
    }

    /// <summary>
    /// 상세 버튼에서 사용하는 Collider를 조건에 따라 설정한다.
    /// </summary>
    public static void SetupButtonCollider(UIButton Button, bool useForTeamAnalysis, LeagueSet setInfo)
    {
        // A null button returns early, but the label is still updated by SetupButton.
        if (Button == null)
        {
            return;
        }

        // 경기가 있다면
        if (setInfo != null)
        {
            // 상대팀 분석용으로 호출되었다면...
            if (useForTeamAnalysis)
            {
                // 경기가 종료되지 않았다면 이용할 수 없다.
                Button.GetComponent<Collider>().enabled = (setInfo.GetLeagueSetState() == LeagueSet.LeageSetState.SetFinish) ? true : false;
            }
            else
                Button.GetComponent<Collider>().enabled = (setInfo.GetLeagueSetState() == LeagueSet.LeageSetState.SetPlaying) ? false : true;
        }
        else
        {
            // No set means nothing to open, so the button is never clickable.
            Button.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// 경기에서 우리 팀이 사용한 전략 카드의 개수에 따라서 전략 카드들의 그래픽을 변경한다.
    /// </summary>
    private void SetupStrategyCards(LeagueSet setInfo, bool useForTeamAnalysis)
    {
        if (StrategyCard == null)
        {
            return;
        }

        // 경기가 있다면
        if (setInfo != null)
        {
            // MY_STRATEGYCARD is indexed by the widget count, so it must hold at least
            // StrategyCard.Length entries.
            for (int i = 0; i < StrategyCard.Length; i++)
            {
                string spriteName = string.Empty; // 이 값이 string.Empty를 가진 채로 있다면, 빈 카드용 이미지가 사용된다.

                // 카드가 없는 건 EmptyCard!
                if (setInfo.MY_STRATEGYCARD[i] != 0)
                {
                    StrategyCardInfoCSV stratCardInfo = A.CS_StrategyCardInfoCsvRepositories.instance.Find(setInfo.MY_STRATEGYCARD[i]);

                    if (stratCardInfo != null)
                    {
                        // A card with no colour, a missing table row or a missing card all fall
                        // back to the empty card sprite.
                        var card = VALMEBEX.GameLogic.Data.CardDataRepository.Instance.Find(stratCardInfo.StrategyCardId);

                        // 카드가 있다면 카드의 색상에 맞는 이름으로 스프라이트
                        if (card != null && card.Color != VALMEBEX.GameLogic.Cards.CardColor.None)
                        {
                            spriteName = "CBT_Icon/LGInfo_OperCard_" + card.Color.ToString();
                        }
                    }
                }

                // 빈 카드용 이미지를 사용해라.
                if (spriteName == string.Empty)
                {
                    spriteName = "CBT_Icon/LGInfo_OperCard_Empty";
                }

                // 전략 카드의 스프라이트 이름을 변경.
                NGUIService.SetUIButtonSprite("NewGameUI", spriteName, StrategyCard[i]);

                // 상대팀 분석용이라면 전략 카드 버튼의 사용을 block시킨다.
                if (useForTeamAnalysis)
                {
                    // Colliders are only disabled here, never re-enabled, so a unit reused outside
                    // team analysis keeps its cards blocked.
                    StrategyCard[i].GetComponent<Collider>().enabled = false;
                }
            }
        }
        // 경기가 없다면
        else
        {
            // No set removes the sprites entirely instead of showing empty cards.
            for (int i = 0; i < StrategyCard.Length; i++)
            {
                // 스프라이트를 없앤다.
                NGUIService.SetUIButtonSprite("NewGameUI", string.Empty, StrategyCard[i]);
            }
        }
    }
}
