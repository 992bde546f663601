/*
 * Wraps a battle team that is built from a team setting and a name. The name-only constructor
 * starts an empty setting, which SetFormation and AddDummyHero fill in before CreateDummyTeam
 * turns it into dummyTeam. The other constructor takes a finished setting and builds the team at
 * once. The name is stamped on the team only at creation, so renaming later affects only teams
 * created afterwards.
 */
using UnityEngine;
using System;
using A;
using VALMEBEX.GameLogic;

public partial class DummyBattleTeam
{
    public DummyBattleTeam( string dummyTeamName )
    {
        this.dummyTeamName = dummyTeamName;
        dummyTeamSetting = null;
        dummyTeam = null;       
        // With no setting passed in, dummyTeam stays null until CreateDummyTeam is called.
        InitDummyTeamSetting();
    }


    public DummyBattleTeam(string dummyTeamName, VALMEBEX.GameLogic.Data.TeamSetting teamSetting)
    {
        this.dummyTeamName = dummyTeamName;
        dummyTeamSetting = teamSetting;
        CreateDummyTeam();
    }

    string dummyTeamName;
    public VALMEBEX.GameLogic.Data.TeamSetting dummyTeamSetting { get; private set; }
    public Battle.Team dummyTeam { get; private set; }

    public void SetFormation( int formationTypeId, int formationBuffFront, int formationBuffRear, int formationBuffCommon)
    {
        // A setting is created here only when the constructor received a null one.
        if (dummyTeamSetting == null)
        {
            InitDummyTeamSetting();
        }

        dummyTeamSetting.Formation = (VALMEBEX.GameLogic.Data.FormationTypes)formationTypeId;
        dummyTeamSetting.FormationBuffFront = formationBuffFront;
        dummyTeamSetting.FormationBuffRear = formationBuffRear;
        dummyTeamSetting.FormationBuffCommon = formationBuffCommon;   
    }

    void InitDummyTeamSetting()
    {
        dummyTeamSetting = new VALMEBEX.GameLogic.Data.TeamSetting();	
  
    }

    public void AddDummyHero(VALMEBEX.GameLogic.Data.HeroSetting heroSetting)
    {
        // Null settings and a HeroId of -1 are skipped silently.
        if (heroSetting == null || heroSetting.HeroId == -1)
        {
            return;
        }

        dummyTeamSetting.AddHeroSetting(heroSetting);       
    }

    public void SetDummyTeamName(string dummyName)
    {
        dummyTeamName = dummyName;
    }

    public void SetDummyTeamFormation( VALMEBEX.GameLogic.Data.FormationTypes formation)
    {
        // Unlike SetFormation, this expects dummyTeamSetting to exist already.
        dummyTeamSetting.Formation = formation;
    }
   
    public void CreateDummyTeam()
    {
		// Each call replaces dummyTeam with a team built from the current setting, so call it
		// after the setting is filled.
		dummyTeam = Battle.Team.FromSetting(dummyTeamSetting);
        dummyTeam.Name = dummyTeamName;
    }
}
