/*
 * Displays one used strategy card: the texture comes from the card's resource path in the strategy
 * card table, and the frame sprite depends on the team side. InitUsedCard is the entry point that
 * finds this component on a given object and forwards to SetUsedCard.
 */
using UnityEngine;

public class CombatAnalysis_UsedCard : MonoBehaviour {

    [SerializeField]
    private UITexture CardTexture;
    [SerializeField]
    private UISprite CardFrame;
    string LeftTeamFrameName = "new_base/cardslot_blue";
    string RightTeamFrameName = "new_base/cardslot_red";
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public static void InitUsedCard(GameObject go,int cardId, bool isLeftTeam)
    {
        if(go ==null)
        {
            return;
        }
        var card = go.GetComponent<CombatAnalysis_UsedCard>();
        // Unity's bool conversion is false both for a missing and a destroyed component, so such
        // objects are skipped.
        if(card )
        {
            card.SetUsedCard(cardId, isLeftTeam);
        }
    }
    public void SetUsedCard(int cardId, bool isLeftTeam)
    {
        SetCardTexture(cardId);
        SetCardFrame(isLeftTeam);
    }

    private void SetCardTexture(int cardId)
    {
        if(CardTexture)
        {
            StrategyCardInfoCSV info;
            if(A.CS_StrategyCardInfoCsvRepositories.instance.TryGetValue(cardId,out info))
            {
                CardTexture.mainTexture = ResourceWrapper.Load<Texture>(info.ResDir);
            }
            else
            {
                // Unknown card ids clear the texture instead of leaving a previous card's image.
                CardTexture.mainTexture = null;
            }
        }
    }
    private void SetCardFrame(bool isLeftTeam)
    {
        string atlasPrefab = "NewGameUI";
        string spriteName = isLeftTeam ? LeftTeamFrameName : RightTeamFrameName;
        NGUIService.SetUISprite(atlasPrefab, spriteName, CardFrame, false);
    }
}
