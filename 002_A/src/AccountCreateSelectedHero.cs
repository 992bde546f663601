/*
 * Displays one hero thumbnail slot with selected and unselected markers; a null hero record hides
 * the slot, and any newly shown hero starts unselected.
 */
using UnityEngine;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;

public class AccountCreateSelectedHero : MonoBehaviour
{
	[SerializeField]
	private HeroThumb Thumb;
	[SerializeField]
	private GameObject Selected;
	[SerializeField]
	private GameObject NotSelected;

	public void Init( HeroClientCSV csv )
    {
		if( csv == null )
		{
			gameObject.SetActive( false );
		}
		else
		{
			gameObject.SetActive( true );
			// The thumbnail is built from the record's default grade and a fixed Average
			// condition, shown in the Brief layout on the left side.
			VALMEBEX.GameLogic.Data.HeroSetting hs = new VALMEBEX.GameLogic.Data.HeroSetting();
			hs.HeroId = csv.HeroId;
			hs.Grade = csv.default_grade;
			hs.Condition = HeroCondition.Average;
			Thumb.SetHero( hs, HeroThumb.HeroThumbType.Brief, TeamSide.Left, false );
			SetSelected( false );
		}
    }

	public void Init( int heroId )
	{
		// Without a Thumb assigned, the id lookup is skipped and the slot keeps its current state.
		if( Thumb )
		{
			HeroClientCSV csv = HeroClientCSVRepository.Instance.Find( heroId );
			
			Init( csv );
		}
	}

	public void SetSelected( bool bSelected )
	{
		if( Selected )
		{
			Selected.SetActive( bSelected );
		}
		if( NotSelected )
		{
			NotSelected.SetActive( !bSelected );
		}
	}
}
