/*
 * Displays one rune slot of a hero and routes clicks on it. InitOwned finds the hero's rune for
 * the slot and works out the lock state from the hero's grade. Init then sets the lock, cover,
 * assemble marker and icon. A click re-reads the hero and, unless the hero is on conquest, shows a
 * grade tooltip for a locked slot, a release message for a filled one, or a reassemble message for
 * an empty one.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class RuneSlot : MonoBehaviour
{
	[SerializeField]
	protected UISprite Slot;

	[SerializeField]
	protected GameObject Locked;

	[SerializeField]
	protected UISprite RuneIcon;

	[SerializeField]
	protected GameObject Cover;

	[SerializeField]
	protected GameObject Assemble;

	int CurrentHeroIndex;
	int SlotIndex;

	public virtual void InitOwned( PlayerHero playerHero, int slotIndex )
	{
		CurrentHeroIndex = playerHero.HeroIndex;
		SlotIndex = slotIndex;

		try
		{ 
			int runeSlotCount = HeroGradeUpCsvRepository.Instance.FindHeroRuneSlotCount( playerHero.Grade );
			// The slot is locked when its index exceeds the grade's slot count: with 2 slots,
			// index 3 is locked and index 2 is not.
			bool isLocked = ( SlotIndex > runeSlotCount );

			int runeIndex = 0;
			int runeId = 0;
			if( playerHero.TryGetRuneIndex( slotIndex, out runeIndex ) )
			{
				var inventoryRuneInfo = GamePlayer.Instance.RuneInventoryComponent.GetRuneInfo( runeIndex );
				runeId = inventoryRuneInfo.RuneId;
			}
			Init( isLocked, runeId, initOwned: true );
		} 
		catch(System.Exception e)
		{
			SceneManager.Instance.ShowConfirmPopup( 10001, e.Message );
		}
	}

	public void Init( bool isLocked, int runeId, bool initOwned = false )
	{
		Locked.SetActive( isLocked );
		var runeCsv = RuneRepository.Instance.Find( runeId );

		// The cover hides locked and empty slots. The assemble marker appears only on an owned,
		// unlocked, empty slot, so calls with initOwned false never show it.
		Cover.SetActive( isLocked || runeId == 0 );
		Assemble.SetActive( isLocked == false && runeId == 0 && initOwned );

		if( isLocked )
		{
			RuneIcon.gameObject.SetActive( false );
		}
		else
		{
			if( runeId != 0 )
			{
				RuneIcon.gameObject.SetActive( true );

				if( runeCsv != null )
				{
					NGUIService.SetUISprite( "ItemUI", runeCsv.Icon, RuneIcon );
				}
			}
			else
			{
				RuneIcon.gameObject.SetActive( false );
			}
		}
	}

	public void OnClickedRuneSlot()
	{
		PlayerHero playerHero = null;
		GamePlayer.Instance.HeroesComponent.TryGetPlayerHero( CurrentHeroIndex, out playerHero );

		if( playerHero == null )
		{
			return;
		}

		// A click on a hero that is on conquest only shows a confirm popup.
		if( GamePlayer.Instance.ConquestComponent.IsHeroOnConquest( playerHero.HeroIndex ) == true )
		{
			SceneManager.Instance.ShowConfirmPopup( 10320 );
			return;
		}

		int runeSlotCount = HeroGradeUpCsvRepository.Instance.FindHeroRuneSlotCount( playerHero.Grade );
		bool isLocked = ( SlotIndex > runeSlotCount );


		int runeIndex = 0;
		playerHero.TryGetRuneIndex( SlotIndex, out runeIndex );
		// A rune index of 0 means the slot is empty.
		bool isEquipped = ( runeIndex != 0 );

		if( isLocked )
		{
			string content = GameData.UITextRepository.Instance.GetText((int)TextKey.UpgradeMemoryStone_NeedHeroGradeUp, HeroGradeUpCsvRepository.Instance.FindHeroGradeForRuneSlotIndex( SlotIndex ).ToString() );
			CommonUIManager.Instance.ShowTooltip( content );
		}
		else
		{
			if( isEquipped )
			{
				MessagingSystem.Instance.TriggerMessage( new ShowRuneReleasePopupMessage( SlotIndex ) );
			}
			else
			{
				MessagingSystem.Instance.TriggerMessage( new RuneReassembleMessage( SlotIndex ) );
			}
		}
	}


	bool IsSlotLocked( int heroGrade, int slotIndex )
	{
		return ( slotIndex < HeroGradeUpCsvRepository.Instance.FindHeroRuneSlotCount( heroGrade ) );
	}
}
