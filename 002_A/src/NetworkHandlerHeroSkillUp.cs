/*
 * Applies a hero skill upgrade reply. On success it gathers the three skill levels from HeroInfo
 * and syncs the inventory list the reply carries, passing false as the second argument. It then
 * hands the levels to the matching hero's UpgradeSkill. Errors show the server message and sync
 * time, and both paths hide the loading indicator.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class NetworkHandlerHeroSkillUp : BaseHandler
{
    public class Data
    {
        public GameData.HeroData HeroInfo { get; set; }
        public List<GameData.InventoryItem> Inventory { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.NullValueHandling = NullValueHandling.Ignore;
            RootObject dummy = JsonConvert.DeserializeObject<RootObject>(strMessage, jss);
            if (null == dummy)
                return false;

            if (true == dummy.IsSuccess())
            {
                dummy.LogMessage(protocol.ToString());

                // Levels are listed in skill order, so index 0 holds Skill1_Level, index 1
                // Skill2_Level and index 2 Skill3_Level; UpgradeSkill receives them in that order.
                List<int> skill_list = new List<int>();
                skill_list.Add(dummy.Data.HeroInfo.Skill1_Level);
                skill_list.Add(dummy.Data.HeroInfo.Skill2_Level);
                skill_list.Add(dummy.Data.HeroInfo.Skill3_Level);
                // the skill upgrade materials spent, with their amounts left
                GamePlayer.Instance.InvenCommonItemComponent.SyncUsableInven(dummy.Data.Inventory, false);
                // The inventory sync above runs before this lookup, so it happens even when no
                // hero matches.
                PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(dummy.Data.HeroInfo.Idx);
                // When no hero matches, its skills are left unchanged; unlike the rune and
                // equipment handlers, this handler triggers no refresh message either way.
                if (hero != null)
                {
                    hero.UpgradeSkill(skill_list);
                }
            }
            else
            {
                ErrorObject err = JsonConvert.DeserializeObject<ErrorObject>(strMessage);

                NetworkHandler.ShowNetworkErrorMessage(protocol, err.S, err.C);
                GamePlayer.Instance.SyncServerTime(err.T);
            }
            SceneManager.Instance.ShowNetLoading(false);
            return true;
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
};
