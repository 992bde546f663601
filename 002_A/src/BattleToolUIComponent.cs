/*
 * Battle HUD that runs the base initialization and then binds ally portraits, in order, to the
 * left-team actors; it needs one portrait per actor.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class BattleToolUIComponent : BattleUIComponent
{
    [SerializeField]
    private HeroPortrait[] AllyPortraits;

    public override void Initialize(SceneBattle _parent, MatchSetting setting)
    {
		base.Initialize(_parent, setting);

        int i = 0;

        foreach (HeroActor actor in this.Parent.ActorComponent.LeftTeamActors)
        {
            this.AllyPortraits[i].Initialize(actor, _parent);
            i++;
        }
    }
}
