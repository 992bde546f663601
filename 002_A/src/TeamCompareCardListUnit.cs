/*
 * Draws one strategy card tile. It looks up the card by id in two repositories, fills the frame,
 * name, image and flag overlays, and forwards clicks to an optional StrategyCardSelectList. Init
 * by id returns false, leaving CardId 0 and CardColor None, if either lookup fails. Otherwise it
 * hands both records to the virtual Init that fills the visuals. After setup, RefreshUsability,
 * SetLocked and SetSelected toggle the overlay objects.
 */
using UnityEngine;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Base;

public class TeamCompareCardListUnit : MonoBehaviour
{
    [SerializeField]
    UISprite CardFrame;
    [SerializeField]
    UILabel CardName;
    [SerializeField]
    UITexture CardTexture;
    [SerializeField]
    GameObject CardForLeague;
    [SerializeField]
    GameObject CardForPve;
    [SerializeField]
    GameObject Locked;
    [SerializeField]
    GameObject Depleted;
    [SerializeField]
    GameObject Selected;

    StrategyCardSelectList mClickHandler;

    public int CardId { get; private set; }
    public CardColor CardColor { get; private set; }

    /// <summary>
    /// Both the card data and the CSV info must exist for the id; a miss in either resets the
    /// identity fields and skips all visual setup.
    /// </summary>
    public bool Init(int cardId, StrategyCardSelectList clickHandler = null)
    {
        CardData cardData;
        if (!CardDataRepository.Instance.TryGetValue(cardId, out cardData))
        {
            CardId = 0;
            CardColor = CardColor.None;
            return false;
        }

        StrategyCardInfoCSV cardInfo;
        if (!A.CS_StrategyCardInfoCsvRepositories.instance.TryGetValue(cardId, out cardInfo))
        {
            CardId = 0;
            CardColor = CardColor.None;
            return false;
        }

        Init(cardData, cardInfo, clickHandler);

        return true;
    }

    /// <summary>
    /// CardColor has to be set before SetCardFrameSprite, which reads it. Any exception while
    /// filling the tile shows a confirm popup with a fixed message id and leaves the tile partly
    /// filled.
    /// </summary>
    public virtual void Init(CardData cardData, StrategyCardInfoCSV cardInfo, StrategyCardSelectList clickHandler)
    {
        try
        {
            CardId = cardInfo.StrategyCardId;
            CardColor = cardData.Color;
            mClickHandler = clickHandler;

            // Renames the GameObject after the card, e.g. card 57 becomes "StrategyCard_57".
            name = string.Format("StrategyCard_{0}", cardInfo.StrategyCardId);

            SetCardFrameSprite();
            CardName.text = cardInfo.Name;
            CardTexture.mainTexture = ResourceWrapper.Load(cardInfo.ResDir) as Texture;

            CardForLeague.SetActive(cardInfo.ForLeague != 0);
            CardForPve.SetActive(cardInfo.ForPVE != 0);
            // The lock overlay follows the player's unlock state for this card at the time of
            // Init.
            Locked.SetActive(!GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(cardData.Id));
            // Depleted is optional on this tile and null-checked; Selected is used without a
            // check.
            if (Depleted != null)
            {
                Depleted.SetActive(false);
            }
            Selected.SetActive(false);
        }
        catch
        {
            SceneManager.Instance.ShowConfirmPopup(10004);
        }
    }

    void SetCardFrameSprite()
    {
        // Each color appends one digit to the base name, e.g. Blue gives
        // "CBT_Base/StrategyCardFrameSmall_03". A color not listed keeps the base name.
        string spriteName = "CBT_Base/StrategyCardFrameSmall_0";

        switch (CardColor)
        {
            case CardColor.Red:
                spriteName += "2";
                break;
            case CardColor.Blue:
                spriteName += "3";
                break;
            case CardColor.White:
                spriteName += "1";
                break;
            case CardColor.Green:
                spriteName += "4";
                break;
        }

        NGUIService.SetUISprite("NewGameUI", spriteName, CardFrame);
    }

    public virtual void OnCardClicked()
    {
        // Clicks do nothing without a handler; with one, the stored CardId is passed, which is 0
        // if Init failed.
        if (mClickHandler != null)
            mClickHandler.TryChangeCard(CardId);
    }

    public void RefreshUsability(bool locked, bool depleted)
    {
        if (Locked != null)
        {
            Locked.SetActive(locked);
        }
        // The depleted overlay changes only for unlocked cards; a locked card keeps its previous
        // depleted state.
        if (!locked && Depleted != null)
        {
            Depleted.SetActive(depleted);
        }
    }

    public void SetSelected(bool selected)
    {
        if (selected)
        {
            // activeInHierarchy is false under an inactive parent, so SetActive(true) is then
            // still called.
            if (!Selected.activeInHierarchy)
                Selected.SetActive(true);
        }
        else
        {
            if (Selected.activeInHierarchy)
                Selected.SetActive(false);
        }
    }

    public void SetLocked(bool locked)
    {
        if (Locked != null)
        {
            Locked.SetActive(locked);
        }
    }

    public GameObject GetFrame()
    {
        return CardFrame.gameObject;
    }
}
