/*
 * Fills the tag panel for one arena team. Each tag unit shows how many heroes in the team carry
 * that tag, and stat bonuses are summed for tags reached by at least three heroes. It reuses the
 * unit pool and buff labels from HeroTagUITeamManage, and hides itself when the team index is
 * unknown.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

public class HeroTagUIArena : HeroTagUITeamManage
{
    [UnityEngine.SerializeField] private UnityEngine.Transform FramePosition;

    public void InitArenaTeam(int teamIndex)
    {
        try
        {
            BuildTagUnitList();
            Frame.SetActive(true);
            // Unlike the per-hero view, the frame is shown and moved to an arena-specific anchor.
            Frame.transform.localPosition = FramePosition.localPosition;
            IList<int> heoIdList;

            if(!GamePlayer.Instance.ArenaComponent.TryGetTeamIndex(teamIndex, out heoIdList))
            {
                gameObject.SetActive(false);
                return;
            }

            //아레나 팀 정보
            Battle.Team currentTeamInfo = GamePlayer.Instance.ArenaComponent.GetArenaTeam(teamIndex);

            // index advances only for tags that are not skipped, so the Nth unit pairs with the
            // Nth tag whose Id is not 0.
            int index = 0;
            Dictionary<ItemStatType, float> statList = new Dictionary<ItemStatType, float>();

            foreach(var t in TagRepository.Instance.Ids)
            {
                TagData tagData = TagRepository.Instance.Find(t);

                if(tagData.Id == 0)
                    continue;

                HeroTagUnit tmpTagUnit = TagUnitList[index];

                int count = 0;

                //태그별로 해당 캐릭터가 몇명 있는지 카운팅
                if(currentTeamInfo.TagCounter.ContainsKey(t))
                {
                    count = currentTeamInfo.TagCounter[t];

                    // Example: tags A and B share a stat type, with DefaultStatValue 5 and 3. With
                    // counts 3 and 4, that type's entry becomes 8, while a tag at count 2 adds
                    // nothing.
                    if(count >= 3)
                    {
                        if(!statList.ContainsKey(tagData.DefaultStatType))
                            statList.Add(tagData.DefaultStatType, 0);

                        statList[tagData.DefaultStatType] += tagData.DefaultStatValue;
                    }
                }

                // Every unit is initialised, with count 0 for tags absent from TagCounter.
                tmpTagUnit.InitTeam(t, count);

                ++index;
            }
            TagUnitGrid.Reposition();

            InitBuffLabels(statList);
        }
        catch
        {
            // Any exception during the fill shows a confirm popup in place of the panel.
            SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty);
        }
    }
}
