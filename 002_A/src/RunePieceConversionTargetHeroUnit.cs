/*
 * One selectable conversion target slot, set up as a random, class or specific-hero target.
 * Clicking it highlights the slot and broadcasts a target-selected message carrying its type,
 * class and hero index. Every slot listens for that message and clears its own highlight when the
 * broadcast values differ from its own, so only the matching slot stays highlighted.
 */
using VALMEBEX.GameLogic.Character;
using UnityEngine;

public class RunePieceConversionTargetHeroUnit : MonoBehaviour
{
    [SerializeField]
    UISprite Icon;

    [SerializeField]
    UITexture HeroThumb;

    [SerializeField]
    GameObject QuestionMark;

    [SerializeField]
    GameObject Selected;

    /// <summary>
    /// TargetType, HeroType and HeroIdx together identify the slot. Each Init method sets only the
    /// fields it covers, so the other fields keep their earlier or default values.
    /// </summary>
    RunePieceConversionTargetType TargetType { get; set; }

    HeroTypes HeroType { get; set; }

    int HeroIdx { get; set; } // 영웅 인덱스


    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(RunePieceConversionTargetSelectedMessage), HandleRunePieceConversionTargetSelectedMessage);
    }

    void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(RunePieceConversionTargetSelectedMessage), HandleRunePieceConversionTargetSelectedMessage);
        }
    }

    // 타입을 선택한 경우
    bool HandleRunePieceConversionTargetSelectedMessage(BaseMessage msg)
    {
        RunePieceConversionTargetSelectedMessage message = msg as RunePieceConversionTargetSelectedMessage;
        if (message != null)
        {
            // Any field that differs clears the highlight; the clicked slot matches on all three
            // and keeps the highlight it set in OnClicked.
            if (TargetType != message.info.TargetType || HeroType != message.info.HeroType || HeroIdx != message.info.HeroIdx)
            {
                SetSelected(false);
            }
            // Returns true even when nothing changed, because the message was of the handled type.
            return true;
        }
        return false;
    }

    // 전체 영웅 중 하나 세팅 : 랜덤
    public void InitRandomTarget()
    {
        Icon.gameObject.SetActive(true);
        NGUIService.SetUISprite("NewGameUI", "CBT_Base/HeroCoverFrame", Icon, false);
        HeroThumb.gameObject.SetActive(false);
        QuestionMark.SetActive(true);
        SetSelected(false);

        TargetType = RunePieceConversionTargetType.Random;
    }

    // 전체 영웅 중 하나 세팅 : 클래스 랜덤
    public void InitClassTarget(HeroTypes type)
    {
        Icon.gameObject.SetActive(true);
        string iconkey = "CBT_Icon/RoundClass_" + type.ToString();
        NGUIService.SetUISprite("NewGameUI", iconkey, Icon, false);
        HeroThumb.gameObject.SetActive(false);
        QuestionMark.SetActive(false);
        SetSelected(false);

        TargetType = RunePieceConversionTargetType.Class;
        HeroType = type;
    }

    // 대상 영웅 리스트에서 가져오는 경우
    public void InitHeroTarger(int heroIndex)
    {
        Icon.gameObject.SetActive(false);
        HeroThumb.gameObject.SetActive(true);
        QuestionMark.SetActive(false);
        SetSelected(false);

        TargetType = RunePieceConversionTargetType.Hero;
        HeroIdx = heroIndex;

        PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
        // If the hero index is not found, the thumbnail stays active but no portrait is set.
        if (hero != null)
            NGUIService.SetHeroPortraitByHeroId(HeroThumb, hero.HeroId, false);
    }

    public void DisableInteraction()
    {
        // Disabling the BoxCollider removes click input; the result popup uses this for its
        // display-only copies.
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        if (collider != null)
            collider.enabled = false;
    }

    public void OnClicked()
    {
        // The highlight is set before broadcasting; the broadcast also reaches this slot, whose
        // values match, so the highlight stays.
        SetSelected(true);
        MessagingSystem.Instance.TriggerMessage(new RunePieceConversionTargetSelectedMessage(TargetType, HeroType, HeroIdx));
    }

    void SetSelected(bool selected)
    {
        Selected.SetActive(selected);
    }

	public enum RunePieceConversionTargetType
	{
		Random = 0,
		Class,
		Hero,
	}
}
