/*
 * Shows the energy cost of the PvE stage stored in mOpponentId and switches the button sprite and
 * glow effect depending on whether the current energy covers that cost.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

// 전투 시작
public class PveStageStartButton : MonoBehaviour
{
    [SerializeField]
    private UIButton Button;

    [SerializeField]
    private UILabel EnergyCost;

    [SerializeField]
    private UIWidget[] AlignWidgets;

    [SerializeField]
    private GameObject ButtonEffect;
    
    [SerializeField]
    private string EnabledButtonSpriteName = string.Empty;
    
    [SerializeField]
    private string DisabledButtonSpriteName = string.Empty;

    private int mOpponentId;
    
    public void Init(int opponentId, int currentEnergy)
    {
        mOpponentId = opponentId;

        Init(currentEnergy);
    }

    /// <summary>
    /// Uses the last stored mOpponentId, so the two-argument overload must run first to pick the
    /// stage.
    /// </summary>
    public void Init(int currentEnergy)
    {
        var pveStageTable = PVEStageCSVRepository.Instance.Find(mOpponentId);
        var exploreConsumeEnergy = GamePlayer.Instance.PVEComponent.GetExploreConsumeEnergy(pveStageTable);
        if (pveStageTable != null)
        {   
            // The color tag from GetResourceColorTag is placed before the cost number.
            EnergyCost.text = GameDataUtility.GetResourceColorTag(exploreConsumeEnergy, currentEnergy) + exploreConsumeEnergy;
        }
        else
        {
            EnergyCost.text = string.Empty;
        }
        
        // Equal energy counts as enough, e.g. a cost of 6 with 6 energy enables the button.
        var enoughEnergy = exploreConsumeEnergy <= currentEnergy;

        var startButtonSpriteName = enoughEnergy ? EnabledButtonSpriteName : DisabledButtonSpriteName;
        NGUIService.SetUIButtonSprite("NewGameUI", startButtonSpriteName, Button);

        ButtonEffect.SetActive(enoughEnergy);

                // 정렬 필요한 오브젝트
        if (AlignWidgets.Length >= 3)
        {
            NGUIService.AlignObjectsPositionWidth(0, 0, AlignWidgets[0], AlignWidgets[1], AlignWidgets[2]);
        }
    }
}
