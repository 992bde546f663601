/*
 * Shows one arena team as a name, a battle power and a row of hero thumbnails, with one thumbnail
 * created per HeroPositions entry in Awake. ArenaTeamInfoUI calls InitEmpty for a missing team,
 * the Init taking hero ids for the local player's team, or the Init taking ArenaHEROLIST entries
 * for an opponent's team. The opponent version hides the power widgets and can mask blind slots.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.GameClient.Script.Network.Handlers;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;

public class ArenaTeamUI : MonoBehaviour
{
    /// <summary>
    /// 플레이어 팀 목록 탭하면 보여지는 선택한 팀명
    /// </summary>
    [SerializeField]
    private UILabel TeamName;

    /// <summary>
    /// 팀 전투력
    /// </summary>
    [SerializeField]
    private UILabel TeamBattlePower;
    [SerializeField]
    private UIWidget[] BattlePowerAlignObjects;

    /// <summary>
    /// 팀 포지션, 영웅 아이콘 생성 위치
    /// </summary>
    [SerializeField]
    private GameObject[] HeroPositions;
    [SerializeField]
    private GameObject HeroThumbPrefab;

    [SerializeField]
    private UILabel[] HeroPositionLabel;

    private List<HeroThumb> ArenaHeroList = new List<HeroThumb>();

    private void Awake()
    {
        // ArenaHeroList[i] pairs with HeroPositions[i] and HeroPositionLabel[i], and the Init
        // methods index all three by the same slot.
        if (ArenaHeroList.Count <= 0)
        {
            for (int i = 0; i < HeroPositions.Length; i++)
            {
                GameObject heroThumb = NGUITools.AddChild(HeroPositions[i], HeroThumbPrefab);
                HeroThumb thumb = heroThumb.GetComponent<HeroThumb>();
                ArenaHeroList.Add(thumb);
            }
        }
    }

    /// <summary>
    /// Shows the team name, a power of 0, default thumbnails and slot numbers from 1 upward at font
    /// size 42.
    /// </summary>
    public void InitEmpty(int teamIndex)
    {
        SetTeamName(teamIndex);
        SetTeamPower(0, true);

        for (int i = 0; i < HeroPositions.Length; i++)
        {
            ArenaHeroList[i].SetDefault(HeroThumb.HeroThumbType.TeamManage);
            HeroPositionLabel[i].text = (i + 1).ToString();
            HeroPositionLabel[i].fontSize = 42;
        }
    }

    public void Init(int teamIndex, IList<int> heroIndex, int battlePower)
    {
        SetTeamName(teamIndex);
        SetTeamPower(battlePower, true);

        // A null list leaves the thumbnails unchanged. Otherwise, slots past the end of the list
        // get the default thumbnail.
        if (heroIndex != null)
        {
            for (int i = 0; i < ArenaHeroList.Count; i++)
            {
                if (i < heroIndex.Count)
                {
                    ArenaHeroList[i].SetMyHero(heroIndex[i], HeroThumb.HeroThumbType.TeamManage, false, true);
                    ArenaHeroList[i].SetVisibleOnConquest(GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(heroIndex[i]));
                    ArenaHeroList[i].GetComponent<HeroThumb>().MatchType = MatchTypes.Arena;
                }
                else
                {
                    ArenaHeroList[i].SetDefault(HeroThumb.HeroThumbType.TeamManage);
                }
            }
        }
    }

    public void Init(int accountNo, int teamIndex, List<ArenaHEROLIST> HeroList, int battlePower)
    {
        SetTeamName(teamIndex);
        // Opponent teams pass false, which hides the power widgets, though the text is still set.
        SetTeamPower(battlePower, false);

        FriendInfo info;
        // Blind slots are masked only when this lookup leaves info null for the opponent's
        // account.
        GamePlayer.Instance.FriendComponent.TryGetMyFriendInfo(accountNo, out info);

        int i = 0;
        // Entries fill slots in order from 0, so HeroList cannot hold more entries than there are
        // thumbnails.
        foreach (var herovalue in HeroList)
        {
            var heroSetting = HeroSettingFactory.ToHeroSetting(herovalue.HeroData, herovalue.RuneData);
            // A blind slot is shown as a default thumbnail with a "?" label at the larger size 56,
            // unless friend info was found.
            if (herovalue.IsSlotBlind && info == null)
            {
                ArenaHeroList[i].SetDefault(HeroThumb.HeroThumbType.TeamManage);
                HeroPositionLabel[i].text = herovalue.IsSlotBlind ? "?" : (i + 1).ToString();
                HeroPositionLabel[i].fontSize = (herovalue.IsSlotBlind ? 56 : 42);
                ArenaHeroList[i].GetComponent<HeroThumb>().MatchType = MatchTypes.Arena;
            }
            else
            {
                ArenaHeroList[i].SetHero(heroSetting, HeroThumb.HeroThumbType.TeamManage, TeamSide.Right, false);
                HeroPositionLabel[i].text = string.Empty;
            }
            i++;
        }

        // 보호 모드 5 팀의 경우 영웅이 비었을 수 있기 때문에
        for (int j = i; j < ArenaHeroList.Count; j++)
        {
            // Slots after the last entry get default thumbnails and their numbers. With three
            // entries and five thumbnails, slots 4 and 5 show "4" and "5".
            ArenaHeroList[j].SetDefault(HeroThumb.HeroThumbType.TeamManage);
            HeroPositionLabel[j].text = (j + 1).ToString();
            HeroPositionLabel[j].fontSize = 42;
        }
    }

    private void SetTeamName(int teamIndex)
    {
        TeamName.text = GameData.UITextRepository.Instance.GetText(90008, teamIndex.ToString());
    }

    /// <summary>
    /// Needs at least two BattlePowerAlignObjects. Element 0 is moved to element 1's x minus its
    /// width, so x 100 with width 60 puts element 0 at x 40.
    /// </summary>
    private void SetTeamPower(int battlePower, bool showTeamPower)
    {
        for (int i = 0; i < BattlePowerAlignObjects.Length; i++)
        {
            BattlePowerAlignObjects[i].gameObject.SetActive(showTeamPower);
        }
        TeamBattlePower.text = battlePower.ToString("N0");

        Vector3 orign = BattlePowerAlignObjects[0].transform.localPosition;
        BattlePowerAlignObjects[0].transform.localPosition = new Vector3(BattlePowerAlignObjects[1].transform.localPosition.x - BattlePowerAlignObjects[1].width, orign.y, orign.z);
    }
}
