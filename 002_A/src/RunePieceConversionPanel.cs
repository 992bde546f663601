/*
 * Drives the rune piece conversion screen and keeps three pieces of state: a source hero, a
 * selected rune piece id and a chosen conversion target. From these it shows how many conversions
 * are left for each grade and what the conversion costs in gold. Piece and target choices arrive
 * as MessagingSystem messages rather than direct calls, so listeners are attached in Awake and
 * detached in OnDestroy. Init sets the source hero and clears the piece selection. The conversion
 * button opens a check popup, and a completion message resets the choices and opens the result
 * popup.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Items;
using Assets.GameClient.Script.Base;

public class RunePieceConversionPanel : PanelBase
{
    [SerializeField]
    UILabel ResearchLevel;

    [SerializeField]
    RunePieceTable RunePieceTable;

    [SerializeField]
    UILabel[] GradeCountList;

    [SerializeField]
    RunePieceConversion_TargetSelector TargetSelector;

    [SerializeField]
    UIWidget[] RuneConvertConfirmButtonAlignObjects;

    [SerializeField]
    UILabel RuneConvertCost;

    int sourceHeroIndex; // 기원할 영웅

    /// <summary>
    /// 0 means no piece is selected; both the cost display and the conversion button read 0 that
    /// way.
    /// </summary>
    int selectedRunePieceId; // 선택한 룬파편 아이디

    /// <summary>
    /// Null until a target message arrives; it is cleared again after a finished conversion, and
    /// the conversion button refuses to proceed while it is null.
    /// </summary>
    RunePieceConversionTargetInfo targetInfo; // 선택한 타입

    private void Awake()
    {
        DebugTools.Assert(ResearchLevel != null, "Assert!");
        DebugTools.Assert(RunePieceTable != null, "Assert!");
        // The three grade labels map to RuneGrade values 1 to 3 in SetLeftCountInfo, and the three
        // align widgets are the ones passed to the layout call in SetConversionCosts.
        DebugTools.Assert(GradeCountList.Length == 3, "Assert!");
        for (int i = 0; i < GradeCountList.Length; ++i)
        {
            DebugTools.Assert(GradeCountList[i] != null, "Assert!");
        }
        DebugTools.Assert(TargetSelector != null, "Assert!");
        DebugTools.Assert(RuneConvertConfirmButtonAlignObjects.Length == 3, "Assert!");
        DebugTools.Assert(RuneConvertCost != null, "Assert!");


        MessagingSystem.Instance.AttachListener(typeof(RunePieceSelectedMessage), HandleRunePieceSelectedMessage);
        MessagingSystem.Instance.AttachListener(typeof(RunePieceConversionTargetSelectedMessage), HandleRunePieceConversionTargetSelectedMessage);
        MessagingSystem.Instance.AttachListener(typeof(RunePieceConversionCompleteMessage), HandleRunePieceConversionCompleteMessage);
    }

    void OnDestroy()
    {
        // Detaching only while the MessagingSystem singleton is alive keeps OnDestroy from going
        // through Instance when the singleton is gone.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(RunePieceSelectedMessage), HandleRunePieceSelectedMessage);
            MessagingSystem.Instance.DetachListener(typeof(RunePieceConversionTargetSelectedMessage), HandleRunePieceConversionTargetSelectedMessage);
            MessagingSystem.Instance.DetachListener(typeof(RunePieceConversionCompleteMessage), HandleRunePieceConversionCompleteMessage);
        }
    }

    // Runepiece 선택한 경우
    bool HandleRunePieceSelectedMessage(BaseMessage msg)
    {
        // An inactive panel ignores piece selections and returns false; the other two handlers
        // have no such check.
        if (!gameObject.activeInHierarchy)
            return false;
        var message = msg as RunePieceSelectedMessage;
        if (message != null)
        {
            // The piece is looked up by type and grade; if no row matches, the id falls back to 0,
            // which the rest of the panel treats as no selection.
            selectedRunePieceId = (Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindRunePiece((int)message.runePieceType, (int)message.runePieceGrade)?.ObjectId ?? 0);
            SetConversionCosts();
            return true;
        }
        return false;
    }

    // 타입을 선택한 경우
    bool HandleRunePieceConversionTargetSelectedMessage(BaseMessage msg)
    {
        var message = msg as RunePieceConversionTargetSelectedMessage;
        if (message != null)
        {
            targetInfo = message.info;
            return true;
        }
        return false;
    }

    // 룬 전환 완료
    bool HandleRunePieceConversionCompleteMessage(BaseMessage msg)
    {
        var message = msg as RunePieceConversionCompleteMessage;
        if (message != null)
        {
            // The hero index carried by the completion message becomes the target shown in the
            // result popup.
            OnRuneConversionFinish(message.resultHeroIndex);
            return true;
        }
        return false;
    }

    public void Init(int heroIndex)
    {
        sourceHeroIndex = heroIndex;
        selectedRunePieceId = 0;
        // Text 23000 is formatted with the current rune research level.
        ResearchLevel.text = GameData.UITextRepository.Instance.GetText(23000, GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel.ToString());

        RunePieceTable.Init(heroIndex);
        TargetSelector.Init();

        // This runs after selectedRunePieceId has been reset to 0, so the cost is drawn for no
        // selected piece.
        RefreshRuneConversionInfo();
    }

    public void RefreshRuneConversionInfo()
    {
        int level = GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel;
        SetLeftCountInfo();
        SetConversionCosts();
    }

    // 잔여 전환 횟수 설정
    void SetLeftCountInfo()
    {
        // Grades 1 to 3 fill label slots 0 to 2. For example, a total of 5 with 2 used shows 3/5,
        // and a total of 2 with 2 used shows 0/2 with the 0 in red.
        for (int i = 1; i < 4; ++i)
        {
            RuneGrade grade = (RuneGrade)i;
            int countTotal = GetConvertCountTotal(grade);
            int convertedCount = GamePlayer.Instance.ResearchLabComponent.GetRunePieceChangeCount(grade);
            GradeCountList[i - 1].text = string.Format("{0}/{1}", GetLeftCountColoredString(countTotal - convertedCount), countTotal);
        }
    }

    // 레이블 컬러 반환
    string GetLeftCountColoredString(int leftCount)
    {
        // The first tag colors the count, [-] ends that color, and the trailing tag colors the
        // "/total" part. A count of 0 or less is red; a positive count uses the base color.
        string format = "{0}{1}[-][FAF0E6]";
        string colorTag;
        if (leftCount > 0) colorTag = "[FAF0E6]";
        else colorTag = "[FF0000]";

        return string.Format(format, colorTag, leftCount);
    }

    public void SetConversionCosts()
    {
        int cost = 0;
        // With no selected piece or an unknown id the row is null and the cost stays 0; otherwise
        // the cost is looked up by the piece's grade.
        CommonObjectTableCSV table = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find((int)ObjectKind.KIND_RUNEPIECE, selectedRunePieceId);
        if (null != table)
            cost = GamePlayer.Instance.ResearchLabComponent.GetRuneChangeCost((RuneGrade)table.Grade);

        // The gold check decides which color tag is put in front of the formatted cost.
        bool resourceEnough = GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_GOLD, cost);
        RuneConvertCost.text = string.Format("{0}{1}", GameDataUtility.GetResourceColorTag(resourceEnough), cost.ToString("N0"));

        // The three widgets are handed to the layout helper after the cost label's text has
        // changed.
        NGUIService.AlignObjectsPositionWidth(0, 0, new UIWidget[] { RuneConvertConfirmButtonAlignObjects[0], RuneConvertConfirmButtonAlignObjects[1], RuneConvertConfirmButtonAlignObjects[2] });
    }

    int GetConvertCountTotal(RuneGrade grade)
    {
        // The limits come from the research table row for the current rune research level. A grade
        // missing from GradeChangeCount gives 0, because TryGetValue leaves count at its default.
        RuneResearchTable table = RuneResearchTableRepository.Instance.Find(GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel);
        int count = 0;
        table.GradeChangeCount.TryGetValue(grade, out count);
        return count;
    }

    // 룬 전환 버튼 함수
    public void OnButtonRuneConversion()
    {
        // Both a piece and a target must be chosen; otherwise message 10327 is shown.
        if (selectedRunePieceId != 0 && targetInfo != null)
        {
            RuneResearchTable table = RuneResearchTableRepository.Instance.Find(GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel);
            CommonObjectTableCSV info = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find((int)ObjectKind.KIND_RUNEPIECE, selectedRunePieceId);
            if (null != info)
            {
                RuneGrade grade = (RuneGrade)info.Grade;
                int countTotal = GetConvertCountTotal(grade);
                int convertedCount = GamePlayer.Instance.ResearchLabComponent.GetRunePieceChangeCount(grade);
                // If conversions are left for this grade, the check popup opens with the current
                // selection; if none are left, message 10328 is shown instead.
                if (countTotal - convertedCount > 0)
                {
                    SceneManager.Instance.ShowPopup<RunePieceConversion_Result>(PopupType.RunePieceConversionResult, popup => { popup.InitCheck(sourceHeroIndex, targetInfo, selectedRunePieceId); });
                }
                else
                {
                    SceneManager.Instance.ShowConfirmPopup(10328);
                }

                // This gold check runs after either branch. It only requests an ad placement when
                // gold is short and does not stop the popup that was already requested.
                int cost = GamePlayer.Instance.ResearchLabComponent.GetRuneChangeCost((RuneGrade)info.Grade);
                if (!GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_GOLD, cost))
                {
                    TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughGoldExpose);
                }
            }
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10327);
        }
    }


    public void OnRuneConversionFinish(int heroIndex)
    {
        // The id is copied before it is cleared so the result popup can still show which piece was
        // converted.
        int runePieceId = selectedRunePieceId;
        RunePieceTable.Init(sourceHeroIndex);
        selectedRunePieceId = 0;
        targetInfo = null;
        TargetSelector.Init();
        RefreshRuneConversionInfo();

        // The result always shows a specific hero target, built from the index in the completion
        // message, whatever target type had been chosen.
        RunePieceConversionTargetInfo info = new RunePieceConversionTargetInfo();
        info.TargetType = RunePieceConversionTargetHeroUnit.RunePieceConversionTargetType.Hero;
        info.HeroIdx = heroIndex;
        SceneManager.Instance.ShowPopup<RunePieceConversion_Result>(PopupType.RunePieceConversionResult, popup => { popup.InitResult(sourceHeroIndex, info, runePieceId); });
    }
}
