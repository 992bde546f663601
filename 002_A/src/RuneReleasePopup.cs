/*
 * Popup for an equipped rune slot that offers change or reassembly. Both paths hide it and send a
 * message carrying the slot index, and reassembly goes ahead only after an ok/cancel confirmation.
 */
using UnityEngine;

public class RuneReleasePopup : PanelBase 
{
	[SerializeField]
	GameObject RuneSlotPosition;

	[SerializeField]
	TextWithIconAligned Info;

	[SerializeField]
	GameObject RuneSlotPrefab;
	RuneSlotWithInfo Rune;

	int selectedSlotIndex;

	public void Init( int heroIndex, int slotIndex )
	{
		selectedSlotIndex = slotIndex;

		// The slot view is created on the first Init and reused by later ones.
		if( Rune == null )
		{
			GameObject go = NGUITools.AddChild( RuneSlotPosition, RuneSlotPrefab );
			Rune = go.GetComponent< RuneSlotWithInfo >();
		}

		PlayerHero playerHero;
		bool has = GamePlayer.Instance.HeroesComponent.TryGetPlayerHero( heroIndex, out playerHero );
		if( has )
		{
			Rune.InitOwned( playerHero, slotIndex );

			var equippedRuneInfo = playerHero.GetEquippedRuneInfo( slotIndex );
			Info.Init( 0f, 0f, GameData.UITextRepository.Instance.GetText((int)TextKey.Tip_Runes_ChangeOrReassembleRune ));
		}

		// Show runs even when the hero is not found.
		Show();
	}

	public void OnClickAssemble()
	{
		// The delegate names OnConfirmRuneReassemble by string, so renaming that method breaks the
		// confirmation.
		SceneManager.Instance.ShowOkCancelPopup( 10325, new EventDelegate( this, "OnConfirmRuneReassemble" ) );
	}

	public void OnClickChange()
	{
		Hide();
		MessagingSystem.Instance.TriggerMessage(new RuneChangeMessage( selectedSlotIndex ) );
	}

	void OnConfirmRuneReassemble()
	{
		Hide();
		MessagingSystem.Instance.TriggerMessage(new RuneReassembleMessage( selectedSlotIndex ) );
	}
}
