/*
 * Popup that shows a rune piece conversion in one of two modes. InitCheck shows it as a
 * confirmation before sending, with OK/cancel buttons; InitResult shows the outcome afterwards,
 * with a single confirm button. Both store the source hero, target info and piece id, then share
 * Init, which creates two display-only target slots on first use, fills in names and the piece
 * icon, and shows the panel. Confirming sends the conversion request and hides the popup; the
 * panel's completion handler later reopens it in result mode.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Items;
using Assets.GameClient.Script.Base;

public class RunePieceConversion_Result : PanelBase
{
    [SerializeField]
    GameObject SourcePos;

    [SerializeField]
    GameObject TargetPos;

    [SerializeField]
    UILabel SourceName; // 기원한 영웅 이름

    [SerializeField]
    UILabel TargetName; // 대상 영웅 이름

    [SerializeField]
    UISprite RunePieceIcon;

    [SerializeField]
    UILabel[] RunePieceName; // 기원할 룬파편 이름

    [SerializeField]
    UILabel InfoText;

    [SerializeField]
    GameObject OkCancelButton;

    [SerializeField]
    GameObject ConfirmButton;

    [SerializeField]
    GameObject RunePieceConversionTargetHeroUnitPrefab;

    int sourceHeroIndex; // 기원할 영웅

    int selectedRunePieceId; // 선택한 룬파편 아이디

    RunePieceConversionTargetInfo targetInfo; // 선택한 타입

    /// <summary>
    /// Created on the first Init and reused afterwards, so reopening the popup does not add more
    /// slots.
    /// </summary>
    RunePieceConversionTargetHeroUnit Source;
    RunePieceConversionTargetHeroUnit Target;

    // 확인 전용
    public void InitCheck(int sourceHeroIndex, RunePieceConversionTargetInfo targetInfo, int runePieceId)
    {
        this.sourceHeroIndex = sourceHeroIndex;
        this.targetInfo = targetInfo;
        this.selectedRunePieceId = runePieceId;

        InfoText.text = GameData.UITextRepository.Instance.GetText(17148);

        OkCancelButton.SetActive(true);
        ConfirmButton.SetActive(false);

        Init();
    }

    // 결과 전용
    public void InitResult(int sourceHeroIndex, RunePieceConversionTargetInfo targetInfo, int runePieceId)
    {
        this.sourceHeroIndex = sourceHeroIndex;
        this.targetInfo = targetInfo;
        this.selectedRunePieceId = runePieceId;

        InfoText.text = GameData.UITextRepository.Instance.GetText(17150);

        OkCancelButton.SetActive(false);
        ConfirmButton.SetActive(true);

        Init();
    }

    void Init()
    {
        if (Source == null)
        {
            Source = CreateHeroObject(SourcePos);
        }
        if (Target == null)
        {
            Target = CreateHeroObject(TargetPos);
        }

        // The source index must resolve to a hero, since hero is dereferenced without a null
        // check.
        PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(sourceHeroIndex);
        Source.InitHeroTarger(hero.HeroIndex);
        Source.DisableInteraction();
        HeroClientCSV heroInfo = HeroClientCSVRepository.Instance.Find(hero.HeroId);
        SourceName.text = GameData.UITextRepository.Instance.GetText(17149, heroInfo.localname);

        // Random and class targets show the generic texts 17144 and 17145; a specific hero shows
        // its localized name through text 17149, the same format used for the source.
        switch (targetInfo.TargetType)
        {
            case RunePieceConversionTargetHeroUnit.RunePieceConversionTargetType.Random:
                Target.InitRandomTarget();
                TargetName.text = GameData.UITextRepository.Instance.GetText(17144);
                break;
            case RunePieceConversionTargetHeroUnit.RunePieceConversionTargetType.Class:
                Target.InitClassTarget(targetInfo.HeroType);
                TargetName.text = GameData.UITextRepository.Instance.GetText(17145);
                break;
            case RunePieceConversionTargetHeroUnit.RunePieceConversionTargetType.Hero:
                Target.InitHeroTarger(targetInfo.HeroIdx);
                PlayerHero TargetHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(targetInfo.HeroIdx);
                HeroClientCSV TargetHeroInfo = HeroClientCSVRepository.Instance.Find(TargetHero.HeroId);
                TargetName.text = GameData.UITextRepository.Instance.GetText(17149, TargetHeroInfo.localname);
                break;
        }

        CommonObjectTableCSV table = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find((int)ObjectKind.KIND_RUNEPIECE, selectedRunePieceId);
        if (table != null)
        {
            NGUIService.SetUISprite("NewGameUI", table.IconName, RunePieceIcon, false);

            // There is one label per grade from 1 to 3. Every label gets the piece name, but only
            // the label for the piece's grade is shown; grade 2, for example, shows label index 1.
            for (int grade = 1; grade < 4; ++grade)
            {
                int labelIndex = grade - 1;
                RunePieceName[labelIndex].gameObject.SetActive(grade == table.Grade);
                RunePieceName[labelIndex].text = table.Name;
            }
        }

        Show();
    }

    public void OnConfirmRunePieceConvert()
    {
        // The loading indicator is shown before the send, and the popup hides at once rather than
        // waiting for a reply.
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        SendManager.SendResearchRuneChange(sourceHeroIndex, selectedRunePieceId, targetInfo);

        Hide();
    }

    RunePieceConversionTargetHeroUnit CreateHeroObject(GameObject parent)
    {
        GameObject unit = NGUITools.AddChild(parent, RunePieceConversionTargetHeroUnitPrefab);
        return unit.GetComponent<RunePieceConversionTargetHeroUnit>();
    }
}
