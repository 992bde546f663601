/*
 * Opens a raid's detail view. Init records the raid number and the training flag, shows the panel
 * and passes both values to the battle list and ranking children; Refresh only redraws the battle
 * list.
 */
using UnityEngine;

public class RaidDetailPanel : MonoBehaviour
{
    public RaidDetailPanel()
    {
    }

    private int RaidNo
    {
        get;
        set;
    }

    private bool IsTraining
    {
        get;
        set;
    }
    
    [SerializeField]
    RaidBattleListPanel RaidBattleUI;
    [SerializeField]
    RaidInfoRankingUI RankingUI;

    void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void Init(int raidNo, bool isTraining)
    {
        this.RaidNo = raidNo;
        this.IsTraining = isTraining;

        this.gameObject.SetActive(true);

        this.RaidBattleUI.ShowRaidBattle(raidNo);
        this.RankingUI.Init(raidNo, isTraining);
    }

    public void Refresh()
    {
        RaidBattleUI.Refresh();
    }

    void OnDisable()
    {
        // When this panel is disabled and CheckForegroundEnter(false) returns true, a network
        // loading indicator is shown.
        bool IsForeGroundEnterCase = GameServices.AppState.CheckForegroundEnter(false);
        if (IsForeGroundEnterCase)
        {
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        }
    }
}
