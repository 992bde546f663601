/*
 * Builds the promotion result panel shown after a league ends, from the current grade, the final
 * rank and the final team power. Init looks up the current grade row and the next grade row,
 * falling back to the current row when no open next grade exists. It fills both icon and name
 * pairs, colours the two requirement labels, and then sets the NPC text, the success and fail
 * objects and UpgradeSuccess. Init has to run before the object is enabled, because OnEnable and
 * PlaySound both read the UpgradeSuccess value that SetResult leaves behind.
 */
using UnityEngine;

public class SceneLeagueFinishNextLeagueUI : MonoBehaviour
{
    [SerializeField]
    private GameObject IsSuccess;
    [SerializeField]
    private GameObject IsFail;

    [SerializeField]
    private UISprite PrevLeagueGradeIcon;
    [SerializeField]
    private UILabel PrevLeagueGradeLabel;

    [SerializeField]
    private UISprite NextLeagueGradeIcon;
    [SerializeField]
    private UILabel NextLeagueGradeLabel;

    /// <summary>
    /// Colour applied to a requirement label whose condition was met; PromotionFailColor is applied
    /// when it was not.
    /// </summary>
    private Color32 PromotionSuccesColor = new Color32(22, 225, 12, 255);
    private Color32 PromotionFailColor = new Color32(144, 58, 59, 255);
    
    [SerializeField]
    private Animator ResultAnimator;

    /// <summary>
    /// Starts false and is only written when an open next grade exists, so at the top grade the
    /// animation and sound take the fail branch.
    /// </summary>
    private bool UpgradeSuccess = false;

    [SerializeField]
    private UILabel PromotionRequiredRank;
    [SerializeField]
    private UILabel PromotionRequiredBattlepower;
    [SerializeField]
    private UILabel NPCDescription;

    private int CurrentLeagueGrade = 0;
    private int CurrentLeagueFinaleRank = 0;

    // 음원 정보.
    [SerializeField]
    private string SoundName_Success = string.Empty;
    [SerializeField]
    private string SoundName_Fail = string.Empty;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        // Runs on every activation, so the animation replays whenever the parent re-enables this
        // panel after Init.
        SetResultAnimator(UpgradeSuccess);
    }

    // 초기화 함수.
    public void Init(int currentLeagueGrade, int finalRank, int finalPower)
    {
        CurrentLeagueGrade = currentLeagueGrade;
        CurrentLeagueFinaleRank = finalRank;

        LeagueGradeCSV currentGradeLeagueCSV = A.LeagueGradeRepository.Instance.Find(CurrentLeagueGrade);
        LeagueGradeCSV nextGradeLeagueCSV = A.LeagueGradeRepository.Instance.Find(CurrentLeagueGrade + 1);

        // When the next grade row is missing or has open == 0, the next-league slot repeats the
        // current grade, and the text-setting methods below blank their texts.
        if (nextGradeLeagueCSV == null || nextGradeLeagueCSV.open == 0)
            nextGradeLeagueCSV = currentGradeLeagueCSV;

        SetLeagueIconAndName(currentGradeLeagueCSV, PrevLeagueGradeIcon, PrevLeagueGradeLabel);
        SetLeagueIconAndName(nextGradeLeagueCSV, NextLeagueGradeIcon, NextLeagueGradeLabel);

        // Lower rank numbers are better. For example, with promotion 5, a final rank of 3 passes
        // (3 <= 5) and a final rank of 6 fails.
        bool isRankCondition = (finalRank <= currentGradeLeagueCSV.promotion);
        // The team power is compared with the next grade's minimum, or with the current grade's
        // minimum after the fallback above.
        bool isBattlepowerCondition = (finalPower >= nextGradeLeagueCSV.min_team_power);
        SetRequiredLabels(currentGradeLeagueCSV, nextGradeLeagueCSV, isRankCondition, isBattlepowerCondition);

        SetResult(currentGradeLeagueCSV, nextGradeLeagueCSV, isRankCondition, isBattlepowerCondition);
    }

    private void SetLeagueIconAndName(LeagueGradeCSV LeagueCSV, UISprite Icon, UILabel label)
    {
        NGUIService.SetLeagueGradeIcon(Icon, LeagueCSV.LeagueGradeId, "NewGameUI", "CBT_Icon");
        NGUIService.SetLeagueGradeText(label, LeagueCSV.LeagueGradeId, "{0}");
    }

    // 다음 리그 아이콘 출력.
    private void SetNextLeagueIconAndName(LeagueGradeCSV nextGradeLeagueCSV)
    {
        NGUIService.SetLeagueGradeIcon(NextLeagueGradeIcon, nextGradeLeagueCSV.LeagueGradeId, "NewGameUI", "CBT_Icon");
    }

    // 필수 조건 출력.
    private void SetRequiredLabels(LeagueGradeCSV currentGradeLeagueCSV, LeagueGradeCSV nextGradeLeagueCSV, bool bRankCondition, bool bBattlePowerCondition)
    {
        if (currentGradeLeagueCSV == null) return;

        if (PromotionRequiredRank)
        {
            // Text id 10541 receives the current league name and its promotion rank limit; the
            // colour below is still set even when the text is blank.
            PromotionRequiredRank.text = (nextGradeLeagueCSV == null || nextGradeLeagueCSV.open == 0) ? string.Empty : string.Format(GameData.UITextRepository.Instance.GetText(10541), currentGradeLeagueCSV.league_name, currentGradeLeagueCSV.promotion);
            PromotionRequiredRank.color = bRankCondition ? PromotionSuccesColor : PromotionFailColor;
        }
        if (PromotionRequiredBattlepower)
        {
            // The "N0" format adds group separators and drops decimals, so 1234567 becomes
            // "1,234,567" under an English culture.
            PromotionRequiredBattlepower.text = (nextGradeLeagueCSV == null || nextGradeLeagueCSV.open == 0) ? string.Empty : string.Format(GameData.UITextRepository.Instance.GetText(10540), nextGradeLeagueCSV.min_team_power.ToString("N0"));
            PromotionRequiredBattlepower.color = bBattlePowerCondition ? PromotionSuccesColor : PromotionFailColor;
        }
    }

    // NPC 멘트 출력.
    private void SetResult(LeagueGradeCSV currentGradeLeagueCSV, LeagueGradeCSV nextGradeLeagueCSV, bool bRankCondition, bool bBattlePowerCondition)
    {
        if (currentGradeLeagueCSV == null) return;

        if (NPCDescription == null)
            return;
        
        if (nextGradeLeagueCSV != null && nextGradeLeagueCSV.open != 0)
        {
            // Promotion needs both conditions. Text id 10593 is used when both pass, and 10594 is
            // used otherwise.
            int message_msgId = (bRankCondition && bBattlePowerCondition) ? 10593 : 10594;
            // The message names the league the player ends up in, which is the next league on
            // promotion and the current one otherwise.
            NPCDescription.text = string.Format(GameData.UITextRepository.Instance.GetText(message_msgId), (bRankCondition && bBattlePowerCondition) ? nextGradeLeagueCSV.league_name : currentGradeLeagueCSV.league_name);

            if (IsSuccess)
                IsSuccess.SetActive(bRankCondition && bBattlePowerCondition);
            if (IsFail)
                IsFail.SetActive(!bRankCondition || !bBattlePowerCondition);

            // Stored so that the next OnEnable and PlaySound follow this result.
            UpgradeSuccess = bRankCondition && bBattlePowerCondition;

            if (!(bRankCondition && bBattlePowerCondition))
            {
                // A promotion-failure placement is requested only on the failure path.
                TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[] { TapjoyManager.PlacementEnum.LeaguePromotionFail });
            }
        }
        else
        {
            // 최고 승급 리그 멘트는 비워준다.
            NPCDescription.text = string.Empty;
        }
    }

    // NPC 결과 애니메이션
    private void SetResultAnimator(bool bSuccess)
    {
        if (ResultAnimator == null)
            return;

        // The animator must contain states named exactly "Success" and "Fail".
        ResultAnimator.Play(bSuccess ? "Success" : "Fail");
    }

    public void PlaySound()
    {
        SoundEffectManager.Instance.PlayClip(UpgradeSuccess ? SoundName_Success : SoundName_Fail, true);
    }
}
