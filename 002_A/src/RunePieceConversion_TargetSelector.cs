/*
 * Builds and refreshes the target choices for rune piece conversion: one random slot, one slot per
 * distinct class among owned heroes, and one slot per owned hero. Slot objects are kept in lists,
 * added only when more are needed, and re-initialized on each Init. Class and hero choices are
 * gated by research level thresholds from RuneResearchTableRepository. The threshold texts switch
 * between enabled and disabled labels, and cover objects are shown while the level is below a
 * threshold. Show separately builds a thumbnail list of owned heroes that hides the source hero.
 */
using UnityEngine;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using Assets.GameClient.Script.Base;

public class RunePieceConversion_TargetSelector : MonoBehaviour
{
    [SerializeField]
    UILabel EnableClassChoiceResearchLevel;

    [SerializeField]
    UILabel EnableClassChoiceResearchLevelDisabled;

    [SerializeField]
    UILabel EnableHeroChoiceResearchLevel;

    [SerializeField]
    UILabel EnableHeroChoiceResearchLevelDisabled;

    [SerializeField]
    GameObject RandomTargetPos;

    [SerializeField]
    UIGrid ClassListGrid;

    [SerializeField]
    GameObject ClassChoiceDisable;

    [SerializeField]
    UIScrollView HeroListScrollView;

    [SerializeField]
    UIGrid HeroListGrid;

    [SerializeField]
    GameObject HeroChoiceDisable;

    [SerializeField]
    GameObject RunePieceConversionTargetPrefab;


    RunePieceConversionTargetHeroUnit RandomTarget;

    List<RunePieceConversionTargetHeroUnit> ClassTargets = new List<RunePieceConversionTargetHeroUnit>();

    List<RunePieceConversionTargetHeroUnit> HeroTargets = new List<RunePieceConversionTargetHeroUnit>();

    int SourceHeroIdx { get; set; }

    RuneResearchTable Table { get; set; }

    public void Init()
    {
        SetReserchLevelText();
        SetTargets();
    }

    void SetReserchLevelText()
    {
        // Each threshold text goes into exactly one of its two labels and the other is emptied. At
        // level 4 with a class threshold of 5, for example, only the disabled label shows the
        // text.
        int classChoiceLevel = RuneResearchTableRepository.Instance.ClassEnabledLevel;
        bool enableClassChoice = GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel >= classChoiceLevel;
        string levelText = GameData.UITextRepository.Instance.GetText(17147, classChoiceLevel.ToString());
        EnableClassChoiceResearchLevel.text = enableClassChoice ? levelText : string.Empty;
        EnableClassChoiceResearchLevelDisabled.text = enableClassChoice ? string.Empty : levelText;

        int heroChoiceLevel = RuneResearchTableRepository.Instance.HeroEnabledLevel;
        bool enableHeroChoice = GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel >= heroChoiceLevel;
        string heroChoiceLevelText = GameData.UITextRepository.Instance.GetText(17147, heroChoiceLevel.ToString());
        EnableHeroChoiceResearchLevel.text = enableHeroChoice ? heroChoiceLevelText : string.Empty;
        EnableHeroChoiceResearchLevelDisabled.text = enableHeroChoice ? string.Empty : heroChoiceLevelText;
    }

    void SetTargets()
    {
        if (RandomTarget == null)
        {
            RandomTarget = CreateTargetObject(RandomTargetPos);
        }
        RandomTarget.InitRandomTarget();

        // 클래스 타겟들 세팅
        List<HeroTypes> types = new List<HeroTypes>();
        Dictionary<int, PlayerHero> heroes = GamePlayer.Instance.HeroesComponent.GetHeroes();
        // The lists only grow. When the hero count drops, surplus slots are left as they were and
        // are not re-initialized.
        if (HeroTargets.Count < heroes.Count)
        {
            int adjustCount = heroes.Count - HeroTargets.Count;
            for (int i = 0; i < adjustCount; i++)
            {
                var target = CreateTargetObject(HeroListGrid.gameObject);
                if (target != null)
                    HeroTargets.Add(target);
            }
        }

        int targetIndex = 0;
        // Dictionary enumeration order decides the hero slot order and also the class order, since
        // each class is added when it is first seen.
        foreach (var hero in heroes)
        {
            if (!types.Contains(hero.Value.HeroType))
            {
                types.Add(hero.Value.HeroType);
            }

            // targetIndex follows the enumeration, so slot i shows the i-th hero enumerated.
            HeroTargets[targetIndex++].InitHeroTarger(hero.Value.HeroIndex);
        }

        if (ClassTargets.Count < types.Count)
        {
            int adjustCount = types.Count - ClassTargets.Count;
            for (int i = 0; i < adjustCount; i++)
            {
                var target = CreateTargetObject(ClassListGrid.gameObject);
                if (target != null)
                    ClassTargets.Add(target);
            }
        }

        for (int i = 0; i < types.Count; ++i)
        {
            ClassTargets[i].InitClassTarget(types[i]);
        }

        // 룬 전환 예약 세팅
        int level = GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel;
        // Covers are active below the threshold; at or above it they are hidden.
        ClassChoiceDisable.SetActive(level < RuneResearchTableRepository.Instance.ClassEnabledLevel);
        HeroChoiceDisable.SetActive(level < RuneResearchTableRepository.Instance.HeroEnabledLevel);
    }

    RunePieceConversionTargetHeroUnit CreateTargetObject(GameObject parent)
    {
        GameObject obj = NGUITools.AddChild(parent, RunePieceConversionTargetPrefab);
        RunePieceConversionTargetHeroUnit unit = obj.GetComponent<RunePieceConversionTargetHeroUnit>();
        return unit;
    }

    public void Show(int sourceHeroIdx)
    {
        SourceHeroIdx = sourceHeroIdx;
        // CreateHeroList reads Table; if no row is found, effectiveHeroChoice is false and every
        // hero thumbnail is grayed out and made untouchable.
        Table = RuneResearchTableRepository.Instance.Find(GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel);

        CreateHeroList();
        gameObject.SetActive(true);
    }

    // 영웅 리스트 생성
    void CreateHeroList()
    {
        GameObject HeroThumbPrefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommonUnit/HeroThumbNew");
        if (HeroListGrid == null || HeroThumbPrefab == null) return;

        bool effectiveHeroChoice = Table != null ? Table.EnableHeroChoice : false;

        // 보유한 영웅 수와 생성된 영웅 수가 다르면 다시 생성
        if (HeroListGrid.transform.childCount != GamePlayer.Instance.HeroesComponent.HeroIndexList.Count)
        {
            // The list is rebuilt only when the child count differs from the owned hero count;
            // otherwise the existing thumbnails are just restyled, for example for a new source
            // hero.
            NGUIService.DestroyAllChildUI(HeroListGrid.transform);

            foreach (int heroIndex in GamePlayer.Instance.HeroesComponent.HeroIndexList)
            {
                GameObject HeroThumbGo = NGUITools.AddChild(HeroListGrid.gameObject, HeroThumbPrefab);
                // The object name holds the hero index so SetHeroThumb can compare it with the
                // source hero.
                HeroThumbGo.name = heroIndex.ToString();

                HeroThumb HeroThumb = HeroThumbGo.GetComponent<HeroThumb>();
                if (HeroThumb)
                {
                    HeroThumb.SetMyHero(heroIndex, HeroThumb.HeroThumbType.Normal, true, true);
                }


                UIEventTrigger eventTrigger = HeroThumbGo.GetComponent<UIEventTrigger>();
                if (eventTrigger)
                {
                    // The click delegate is added only when onClick is empty, so a thumbnail that
                    // already has a handler does not get a second one.
                    if (eventTrigger.onClick.Count < 1)
                    {
                        eventTrigger.onClick.Add(new EventDelegate(this, "OnButtonHero"));
                    }
                }

                SetHeroThumb(HeroThumbGo, effectiveHeroChoice);
            }
        }
        else
        {
            for (int i = 0; i < HeroListGrid.transform.childCount; i++)
            {
                Transform obj = HeroListGrid.transform.GetChild(i);
                if (obj == null)
                {
                    continue;
                }

                SetHeroThumb(obj.gameObject, effectiveHeroChoice);
            }
        }

        // The grid is repositioned after its children change, and the scroll view is reset to its
        // start.
        HeroListGrid.Reposition();
        if (HeroListScrollView)
        {
            HeroListScrollView.ResetPosition();
        }
    }

    // 룬전환 연구 영웅리스트 썸네일의 상태
    void SetHeroThumb(GameObject heroGameObject, bool setEnabled)
    {
        if (heroGameObject == null) return;

        HeroThumb back = heroGameObject.GetComponent<HeroThumb>();
        // A disabled choice gets the gray shader; an enabled one does not.
        if (null != back)
            back.SetHeroThumbShader(!setEnabled); // grayColor

        // Touch input follows the same flag, and this line needs a Collider on every thumbnail.
        heroGameObject.GetComponent<Collider>().enabled = setEnabled;   // 터치여부
        // The source hero's thumbnail is deactivated; with source index 7, for example, the child
        // named "7" is hidden.
        heroGameObject.SetActive(heroGameObject.name != SourceHeroIdx.ToString());  // 자기자신은 제외
    }
}
