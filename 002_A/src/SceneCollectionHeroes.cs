/*
 * Drives the hero collection screen. It builds class tabs, rebuilds the hero list whenever a
 * tab-selected message arrives, and opens a hero info popup when a hero-selected message arrives.
 * Listeners are attached in Awake, so they exist before Start builds the tabs and fires the first
 * tab message. The active view writes the displayed hero ids into CurrentHeroes, which the popup
 * receives.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Character;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Data;

public class SceneCollectionHeroes: MonoBehaviour
{    
    [SerializeField]
    UIGrid TabButtonGrid;
    [SerializeField]
    CollectionHeroAllView HeroesAllView;
    [SerializeField]
    CollectionHeroByClassView HeroesByClassView;
    [SerializeField]
    UILabel Title;
    [SerializeField]
    GameObject TabButtonPrefab;
    [SerializeField]
    GameObject CollectionHeroInfoPopupPrefab;

    /// <summary>
    /// Holds the hero ids shown by the active view; it stays null until the first InitHeroes call
    /// fills it.
    /// </summary>
    List<int> CurrentHeroes;

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(CollectionHeroTabSelectedMessage), HandleCollectionHeroTabSelectedMessage);
        MessagingSystem.Instance.AttachListener(typeof(CollectionHeroSelectedMessage), HandleCollectionHeroSelectedMessage);
    }

    void OnDestroy()
    {
        // Detaching is skipped when the messaging singleton is no longer alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(CollectionHeroTabSelectedMessage), HandleCollectionHeroTabSelectedMessage);
            MessagingSystem.Instance.DetachListener(typeof(CollectionHeroSelectedMessage), HandleCollectionHeroSelectedMessage);
        }
    }

    /// <summary>
    /// Returns true only for a CollectionHeroTabSelectedMessage; any other message is left alone
    /// and reported as unhandled.
    /// </summary>
    bool HandleCollectionHeroTabSelectedMessage(BaseMessage msg)
    {
        var message = msg as CollectionHeroTabSelectedMessage;
        if (message != null)
        {
            InitHeroes(message.HeroType, message.SortDescending);
            return true;
        }

        return false;
    }

    bool HandleCollectionHeroSelectedMessage(BaseMessage msg)
    {
        var message = msg as CollectionHeroSelectedMessage;
        if (message != null)
        {
            // The callback shows the popup, then opens the given hero on the basic info tab
            // together with the current hero list.
            SceneManager.Instance.ShowPopup<SceneCollectionHeroInfo>(PopupType.CollectionHero, (popup) =>
            {
                popup.Show();
                popup.Init(message.HeroId, 
                            SceneCollectionHeroInfo.CollectionHeroInfoTabType.BasicInfo,
                            CurrentHeroes);
            }, false);                        
            
            return true;
        }

        return false;
    }

	void Start()
    {
        BuildTabButtons();
    }

    void BuildTabButtons()
    {        
        // Each collection row returned for category 2 becomes one tab button, and Init gets
        // different flags for the All tab than for class tabs.
        var tabs = Assets.GameClient.Script.Data.DataRepository.CollectionRepository.Instance.FindBy(2);
        
        foreach(var tab in tabs)
        {
            int typeValue = tab.CollectionCategory;                        
            CollectionHeroType heroType = (CollectionHeroType)typeValue;

            CollectionHeroTabBtn btn = NGUIService.AddChild<CollectionHeroTabBtn>(TabButtonGrid.gameObject, TabButtonPrefab);
            if (btn != null)
            {
                btn.Init(tab.HeroType, tab.HeroType != HeroTypes.All, false, tab.HeroType == HeroTypes.All, true);
            }            
        }

        TabButtonGrid.Reposition();

        // Firing the message here routes through this object's own handler, so the screen opens on
        // All, sorted descending.
        MessagingSystem.Instance.TriggerMessage(new CollectionHeroTabSelectedMessage(HeroTypes.All, true));
    }

    void InitHeroes(HeroTypes heroType, bool sortDescending)
    {        
        Title.text = GameDataUtility.GetHeroTypeString(heroType);

        // Works on a copy, so removing and sorting leave the repository's items unchanged; heroes
        // with for_user 0 are dropped.
        var list = HeroClientCSVRepository.Instance.HeroItems.ToList();
        
        
        list.RemoveAll(e => e.for_user == 0);

        // Higher default_grade sorts first: grades 5 and 3 give -1, so 5 leads, and a false
        // sortDescending flips the result to 1. Equal grades return 0, and List.Sort doesn't keep
        // their original order.
        list.Sort((a, b) => {
                                    int result = 0;
                                    if (a.default_grade > b.default_grade)
                                        result = -1;
                                    else if (a.default_grade < b.default_grade)
                                        result = 1;
                                    else 
                                        result = 0;

                                    if (!sortDescending)
                                    {
                                        result *= -1;
                                    }
                                    return result;
                            });

        HeroesAllView.gameObject.SetActive(heroType == HeroTypes.All);
        HeroesByClassView.gameObject.SetActive(heroType != HeroTypes.All);

        // Only the visible view receives the list and writes CurrentHeroes; the class view also
        // gets heroType.
        if (heroType == HeroTypes.All)
		{
        	HeroesAllView.Init(list, out CurrentHeroes);            
		}
		else
		{
        	HeroesByClassView.Init(list, heroType, out CurrentHeroes);
		}
    }
}
