/*
 * Keeps the research lab's energy widgets current. On start, and then about once per second, it
 * asks the player's research lab component whether energy can be received and when, and passes
 * that one answer to four setters. The bonus label comes from the table row for the current energy
 * research level. The countdown label comes from the returned time. The hours label and the claim
 * button both follow the same flag, so the button is visible exactly when the hours text is blank.
 */
using System;
using UnityEngine;

/// <summary>
/// 研究所エネルギー部分
/// </summary>
public class ResearchLabEnergyUpdater : MonoBehaviour {

    #region SerializeField

    [SerializeField]
    private UILabel LeftTime = null;

    [SerializeField]
    private GameObject EnergyButton = null;

    [SerializeField]
    private UILabel EnergyLabel = null;

    [SerializeField]
    private UILabel EnergyGetHours = null;

    #endregion

    /// <summary>
    /// Time.time of the last timed refresh. Because it starts at 0, the first Update after one
    /// second of play refreshes again, in addition to the refresh in Start.
    /// </summary>
    private float LastUpdate = 0.0f;
    private float UpdateInterval = 1.0f;

    void Start()
    {
        RefreshEnergyResearch();
    }

    void Update()
    {
        // Refreshes at most once per UpdateInterval seconds of Time.time, not every frame.
        if(LastUpdate + UpdateInterval < Time.time)
        {
            RefreshEnergyResearch();
            LastUpdate = Time.time;
        }
    }

    /// <summary>
    /// エネルギー関係の描画を更新
    /// </summary>
    public void RefreshEnergyResearch()
    {
        DateTime resultTime;
        // One query supplies both the flag and the time, so all four widgets in a refresh agree
        // with each other.
        bool bCanReceiveEnergy = GamePlayer.Instance.ResearchLabComponent.CanReceiveEnergy(out resultTime);

        SetEnergyLabel();
        UpdateLeftTime(resultTime);
        SetEnergyGetHours(bCanReceiveEnergy);
        DecideToShowEnergyButton(bCanReceiveEnergy);
    }

    /// <summary>
    /// エネルギーの獲得量を表示する
    /// </summary>
    public void SetEnergyLabel()
    {
        if (EnergyLabel == null)
            return;

        int level = GamePlayer.Instance.ResearchLabComponent.EnergyResearchLevel;
        EnergyResearchTable EnergyTable;
        // A level with no table row leaves the bonus label empty instead of showing a stale value.
        if (Research_EnergySQLiteRepository.Instance.TryGetValue(level, out EnergyTable))
        {
            EnergyLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(23009), EnergyTable.BonusEnergy);
        }
        else
        {
            EnergyLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// 獲得までにかかる時間
    /// </summary>
    public void SetEnergyGetHours(bool bCanReceiveEnergy)
    {
        if(EnergyGetHours == null)
            return;

        EnergyGetHours.text = bCanReceiveEnergy == true ? string.Empty : GamePlayer.Instance.ResearchLabComponent.GetEnergyGetHours();
    }

    /// <summary>
    /// 獲得できる時刻とかかるまでの時間を表示
    /// </summary>
    private void UpdateLeftTime(DateTime time)
    {
        if (LeftTime == null)
            return;

        LeftTime.text = GetEnergyLeftTimeString(time);
    }

    private string GetEnergyLeftTimeString(DateTime time)
    {
        // 取得できる時刻が取得可能を示す値だったら
        if(time == GamePlayer.Instance.ResearchLabComponent.InvalidEnergyReceiveTime)
        {
            return GameData.UITextRepository.Instance.GetText(23007);
        }

        // Remaining time is measured against server time. From one hour up it shows hours and
        // minutes, and below that minutes and seconds: 1:05:30 gives 01:05 and 0:04:09 gives
        // 04:09. Both go into the same text template.
        TimeSpan span = time - GamePlayer.Instance.serverTime;

        // 60分以上だったら
        if (span.Hours > 0)
        {
            return string.Format(GameData.UITextRepository.Instance.GetText(23006), string.Format("{0}:{1}", span.Hours.ToString("D2"), span.Minutes.ToString("D2")));
        }
        else
        {
            return string.Format(GameData.UITextRepository.Instance.GetText(23006), string.Format("{0}:{1}", span.Minutes.ToString("D2"), span.Seconds.ToString("D2")));
        }
    }

    private void DecideToShowEnergyButton(bool bCanReceiveEnergy)
    {
        if (EnergyButton == null)
            return;

        EnergyButton.SetActive(bCanReceiveEnergy);
    }
}
