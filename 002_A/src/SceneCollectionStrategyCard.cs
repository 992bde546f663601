/*
 * Drives the strategy card collection screen. It builds one tab per card color, and on each
 * tab-selected message it shows the matching title and fills a reusable pool of card rows with
 * that color's cards. Cards are sorted by sorting order and then filtered, so only cards that have
 * data and are marked for league or PVE are shown. Start fires the first message itself, so the
 * screen opens on the red tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;

public class SceneCollectionStrategyCard : MonoBehaviour
{
    /// <summary>
    /// Pairs a card color with the title label that is shown only while that color's tab is
    /// selected.
    /// </summary>
    [System.Serializable]
    public class CollectionStrategyCardTitle
    {
        public CardColor Color;
        public UILabel Label;
    }
    /// <summary>
    /// Pool of card rows; it grows when needed but never shrinks, and rows beyond the shown cards
    /// are hidden.
    /// </summary>
    List<TeamCompareCardListUnit> CollectionCardList = new List<TeamCompareCardListUnit>();

    [SerializeField]
    UIGrid TabButtonGrid;
    [SerializeField]
    List<CollectionStrategyCardTitle> Title;
    [SerializeField]
    UIScrollView ScrollView;
    [SerializeField]
    UIGrid Grid;
    [SerializeField]
    GameObject TabButtonPrefab;
    [SerializeField]
    GameObject StrategyCardPrefab;

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(CollectionCardTabSelectedMessage), HandleCollectionCardTabSelectedMessage);
    }

    void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(CollectionCardTabSelectedMessage), HandleCollectionCardTabSelectedMessage);
        }
    }

    bool HandleCollectionCardTabSelectedMessage(BaseMessage msg)
    {
        var message = msg as CollectionCardTabSelectedMessage;
        if (message != null)
        {
            InitCardList(message.CardType);
            return true;
        }

        return false;
    }

    void Start()
    {
        BuildTabButtons();
    }

    /// <summary>
    /// Maps the collection's card types to game card colors; any other value yields CardColor.None.
    /// </summary>
    CardColor CollectionCardColor2CardColor(CollectionStrategyCardType type)
    {
        switch (type)
        {
            case CollectionStrategyCardType.Red: return CardColor.Red;
            case CollectionStrategyCardType.Blue: return CardColor.Blue;
            case CollectionStrategyCardType.White: return CardColor.White;
            case CollectionStrategyCardType.Yellow: return CardColor.Yellow;
            default: break;
        }

        return CardColor.None;
    }

    void BuildTabButtons()
    {
        var tabs = Assets.GameClient.Script.Data.DataRepository.CollectionRepository.Instance.FindBy(3);

        foreach(var tab in tabs)
        {
            CollectionStrategyCardTabBtn btn = NGUIService.AddChild<CollectionStrategyCardTabBtn>(TabButtonGrid.gameObject, TabButtonPrefab);
            if (btn != null)
            {
                btn.Init(tab.StrategyCardType);
            }
        }

        TabButtonGrid.Reposition();
        MessagingSystem.Instance.TriggerMessage(new CollectionCardTabSelectedMessage(CardColor.Red));
    }

    void InitCardList(CardColor cardColor)
    {
        Title.ForEach(e =>
        {
            e.Label.gameObject.SetActive(cardColor == e.Color);
            if (cardColor == e.Color)
            {
                // The title text is formatted with the selected color's collection text as its
                // argument.
                e.Label.text = GameData.UITextRepository.Instance.GetText(31011, GameDataUtility.GetCollectionCardTypeText(cardColor));
            }
        });
        
        var list = GetSortedStrategyCardList(cardColor);

        // cardCount counts every card of the color, including cards the loop below skips.
        var cardCount = list.Count();

        // New rows are added only when the pool is smaller than this count, so rows from earlier
        // tabs get reused.
        if (CollectionCardList.Count < cardCount)
        {
            for (int i = 0; i < cardCount; ++i)
            {
                var inst = NGUIService.AddChild<TeamCompareCardListUnit>(Grid.gameObject, StrategyCardPrefab);                                
                CollectionCardList.Add(inst);
            }
        }
        
        int index = 0;
        // index advances only for shown cards, so they pack to the front of the pool; with five
        // cards of which two are skipped, rows 0 to 2 are filled.
        foreach(var card in list)
        {
            StrategyCardInfoCSV cardData = A.CS_StrategyCardInfoCsvRepositories.instance.Find(card.Id);
            if (cardData == null)
            {
                continue;
            }

            // 리그 or PVE가 1인 경우만 보임..
            if (cardData.ForLeague == 0 && cardData.ForPVE == 0)
            {
                continue;
            }

            TeamCompareCardListUnit unit = CollectionCardList[index++];
            unit.gameObject.SetActive(true);
            unit.Init(card, cardData, null);
        }

        // Rows left over from this tab or from an earlier, larger tab are hidden here.
        for (int i = index; i < CollectionCardList.Count; ++i)
        {
            CollectionCardList[i].gameObject.SetActive(false);
        }
        
        // The scroll is reset and the grid laid out again after rows change visibility.
        ScrollView.ResetPosition();
        Grid.Reposition();
    }

    List<CardData> GetSortedStrategyCardList(CardColor cardColor)
    {
        List<CardData> result = new List<CardData>();
        result.AddRange(VALMEBEX.GameLogic.Data.CardDataRepository.Instance.FindByColor(cardColor));
        // Sorts ascending by SortingOrder and breaks ties by StrategyCardId; (order 2, id 10), (1,
        // 30) and (1, 20) sort to ids 20, 30, 10.
        result.Sort((a, b) => {
                                    StrategyCardInfoCSV aa = A.CS_StrategyCardInfoCsvRepositories.instance.Find(a.Id);
                                    StrategyCardInfoCSV bb = A.CS_StrategyCardInfoCsvRepositories.instance.Find(b.Id);

                                    int compareResult = 0;
                                    if (aa.SortingOrder < bb.SortingOrder)
                                        compareResult = -1;
                                    else if (aa.SortingOrder > bb.SortingOrder)
                                        compareResult = 1;
                                    else if (aa.StrategyCardId < bb.StrategyCardId)
                                        compareResult = -1;
                                    else if (aa.StrategyCardId > bb.StrategyCardId)
                                        compareResult = 1;
                                    else
                                        compareResult = 0;

                                    return compareResult;
                            });

        return result;
    }
}
