/*
 * Each OnUpdate compares a cached due time against GamePlayer's server time; once it has passed,
 * energy is increased by one call and the due time is re-read. Whenever current energy differs
 * from the maximum, the due time is also re-read on every update.
 */
using System;
using UnityEngine;

/// <summary>
///  시간 경과에 따라 플레이어 에너지를 업데이트 
/// </summary>

public class PlayerEnergyUpdater : UpdateableMonoBehaviour
{
    private DateTime updateTime;

    protected override void Initialize()
    {
        updateTime = GamePlayer.Instance.NextEnergyUpdateTime;
    }

    public override void OnUpdate(float dt)
    {
        if (updateTime < GamePlayer.Instance.serverTime)
        {
            GamePlayer.Instance.IncreaseEnergy();
            updateTime = GamePlayer.Instance.NextEnergyUpdateTime;
        }

        if (GamePlayer.Instance.CurrentEnergy != GamePlayer.Instance.MaxEnergy)
        {
            updateTime = GamePlayer.Instance.NextEnergyUpdateTime;
        }
    }
}
