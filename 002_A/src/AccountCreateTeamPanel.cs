/*
 * Fills the account-creation screen with starter-team cards and a shared row of starter hero
 * thumbnails each time the panel is enabled, reading both from the starter team repository. Cards
 * already placed in TeamList get one repository entry each, by position. Hero thumbnails come from
 * a prefab and are rebuilt only when the number of starter hero ids changes. StarterHeroList and
 * HeroThumbList are kept index-aligned, so thumbnail i always shows hero StarterHeroList[i]. When
 * a SelectStarterTeamMessage arrives, the thumbnails of that team's heroes are marked selected.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic;

public class AccountCreateTeamPanel : MonoBehaviour
{
	[SerializeField]	private UIGrid							TeamGrid;
	[SerializeField]	private UIGrid							HeroGrid;

	private string		TeamPrefabPath						= "Prefab/AccountCreate/AccountCreateTeamUnitNew";
	public List<AccountCreateTeamUnit>	TeamList			= new List<AccountCreateTeamUnit> ();

	private List<int>						StarterHeroList		= new List<int>();
	private string							HeroPrefabPath		= "Prefab/AccountCreate/AccountCreateSelectedHeroThumb";
	private List<AccountCreateSelectedHero>	HeroThumbList		= new List<AccountCreateSelectedHero>();

	private void Awake()
	{
		// The matching detach in OnDestroy passes a new delegate built from the same handler
		// method.
		MessagingSystem.Instance.AttachListener(typeof(SelectStarterTeamMessage), new MessageHandlerDelegate(HandleSelectStarterTeamMessage));
	}

	private void OnDestroy()
	{
		// Skips detaching when the messaging singleton is no longer alive, for example when it was
		// torn down before this panel.
		if (SingletonAsComponent<MessagingSystem>.IsAlive) {
			MessagingSystem.Instance.DetachListener (typeof(SelectStarterTeamMessage), new MessageHandlerDelegate (HandleSelectStarterTeamMessage));
		}
	}

	private void OnEnable()
	{
		InitTeamGrid ();
		InitHeroGrid ();
	}

	private void InitTeamGrid()
	{
		// First, get from CSV
		List<StarterTeamCsvExt>			list	= A._J_StarterTeamCsvRepositories.instance.Ids.Select(A._J_StarterTeamCsvRepositories.instance.Find).ToList();


		// Team Grid
		for (int i = 0; i < TeamList.Count; ++i) {
			AccountCreateTeamUnit			unit	= TeamList[ i ];
			// Cards beyond the number of repository entries get null, and InitTeam hides them.
			// With 4 cards and 3 teams, the fourth card is hidden. Teams beyond the card count are
			// not shown.
			StarterTeamCsvExt				csv		= ( i < list.Count ) ? list[ i ] : null;
			unit.InitTeam(csv);
		}

		TeamGrid.Reposition ();
	}
	private void InitHeroGrid()
	{
		IEnumerable<int>				listHeroId		= A._J_StarterTeamCsvRepositories.instance.GetStarterHeroIds();
		// The thumbnails are rebuilt only on a count change. If the count is the same but the ids
		// differ, the existing thumbnails are reused and re-initialised below.
		if (StarterHeroList.Count != listHeroId.Count()) {
			// Clear
			HeroThumbList.Clear();
			NGUIService.DestroyAllChildUI(HeroGrid.transform);

			// Create
			StarterHeroList							= new List<int>(listHeroId);
			GameObject				obj				= ResourceWrapper.Load<GameObject>(HeroPrefabPath);
			for (int i = 0; i < StarterHeroList.Count; ++i) {
				GameObject			go				= NGUITools.AddChild(HeroGrid.gameObject, obj);
				HeroThumbList.Add(go.GetComponent<AccountCreateSelectedHero>());
			}
		}


		// Update
		for (int i = 0; i < HeroThumbList.Count; ++i) {
			// Runs on every enable, so reused thumbnails still pick up the current ids.
			HeroThumbList[i].Init(StarterHeroList[i]);
		}
		HeroGrid.Reposition ();
	}

	private bool HandleSelectStarterTeamMessage(BaseMessage msg)
	{
		SelectStarterTeamMessage			realMsg		= msg as SelectStarterTeamMessage;
		if (null != realMsg) {
			SetSelectedHeroByTeam( realMsg.TeamId );
		}

		return true;
	}

	private void SetSelectedHeroByTeam(int teamId)
	{
		// A thumbnail is selected exactly when its hero id appears in the chosen team's HeroId
		// array. Every other thumbnail is deselected.
		StarterTeamCsvExt		csv			= A._J_StarterTeamCsvRepositories.instance.Find(teamId);
		for (int i = 0; i < HeroThumbList.Count; ++i) {
			int					heroId		= StarterHeroList[i];
			HeroThumbList[i].SetSelected( csv.HeroId.Contains( heroId ) );
		}
	}
}
