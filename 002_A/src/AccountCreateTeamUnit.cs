/*
 * Drives one starter-team card. It shows the team's name, description and icon, the distinct hero
 * classes in the team, and summed stat bonuses from the team's activated tags. When it is given no
 * team data, it hides itself. OnTouch broadcasts a SelectStarterTeamMessage with this card's team
 * id. Every card, including this one, and the panel receive that message, and each card turns on
 * its Selected marker only when the id equals its own TeamSetId.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic;

public class AccountCreateTeamUnit : MonoBehaviour
{
	/// <summary>
	/// Inspector pairing of a hero class with the sprite that shows it. SetTypes turns each pair's
	/// sprite on or off.
	/// </summary>
	[System.Serializable]
	public class HeroTypeIconPair
	{
		public HeroTypes	Type;
		public UISprite		Icon;
	}

	/// <summary>
	/// Stays 0 until InitTeam receives non-null data, so a touch before that broadcasts team id 0.
	/// </summary>
	private int																TeamSetId							= 0;
	[SerializeField]	private GameObject									Selected							= null;
	[SerializeField]	private UILabel										TeamName							= null;
	[SerializeField]	private UILabel										Description							= null;
	[SerializeField]	private UITexture									Icon								= null;
	[SerializeField]	private UIGrid										TypesGrid							= null;
	[SerializeField]	private HeroTypeIconPair[]							TypeIconList						= null;
	[SerializeField]	private UILabel										Tag_HitPointProportionValue			= null;
	[SerializeField]	private UILabel										Tag_AttackPropotionValue			= null;
	[SerializeField]	private UILabel										Tag_DefensePropotionValue			= null;

	private List<HeroTypes>												TypeList							= new List<HeroTypes>();

	private List<int>													ActivatedTagIds						= new List<int>();

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(SelectStarterTeamMessage), new MessageHandlerDelegate(HandleSelectTeamStarterTeamMessage));
	}

	private void OnDestroy()
	{
		// Drops the card's reference to the loaded team texture before the object goes away.
		if ( null != Icon ) {
			Icon.mainTexture	= null;
		}

		if (SingletonAsComponent<MessagingSystem>.IsAlive) {
			MessagingSystem.Instance.DetachListener(typeof(SelectStarterTeamMessage), new MessageHandlerDelegate(HandleSelectTeamStarterTeamMessage));
		}
	}

	private bool HandleSelectTeamStarterTeamMessage(BaseMessage msg)
	{
		SelectStarterTeamMessage			realMsg		= msg as SelectStarterTeamMessage;
		if (null != realMsg) {
			// A message for another team turns this card's highlight off, so selecting one card
			// deselects the rest.
			if (realMsg.TeamId == TeamSetId) {
				SetSelected(true);
			}
			else {
				SetSelected(false);
			}
		}

		return true;
	}

	public void InitTeam(int startTeamId)
	{
		StarterTeamCsvExt	csv				= A._J_StarterTeamCsvRepositories.instance.Find(startTeamId);

		InitTeam(csv);
	}

	public void InitTeam(StarterTeamCsvExt csv)
	{
		// A null row hides the card and leaves TeamSetId and the labels as they were.
		if (null == csv) {
			gameObject.SetActive(false);
			return;
		}

		TeamSetId							= csv.TeamId;
		gameObject.SetActive(true);

		// Each (re)initialisation starts the card unselected.
		SetSelected( false );
		SetName( csv.Name );
		SetDescription( csv.Description );
		SetIcon( csv.Icon );
		SetTypes(csv.HeroId);
		SetTagValues(csv.HeroId);
	}

	public void SetSelected( bool bSelected )
	{
		if ( null != Selected ) {
			Selected.SetActive( bSelected );
		}
	}
	private void SetName( string name )
	{
		TeamName.text				= name;
	}
	private void SetDescription( string desc )
	{
		Description.text			= desc;
	}
	private void SetTypes( int[] heroIds )
	{
		if ( null == heroIds ) {
			return;
		}

		// Builds a duplicate-free list of classes, skipping ids with no hero data. For example,
		// heroes of class warrior, warrior and mage give {warrior, mage}.
		TypeList.Clear();
		for ( int i = 0; i < heroIds.Length; ++i )
		{
			HeroData			heroData	= HeroDataRepository.Instance.Find(heroIds[i]);
			if ( null != heroData && !TypeList.Contains(heroData.HeroType) ) {
				TypeList.Add(heroData.HeroType);
			}
		}


		// UI Update
		if ( null != TypeIconList ) {
			for ( int i = 0; i < TypeIconList.Length; ++i ) {
				// A class only gets an icon if TypeIconList has a pair for it. Pairs for classes
				// absent from the team are hidden.
				if ( TypeList.Contains( TypeIconList[ i ].Type ) ) {
					TypeIconList[ i ].Icon.gameObject.SetActive( true );
					NGUIService.SetHeroClassUISprite( TypeIconList[ i ].Icon, TypeIconList[ i ].Type );
				}
				else {
					TypeIconList[ i ].Icon.gameObject.SetActive( false );
				}
			}
		}

		if (null != TypesGrid) {
			// Lays the grid out again after icons have been shown or hidden.
			TypesGrid.Reposition();
		}
	}
	private void SetIcon( string path )
	{
		if ( null == Icon ) {
			return;
		}
		Icon.mainTexture			= ResourceWrapper.Load<Texture>( path );

		// MakePixelPerfect resizes the widget to the new texture. The scale is saved and restored
		// around it so the inspector scale survives.
		Vector3			scale		= Icon.transform.localScale;
		Icon.MakePixelPerfect();
		Icon.transform.localScale	= scale;
	}
	private void SetTagValues( int[] heroIds )
	{
		if ( null == heroIds ) {
			return;
		}

		ActivatedTagIds.Clear();
		// The tag ids come from the team's hero ids taken together.
		ActivatedTagIds					= new List<int>(heroIds.ActivationTagIdList());
		float			hitPointPropotion	= 0.0f;
		float			attackPropotion		= 0.0f;
		float			defencePropotion	= 0.0f;
		// Sums DefaultStatValue per stat type. Tags with no data, and stat types other than these
		// three, add nothing.
		for (int i = 0; i < ActivatedTagIds.Count; ++i ) {
			TagData		data			= TagRepository.Instance.Find(ActivatedTagIds[i]);
			if ( null == data ) {
				continue;
			}

			if (data.DefaultStatType == ItemStatType.MaxHitPointProportion) {
				hitPointPropotion		+= data.DefaultStatValue;
			}
			else if (data.DefaultStatType == ItemStatType.PhysicalAttackProportion) {
				attackPropotion			+= data.DefaultStatValue;
			}
			else if (data.DefaultStatType == ItemStatType.ArmorProportion) {
				defencePropotion		+= data.DefaultStatValue;
			}
		}

		if (null != Tag_HitPointProportionValue) {
			// "P0" multiplies by 100 and drops the decimals. Two HP tags of 0.1 and 0.05 give
			// 0.15, shown as 15 with a culture-dependent percent sign.
			Tag_HitPointProportionValue.text		= hitPointPropotion.ToString("P0");
		}
		if (null != Tag_AttackPropotionValue) {
			Tag_AttackPropotionValue.text			= attackPropotion.ToString("P0");
		}
		if (null != Tag_DefensePropotionValue) {
			Tag_DefensePropotionValue.text			= defencePropotion.ToString("P0");
		}
	}

	public void OnTouch()
	{
		// Every listening card and the panel react to this, including this card itself.
		MessagingSystem.Instance.TriggerMessage(new SelectStarterTeamMessage(TeamSetId));
	}
}
