/*
 * Fills one strategy card widget from the card data and card info tables: frame color, name,
 * illustration, description, how-to-get text, PvE and league markers, weekly use count, and the
 * locked or depleted overlays. An id missing from either table resets the widget to the empty
 * state. A successful Init renames the widget's GameObject to the card id, and a click opens the
 * card info box for that id unless a tutorial flag blocks it.
 */
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;
using GameData;
using UnityEngine;

/// <summary>
/// 전략 카드의 UI를 그려주는 컴포넌트
/// </summary>
public class StrategyCardUI : MonoBehaviour
{    
    [SerializeField]
    private UISprite CardFrame;
    [SerializeField]
    private UILabel CardName;
    [SerializeField]
    private UITexture CardTexture;
    [SerializeField]
    private UILabel CardDescription;
    [SerializeField]
    private UILabel UseCount; // 사용 횟수를 보여준다.

    [SerializeField]
    private GameObject Locked; // 잠김 표시 오브젝트
    [SerializeField]
    private GameObject Unavailable; // 사용 불가 표시 오브젝트
    [SerializeField]
    private GameObject ForPVE;
    [SerializeField]
    private GameObject ForLeague;
    [SerializeField]
    private BoxCollider Collider;
    [SerializeField]
    private GameObject NotSelected;

    [SerializeField]
    private UILabel HowToGet;               // 덱 편성과 연동


    /// <summary>
    /// 0 after InitEmpty; otherwise the id from the last successful Init.
    /// </summary>
    public int cardId { get; private set; }

    /// <summary>
    /// 카드의 정보를 화면에 그림
    /// </summary>
    /// <param name="cardId"></param>
    public void Init(int cardId)
    {        
        // Non-clickable, unlocked and not depleted, with int.MinValue as the count, so the use
        // count label ends up empty unless the card has no weekly limit.
        Init(cardId, false, false, false, int.MinValue);
    }

    public void InitEmpty()
    {
        // Uses frame sprite _00, clears every text and the texture, hides all markers and
        // overlays, and shows NotSelected.
        NGUIService.SetUISprite("NewGameUI", "CBT_Base/StrategyCardFrameBig_00", CardFrame);
        cardId = 0;
        CardName.text = string.Empty;
        CardTexture.mainTexture = null;
        CardDescription.text = string.Empty;
        if (UseCount != null)
        {
            UseCount.text = "-";
        }

        Locked.SetActive(false);
        Unavailable.SetActive(false);
        ForPVE.SetActive(false);
        ForLeague.SetActive(false);
        NotSelected.SetActive(true);

        if (HowToGet != null)
        {
            HowToGet.text = string.Empty;
        }
    }

    public void Init(int cardId, bool enableClick, bool isLocked, bool isDepleted, int useCount)
    {
        var card = CardDataRepository.Instance.Find(cardId);

        if (card == null)
        {
            InitEmpty();
            return;
        }

        // Both lookups must succeed; if either fails, the widget shows the empty state and cardId
        // becomes 0.
        var cardInfo = A.CS_StrategyCardInfoCsvRepositories.instance.Find(cardId);

        if (cardInfo == null)
        {
            InitEmpty();
            return;
        }

        this.cardId = cardId;

        SetCardFrame(card.Color);

        CardName.text = cardInfo.Name;        

        CardTexture.mainTexture = GetCardIllustTexture(cardInfo);
        CardDescription.text = cardInfo.Desc;

        NotSelected.SetActive(false);

        if (HowToGet != null)
        {
            HowToGet.text = cardInfo.GetDesc;
        }

        if (Collider)
        {
            Collider.enabled = enableClick;
        }

        SetUsableMode(cardInfo.ForPVE != 0, cardInfo.ForLeague != 0);

        // Renames the GameObject to the card id; for example, card 1203 becomes 1203.
        name = cardId.ToString();

        #region UseCount
        // Use Count remain.
        SetUseCountLabel(cardInfo, useCount);
        #endregion

        SetCardUsability(isLocked, isDepleted);
    }

    /// <summary>
    /// 정보에보기에서 카드를 사용할 수 있는 횟수에 대한 텍스트를 갱신한다.
    /// </summary>
    /// <param name="cardInfo"></param>
    /// <param name="remainCount">카드를 사용할 수 있는 횟수. 정확한 값이 아니라 의미상의 값</param>
    private void SetUseCountLabel(StrategyCardInfoCSV cardInfo, int remainCount)
    {
        if (UseCount == null)
        {
            return;
        }

        if (cardInfo == null)
        {
            if (UseCount != null)
            {
                UseCount.text = string.Empty;
            }
            return;
        }

        // Order matters: a card with WeeklyUseCount 0 shows - whatever count is passed, before the
        // sentinels int.MaxValue (also -) and int.MinValue (empty) are checked.
        if (cardInfo.WeeklyUseCount == 0)
        {
            UseCount.text = "-";
            return;
        }

        if (remainCount == int.MaxValue)
        {
            UseCount.text = "-";
            return;
        }

        if (remainCount == int.MinValue)    // query fail
        {
            UseCount.text = string.Empty;
            return;
        }

        // Otherwise the label shows remaining count over weekly limit. For example, 2 and 5 give 2
        // / 5 in the yellow gradient, and any count of 0 or below, such as 0 / 5, is drawn in red.
        UseCount.text = remainCount.ToString() + " / " + cardInfo.WeeklyUseCount.ToString();

        if (remainCount > 0)
        {
            // R255 G255 B0 / #FFFF00 /  uvOffset:0.5, 0.5	size: 0.3125, 0.3125
            UseCount.gradientTop = new Color32(255, 255, 0, 255);
            // R255 G198 B0 / #FFC600 /  uvOffset:0.5, 0.5	size: 0.3125, 0.3125 /  A255
            UseCount.gradientBottom = new Color32(255, 198, 0, 255);
            // R38 G36 B0 / #262400 /  uvOffset:0.5, 0.5	size: 0.3125, 0.3125 /  A255
            UseCount.effectColor = new Color32(38, 36, 0, 255);
        }
        else
        {
            //R198 G10 B10 / #C60A0A / uvOffset:0.5, 0.5	size: 0.3125, 0.3125 /

            UseCount.gradientTop = new Color32(198, 10, 10, 255);
            //R255 G78 B0 / #FF4E00 / uvOffset:0.5, 0.5 size: 0.3125, 0.3125

            UseCount.gradientBottom = new Color32(255, 78, 0, 255);
            //R52 G10 B3 / #340A03 /  uvOffset:0.5, 0.5	size: 0.3125, 0.3125 /  A255
            UseCount.effectColor = new Color32(52, 10, 3, 255);
        }
    }

    private void SetCardUsability(bool isLocked, bool isDepleted)
    {
        // Each overlay is toggled only if it was assigned in the inspector.
        if (Locked != null)
        {
            Locked.SetActive(isLocked);
        }

        if (Unavailable != null)
        {
            Unavailable.SetActive(isDepleted);
        }
    }

    private void SetCardFrame(CardColor color)
    {
        // Blue, green, yellow and red append 2, 3, 1 and 4; any other color leaves the name ending
        // in _0.
        string card_frame = "CBT_Base/StrategyCardFrameBig_0";
        switch (color)
        {
            case CardColor.Blue:    { card_frame += "2"; }  break;
            case CardColor.Green:   { card_frame += "3"; }  break;
            case CardColor.Yellow:  { card_frame += "1"; }  break;
            case CardColor.Red:     { card_frame += "4"; }  break;
            default: break;
        }

        NGUIService.SetUISprite("NewGameUI", card_frame, CardFrame);
    }

    private void SetUsableMode(bool forpve, bool forleague)
    {
        ForPVE.SetActive(forpve);
        ForLeague.SetActive(forleague);
    }

    private Texture GetCardIllustTexture(StrategyCardInfoCSV cardInfo)
    {
        // Loads by the card info's ResDir path; a result that is not a Texture becomes null.
        var tex = ResourceWrapper.Load(cardInfo.ResDir) as Texture;
        return tex;
    }

    public void OnClicked()
    {
        // While the tutorial meta entry strategycard_hardcode is active, clicks do nothing.
        if (TutorialManager.Instance.IsMetaActive("strategycard_hardcode"))
            return;

        SceneManager.Instance.ShowStrategyCardInfoBox(cardId);
    }
}
