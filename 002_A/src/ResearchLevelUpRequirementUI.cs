/*
 * Shows whether the player meets the requirements for the next level of one research type: account
 * rank, total research level and research points. SetLevelupReqUI stores the type and redraws at
 * once. When no next level exists the whole object is deactivated. Otherwise each requirement gets
 * an indicator sprite and a label colored by pass or fail. The ReqOk marker reflects rank and
 * total level only, while points are shown separately.
 */
using UnityEngine;

public class ResearchLevelUpRequirementUI : MonoBehaviour
{
    [SerializeField]
    private GameObject ReqOk;

    [SerializeField]
    private UISprite RankIndicator;
    [SerializeField]
    private UILabel RankLabel;

    [SerializeField]
    private UISprite LevelSumIndicator;
    [SerializeField]
    private UILabel LevelSumLabel;

    [SerializeField]
    private UISprite PointIndicator;
    [SerializeField]
    private UILabel PointLabel;
    [SerializeField]
    private UILabel PointValue;

    /// <summary>
    /// Read by RefreshUI; only SetLevelupReqUI assigns it.
    /// </summary>
    private GamePlayerResearchLab.ResearchType SelectedType;

    /// <summary>
    /// Label color for a met requirement, a yellow tone; ReqFailColor below is a dark red, and both
    /// are fully opaque.
    /// </summary>
    private Color32 ReqOkColor = new Color32(255, 248, 90, 255);
    private Color32 ReqFailColor = new Color32(173, 13, 13, 255);

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetLevelupReqUI(GamePlayerResearchLab.ResearchType type)
    {
        SelectedType = type;
        RefreshUI();
    }

    private void RefreshUI()
    {
        ResearchTable nextLevelTable = GamePlayer.Instance.ResearchLabComponent.GetNextLevelResearchTable(SelectedType);
        if (nextLevelTable == null)
        {
            // The object stays inactive until SetLevelupReqUI is called again for a type that
            // still has a next level.
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);

            // Rank passes when the player's rank is at least AccountRank: a requirement of 10
            // passes at rank 10 and fails at rank 9.
            bool bRankOk = nextLevelTable.AccountRank <= GamePlayer.Instance.PlayerRank;
            bool bLevelSumOk = nextLevelTable.TotalResearchLevel <= GamePlayer.Instance.ResearchLabComponent.GetTotalResearchLevel();
            // Points are left out of ReqOk and get their own indicator below.
            SetReqOk(bRankOk && bLevelSumOk);

            SetRankIndicator(bRankOk);
            SetRankLabel(nextLevelTable.AccountRank, bRankOk);

            SetLevelSumIndicator(bLevelSumOk);
            SetLevelSumLabel(nextLevelTable.TotalResearchLevel, GamePlayer.Instance.ResearchLabComponent.GetTotalResearchLevel(), bLevelSumOk);

            int currentPoint = GamePlayer.Instance.ResearchPoint;
            // Equal amounts pass, so 500 points against an UpgradePoint of 500 is enough.
            bool bPointOk = currentPoint >= nextLevelTable.UpgradePoint;
            SetPointIndicator(bPointOk);
            SetPointLabels(nextLevelTable.UpgradePoint, currentPoint, bPointOk);
        }
    }

    private void SetReqOk(bool bOk)
    {
        ReqOk.SetActive(bOk);
    }

    private void SetIndicator(UISprite spr, bool bOk)
    {
        string atlasName = "NewGameUI";
        // The two sprite names stand for the met and unmet states.
        string spriteName = bOk ? "CBT_Base/Tutorial_NextClick2" : "CBT_Base/Tutorial_NextClick";
        NGUIService.SetUISprite(atlasName, spriteName, spr, false);
    }

    private void SetLabelColor(UILabel label, bool bOk)
    {
        label.color = bOk ? ReqOkColor : ReqFailColor;
    }

    private void SetRankIndicator(bool bOk)
    {
        SetIndicator(RankIndicator, bOk);
    }

    private void SetRankLabel(int rankLimit, bool bOk)
    {
        RankLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(23003), rankLimit, GamePlayer.Instance.PlayerRank);
        SetLabelColor(RankLabel, bOk);
    }

    private void SetLevelSumIndicator(bool bOk)
    {
        SetIndicator(LevelSumIndicator, bOk);
    }

    private void SetLevelSumLabel(int sumLimit, int currentSum, bool bOk)
    {
        LevelSumLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(23004), sumLimit, currentSum);
        SetLabelColor(LevelSumLabel, bOk);
    }

    private void SetPointIndicator(bool bOk)
    {
        SetIndicator(PointIndicator, bOk);
    }

    private void SetPointLabels(int req, int current, bool bOk)
    {
        PointValue.text = string.Format(GameData.UITextRepository.Instance.GetText(23010), req, current);
        // The point value and its caption are given the same color.
        SetLabelColor(PointValue, bOk);

        SetLabelColor(PointLabel, bOk);
    }
}
