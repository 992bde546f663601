/*
 * Draws a stat comparison for the five heroes of the team used in a given match type, with one
 * graph unit per hero. InitGraph creates any missing units from a prefab. It then reads each
 * hero's HP, attack, defense and skill totals, scales them against the league grade through
 * ValueAssistant, and passes the ratios to the units. Four toggle handlers hide or show a stat by
 * flipping its flag, which makes InitGraph send 0 for it, and then redraw the graph.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;

public class TeamManageStatGraph : MonoBehaviour
{
	[SerializeField]
	private GameObject	CheckedHP;
	[SerializeField]
	private GameObject	CheckedAttack;
	[SerializeField]
	private GameObject	CheckedDefense;
	[SerializeField]
	private GameObject	CheckedSkill;
	
	[SerializeField]
	private GameObject[] 			GraphUnitPos;
	[SerializeField]
	private GameObject				TeamManageGraphUnitPrefab;
	
	/// <summary>
	/// Match type from the last InitGraph call, reused when a toggle redraws the graph.
	/// </summary>
	private MatchTypes	mMatchType;
	
	/// <summary>
	/// Stat visibility flags. A cleared flag makes InitGraph pass 0 for that stat. All four start
	/// on, and Start syncs the check marks to them.
	/// </summary>
	private bool	Graph_HP	= true;
	private bool	Graph_Attack= true;
	private bool	Graph_Defense= true;
	private bool	Graph_Skill	= true;


	private List<TeamManageStatGraphUnit> GraphUnitList = new List<TeamManageStatGraphUnit>();
	
	void Start()
	{
		CheckedHP.SetActive(Graph_HP);
		CheckedAttack.SetActive(Graph_Attack);
		CheckedDefense.SetActive(Graph_Defense);
		CheckedSkill.SetActive(Graph_Skill);
	}
	
	public void InitGraph(MatchTypes matchType, bool bInit, bool bAnimation)
	{
		mMatchType = matchType;
		
		// Creates units only until five exist, each parented under GraphUnitPos at the loop index,
		// so later calls reuse the existing units.
		if(GraphUnitList.Count < 5)
		{
			int addCount = 5 - GraphUnitList.Count;			
			for(int count = 0; count < addCount; ++count) 
			{					
				GameObject go 		= NGUITools.AddChild(GraphUnitPos[count], TeamManageGraphUnitPrefab);
				TeamManageStatGraphUnit statInfoGraphUnit = go.GetComponent<TeamManageStatGraphUnit>();
				
				if(statInfoGraphUnit != null)
				{
					GraphUnitList.Add(statInfoGraphUnit);
				}
			}
		}

		// Falls back to grade 1 when the league grade is 0 or below.
		int grade = (GamePlayer.Instance.LeagueComponent.currentGrade > 0) ? GamePlayer.Instance.LeagueComponent.currentGrade : 1;

		// 팀에 속한 모든 영웅을 얻어온다
		int[] playerHeroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(mMatchType);

		// Expects at least five hero indexes and five graph units; a slot with no hero gets
		// all-zero bars.
		for(int i = 0; i < 5; ++i)
		{	
			int heroIndex 			= playerHeroIndexes[i];
			Battle.Hero2 hero = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroIndex);

			if(hero != null)
			{
				float HPvalue	= hero.DefaultStat.MaxHitPoint;
				// Attack and defense combine physical and magical parts: 120 physical plus 80
				// magic attack gives 200.
				float Atkvalue	= hero.DefaultStat.PhysicalAttack + hero.DefaultStat.MagicAttack;			
				float Defvalue	= hero.DefaultStat.Armor + hero.DefaultStat.MagicResist;
				
				int totalEnableSkillLevel = 0;
				// Skill value is the sum of the levels of every skill slot except normal attack
				// skills: levels 3 and 2 plus a normal attack give 5.
				for(int j = 0; j < hero.SkillSlots.Values.Count; ++j)
				{
					if(hero.SkillSlots.Values.ElementAt(j).IsNormalAttackSkill == true)
						continue;
					
					totalEnableSkillLevel += hero.SkillSlots.Values.ElementAt(j).Level;
				}
				
				float Skillvalue = totalEnableSkillLevel;
				
				// Each raw total is turned into a gauge ratio for the current grade.
				float hpWelsalorRatio = ValueAssistant.GetWHP(grade, HPvalue);
				float atkWelsalorRatio = ValueAssistant.GetWP_ATK(grade, Atkvalue);
				float defWelsalorRatio = ValueAssistant.GetWP_DEF(grade, Defvalue);
				float skilWelsalorRatio = ValueAssistant.GetWS_ATK(grade, Skillvalue);
				
				GraphUnitList[i].InitGraph(bInit, bAnimation, Graph_HP ? hpWelsalorRatio : 0f, Graph_Attack ? atkWelsalorRatio : 0f, Graph_Defense ? defWelsalorRatio : 0f, Graph_Skill ? skilWelsalorRatio : 0f);
			}
			else
			{
				GraphUnitList[i].InitGraph(bInit, bAnimation, 0, 0, 0, 0);
			}
		}
	}
		
	public void OnToggleHPButton()
	{
		Graph_HP = !Graph_HP;
		CheckedHP.SetActive(Graph_HP);
		
		// Redraws with bInit and bAnimation off, so bars take their new values without first
		// resetting to 0 and without animation.
		InitGraph(mMatchType, false, false);
	}
	
	public void OnToggleAttackButton()
	{
		Graph_Attack = !Graph_Attack;
		CheckedAttack.SetActive(Graph_Attack);
		
		InitGraph(mMatchType, false, false);
	}
	
	public void OnToggleDefenseButton()
	{
		Graph_Defense = !Graph_Defense;
		CheckedDefense.SetActive(Graph_Defense);
		
		InitGraph(mMatchType, false, false);
	}
	
	public void OnToggleSkillButton()
	{
		Graph_Skill = !Graph_Skill;
		CheckedSkill.SetActive(Graph_Skill);
		
		InitGraph(mMatchType, false, false);
	}
}
