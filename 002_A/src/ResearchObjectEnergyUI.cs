/*
 * Energy research object that can also collect stored energy. A touch sends an energy-reward
 * request when the lab reports that energy can be received. Otherwise it falls back to the base
 * touch, which opens the level-up panel. Receipt is signalled by a ResearchEnergyReceiveMessage,
 * whose handler plays the reward trigger, sound and effect. The energy frame is shown only while
 * the energy research level is above zero.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

internal class ResearchEnergyReceiveMessage : BaseMessage
{
    public ResearchEnergyReceiveMessage() { }
}

public class ResearchObjectEnergyUI : ResearchObjectUI
{
    [SerializeField]
    private GameObject EnergyFrame;

    [SerializeField]
    private string EnergyTriggerString = "energy";
    [SerializeField]
    private string EnergyRewardSoundName = "sfx_click_reward_research_energy";

    /// <summary>
    /// Created lazily on first access by instantiating the prefab as a child of this object's
    /// parent, then reused.
    /// </summary>
    private GameObject _RewardEffect;
    private GameObject RewardEffect
    {
        get
        {
            if (_RewardEffect == null)
            {
                GameObject fxPrefab = ResourceWrapper.Load<GameObject>("Prefab/laboratory/FX_Energy_ani");
                _RewardEffect = NGUITools.AddChild(this.transform.parent.gameObject, fxPrefab);
            }
            return _RewardEffect;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Registered after the base listener and removed in OnDestroy, so only live instances
        // react to the message.
        MessagingSystem.Instance.AttachListener(typeof(ResearchEnergyReceiveMessage), HandleResearchEnergyReceiveMessage);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Skipped when the messaging system is no longer alive, so teardown does not call into it.
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ResearchEnergyReceiveMessage), HandleResearchEnergyReceiveMessage);
        }
    }

    private bool HandleResearchEnergyReceiveMessage(BaseMessage msg)
    {
        OnResearchEnergyReward();
        return true;
    }

    /// <summary>
    /// Reading RewardEffect here creates the effect if needed, so enabling this object instantiates
    /// the prefab and keeps it hidden until a reward arrives.
    /// </summary>
    private void OnEnable()
    {
        if (RewardEffect)
        {
            RewardEffect.SetActive(false);
        }
    }

    public override void OnTouchObejctUI()
    {
        System.DateTime energyReceiveTime;
        // When energy is receivable the touch goes to the server, and the base touch animation and
        // panel opening do not run.
        if (GamePlayer.Instance.ResearchLabComponent.CanReceiveEnergy(out energyReceiveTime))
        {
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
            SendManager.SendResearchEnergyReward();
        }
        else
        {
            base.OnTouchObejctUI();
        }
    }

    public void OnResearchEnergyReward()
    {
        SetAnimatorTrigger(EnergyTriggerString);
        SoundEffectManager.Instance.PlayClip(EnergyRewardSoundName, true);
        if (RewardEffect)
        {
            RewardEffect.SetActive(true);
        }
    }

    private void SetEnergyFrame()
    {
        if (EnergyFrame)
        {
            EnergyFrame.SetActive(GamePlayer.Instance.ResearchLabComponent.GetResearchLevel(GamePlayerResearchLab.ResearchType.energy) > 0);
        }
    }

    public override void RefreshUpgradable()
    {
        // The base refresh updates the upgrade marker first, then the energy frame is updated.
        base.RefreshUpgradable();
        SetEnergyFrame();
    }
}
