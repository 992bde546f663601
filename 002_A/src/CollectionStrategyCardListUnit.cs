/*
 * Card list entry for the strategy card collection. It reuses the team comparison entry, always
 * shows the card unlocked after the base Init, and opens the card info box on click instead.
 */
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;

public class CollectionStrategyCardListUnit : TeamCompareCardListUnit
{
    public override void Init(CardData cardData, StrategyCardInfoCSV cardInfo, StrategyCardSelectList clickHandler)
    {
        base.Init(cardData, cardInfo, clickHandler);
        this.SetLocked(false);
    }

    public override void OnCardClicked()
    {
        SceneManager.Instance.ShowStrategyCardInfoBox( this.CardId );
    }
}
