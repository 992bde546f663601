/*
 * Handles clicks on chat links by the clicked object's name: item and hero links open their
 * collection popups with the id from the link text, and league links ask for confirmation before
 * changing to the league scene.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;

public class SceneCommonChatLinkHandler : MonoBehaviour
{
    internal void OnSceneChatLink(GameObject go)
    {
        // Links do nothing in the combat and battle scenes.
        if (Application.loadedLevelName == "SceneCombat" || Application.loadedLevelName == "SceneBattle")
        {
            return;
        }

        NGUILinkText linkHandler = go.GetComponent<NGUILinkText>();
        if (linkHandler)
        {
            switch (go.name)
            {
                case "UserName":
                    OnUserName(linkHandler.linkText);
                    break;
                case "ItemId":
                    OnItemId(linkHandler.linkText);
                    break;
                case "HeroId":
                    OnHeroId(linkHandler.linkText);
                    break;
                case "LeagueInfo":
                    OnLeagueInfo();
                    break;
            }
        }
    }

    void OnUserName(string name)
    {
    }

    void OnItemId(string id)
    {
        int itemId = 0;
        // Non-numeric ids are ignored.
        if (int.TryParse(id, out itemId))
        {
            SceneManager.Instance.ShowPopup<SceneCollectionEquipInfo>(PopupType.CollectionEquipment, popup => { popup.Init(itemId); }, false);
        }
    }

    void OnHeroId(string id)
    {
        int heroId = 0;
        if (int.TryParse(id, out heroId))
        {
            SceneManager.Instance.ShowPopup<SceneCollectionHeroInfo>(PopupType.CollectionHero, 
                popup => 
                { 
                    // The hero popup is shown before Init fills it with the hero and the BasicInfo
                    // tab.
                    popup.Show();
                    popup.Init((int)heroId, SceneCollectionHeroInfo.CollectionHeroInfoTabType.BasicInfo); 
                });
        }
    }

    void OnLeagueInfo()
    {
        // EventDelegate locates ConfirmGoLeague by its name string, so renaming the method breaks
        // this confirmation.
        SceneManager.Instance.ShowOkCancelPopup(17001, new EventDelegate(this, "ConfirmGoLeague"));
    }

    public void ConfirmGoLeague()
    {
        SceneManager.Instance.ChangeScene("SceneLeagueNew");
    }
}
