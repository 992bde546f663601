/*
 * Runs a periodic pass over every player hero, calling UpdateCondition and then UpdateGradeUpState
 * on each, at most once per minute of game time. The clock is GamePlayer's current Unix timestamp
 * converted to local time, not Unity frame time, so the dt passed to OnUpdate is ignored.
 * Instances come from Create, and the first pass happens one interval after construction.
 */
using System.Collections.Generic;
using System;
using VALMEBEX.GameLogic.Services;

public class HeroConditionUpdater : IUpdateableObject
{
    DateTime lastUpdateTime;
    TimeSpan conditionUpdateInterval;

    protected HeroConditionUpdater()
    {
        // Zero hours, one minute, zero seconds.
        conditionUpdateInterval = new TimeSpan( 0, 1, 0 );

		DateTime noww = VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToLocalTime( GamePlayer.Instance.CurrentTimeStamp );
		lastUpdateTime = noww;

	}

    public void OnUpdate( float dt )
    {
		DateTime now = VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToLocalTime( GamePlayer.Instance.CurrentTimeStamp );
        // A timestamp earlier than lastUpdateTime gives a negative difference, which also returns
        // early.
        if( now - lastUpdateTime < conditionUpdateInterval )
            return;

        ICollection<PlayerHero> heroes = GamePlayer.Instance.HeroesComponent.PlayerHeroes;
        foreach( PlayerHero playerHero in heroes )
        {
            playerHero.UpdateCondition();
            playerHero.UpdateGradeUpState();
        }

        // The next pass is measured from this check rather than from the previous deadline; if
        // this pass ran 1:10 after the last one, the next waits until 2:10.
        lastUpdateTime = now;
    }

    public static HeroConditionUpdater Create()
    {
        return new HeroConditionUpdater();
    }
};
