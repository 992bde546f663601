using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RaidBattleListPanel : MonoBehaviour
{
    [SerializeField]
    UnitRaidBattleList CurrentRaidBattle;
    [SerializeField]
    GameObject PrevButton;
    [SerializeField]
    GameObject NextButton;
    [SerializeField]
    GameObject PrevNotRewarded;
    [SerializeField]
    GameObject NextNotRewarded;

    [SerializeField]
    int CurrentBossNum = 0;
    [SerializeField]
    int MaxBossNum = 0;
    [SerializeField]
    int RaidNo = 0;

    RaidGroupInfo RaidGroup;
    float TweenDestinationValue = 500f;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Refresh()
    {
        ShowRaidBattle(RaidNo);
    }

    public void ShowRaidBattle(int raidNo)
    {
        RaidNo = raidNo;
        RaidGroup = GamePlayer.Instance.RaidComponent.GetRaidGroupByRaidNo(raidNo);
        // MaxBossNum is 0 for an unknown raid, and SetRaidBattle then hides the panel.
        this.MaxBossNum = (RaidGroup != null ? RaidGroup.GroupBossCount : 0);
        this.CurrentBossNum = GetDefaultRaidBossNum(RaidGroup);
        SetRaidBattle(true, false);
    }

    // 처음 보여줄 boss 번호를 구함. 
    // 기간이 끝나지 않았으면, LastBossNum 을 보여줌. -> 마지막 보스를 첫 보스로 지정
    // 기간이 끝난 경우에는, 마지막 보스를 보여줌. 
    //   그런데, 미리 클릭해서 보상을 비정상 분배한 경우도 존재. 
    //   그래서 마지막으로, 보상이 없는 보스 중 보스번호가 가장 작은 보스를 보여줌.
    int GetDefaultRaidBossNum(RaidGroupInfo groupInfo)
    {
        if (groupInfo == null)
            return 0;

        // After the period ends or the last boss dies, this picks the first unrewarded entry in
        // list order, not necessarily the lowest boss number.
        if (groupInfo.EndDateServerTime < GamePlayer.Instance.serverTime || groupInfo.IsLastBossKilled())
        {
            for (int i = 0; i < groupInfo.List.Count; ++i)
            {
                if (groupInfo.List[i].IsReward == 0)
                    return groupInfo.List[i].BossNum;
            }
            return groupInfo.LastBossNum; // 모든 보스가 다 보상까지 받은 상황, 마지막 보스 보여줌. 
        }
        return groupInfo.LastBossNum; // 아직 기간 남아있으면, 마지막 보스 보여줌. 
    }

    void SetRaidBattle(bool onInit, bool onBossNumDecrease)
    {
        if (this.RaidGroup == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        // 현재 보스 레이드 하나만 표시
        SetBattle(!onInit, onBossNumDecrease);

        // 다음/이전 바튼 처리
        SetNaviButtons();
        SetRewardExistObjects();
    }

    void SetBattle(bool playTween, bool onBossNumDecrease)
    {
        if (this.CurrentRaidBattle != null)
        {
			// The tween is set up before the content changes; when onInit is true the tween is
			// disabled, so the first display does not slide.
			Tween(this.CurrentRaidBattle.gameObject, playTween, onBossNumDecrease);
        	this.CurrentRaidBattle.SetRaidBattle(this.RaidGroup, this.CurrentBossNum);
		}
    }

    void SetNaviButtons()
    {
        if (PrevButton)
            PrevButton.SetActive(this.CurrentBossNum > 1);
        if (NextButton)
            NextButton.SetActive(this.CurrentBossNum < this.MaxBossNum);
    }

    // 보상을 받을수 있지만 받지않은, 보상이 있는 보스가 있다면 on
    void SetRewardExistObjects()
    {
        // 보스 넘버의 증감순으로 리스트가 정렬돼있다고는 하지만, 
        // 정렬돼있다는 정보를 너무 믿지말고 확인하자. 

        if (PrevNotRewarded)
            PrevNotRewarded.SetActive(IsPrevBattleNotRewarded());
        if (NextNotRewarded)
            NextNotRewarded.SetActive(IsNextBattleNotRewarded());
    }


    /// 오른족 방향으로 넘길때 (배틀스테이지가 [<인원] 에서 [>인원] 쪽으로 이동)
    /// 먹을 수 보상이 있는는 배틀의 배틀넘버가 현재 배틀넘버보다 낮으면 on
    bool IsPrevBattleNotRewarded()
    {
        if (this.RaidGroup == null)
            return false;

        // 이전 보스가 없는 경우
        if (this.CurrentBossNum <= 1)
            return false;

        return this.RaidGroup.List
            .Count(x =>
            {
                return
                    x.BossNum < this.CurrentBossNum && // 現 보스보다 낮은 보스레이드 넘버를 가지고 있고 
                    x.IsReward == 0 && // 보상을 못 받았으며 
                    x.IsSuccess(); // 보상을 받을 수 있는
            }) > 0;
    }

    /// 왼쪽 방향으로 넘길 때 (배틀스테이지가 [>인원] 에서 [<인원] 쪽으로 이동)
    /// 먹을 수 있는 보상이 있는 배틀의 배틀넘버가 현재 배틀넘버보다 높으면 on
    bool IsNextBattleNotRewarded()
    {
        if (this.RaidGroup == null)
            return false;

        // 나음 보스가 없는 경우
        if (this.CurrentBossNum >= this.MaxBossNum)
            return false;

        // 다음보스가 아직 패치서버상에서 오픈되지 않은 상황
        if (this.RaidGroup.List.Count <= this.CurrentBossNum)
            return false;

        return this.RaidGroup.List
            .Count(x =>
            {
                return
                    x.BossNum > this.CurrentBossNum && // 現보스보다 높은 보스레이드 넘버를 가지고 있고
                    x.IsReward == 0 && // 보상을 못 받았으며 
                    x.IsSuccess(); // 보상을 받을 수 있는
            }) > 0;
    }
    
    #region on click



    public void OnNextBattleButton()
    {
        // No bounds check is done here; the hidden nav buttons are what keep the value within
        // 1..MaxBossNum.
        this.CurrentBossNum += 1;
        SetRaidBattle(false, true);
    }

    public void OnPrevBattleButton()
    {
        this.CurrentBossNum -= 1;
        SetRaidBattle(false, false);
    }

    void Tween(GameObject go, bool playTween, bool onDecrease)
    {
        if (go == null)
            return;

        var tween = go.GetComponent<TweenPosition>();
        if (tween == null)
            return;

        if (playTween)
        {
            // Decreasing slides in from +500 and increasing from -500, both ending at x=0.
            tween.from = new Vector3(GetSourceValue(onDecrease), 0f, 0f);
            tween.to = new Vector3(GetDestinationValue(onDecrease), 0f, 0f);

            tween.ResetToBeginning();
            tween.PlayForward();
        }
        else
        {
            tween.enabled = false;
        }
    }

    float GetSourceValue(bool onDecrease)
    {
        if (onDecrease)
            return TweenDestinationValue;
        else
            return TweenDestinationValue * -1f;
    }

    float GetDestinationValue(bool onDecrease)
    {
        return 0f;
    }
    #endregion
}
