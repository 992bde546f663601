/*
 * Fills a strategy card info popup with a card display created under StrategyCardPos, the card's
 * description, and remaining versus weekly use counts, then shows the panel.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Character;
using UnityEngine;


public class SceneCommonCardInfoPopup : PanelBase
{
    [SerializeField]
    private UILabel cardInfoText;
    [SerializeField]
    private UILabel weeklyUseCount;

    [SerializeField]
    GameObject StrategyCardPos;
    [SerializeField]
    GameObject StrategyCardUIPrefab;

    StrategyCardUI CardUI;

    public void Init( int cardId )
    {
        // The card display is created on the first Init only and reinitialised on later calls.
        if(CardUI == null )
        {
            CardUI = NGUIService.AddChild<StrategyCardUI>(StrategyCardPos, StrategyCardUIPrefab);
        }        

        CardUI.Init(cardId);

        StrategyCardInfoCSV csv = A.CS_StrategyCardInfoCsvRepositories.instance.Find(cardId);
        int count = 0;
        if (csv != null)
        {
            // Locked cards keep a displayed count of 0.
            if(GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(csv.StrategyCardId))
            {
                count = GamePlayer.Instance.AvailableUseCount(csv.StrategyCardId);
                // An int.MaxValue result is displayed as 0.
                if (count == int.MaxValue)
                    count = 0;
            }
           
            cardInfoText.text = csv.GetDesc;
        }

        weeklyUseCount.text = GameData.UITextRepository.Instance.GetText(13133, count.ToString(), csv.WeeklyUseCount.ToString());

        Show();
    }

}
