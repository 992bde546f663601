/*
 * A rune slot view that adds the rune's name, on the label for its grade, and a stat line. It is
 * filled from an equipped slot, from a rune id with the value hidden, or from a rune id and a
 * given value.
 */
using UnityEngine;

using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Services;

public class RuneSlotWithInfo : RuneSlot
{
	[SerializeField]
	UILabel[] RuneName;

	[SerializeField]
	UILabel ResultStatValue;

	/// <summary>
	/// Reads the rune before base.InitOwned so the name and stat can be set; with no rune,
	/// the name labels are hidden and the stat line is cleared.
	/// </summary>
	public override void InitOwned( PlayerHero playerHero, int slotIndex )
	{
		A.RuneSlotInfo inventoryRuneInfo = null;
		int runeIndex = 0;
		int runeId = 0;
		// With no rune in the slot, runeId stays 0 and the lookup below still runs; either missing
		// info or a missing table row leads to the blank state.
		if( playerHero.TryGetRuneIndex( slotIndex, out runeIndex ) )
		{
			inventoryRuneInfo = GamePlayer.Instance.RuneInventoryComponent.GetRuneInfo( runeIndex );
			runeId = inventoryRuneInfo.RuneId;
		}

		RuneCsv runeCsv = RuneRepository.Instance.Find( runeId );

		base.InitOwned( playerHero, slotIndex );

		if( inventoryRuneInfo == null || runeCsv == null )
		{
			for( int i = 0; i < RuneName.Length; i++ )
				RuneName[i].gameObject.SetActive( false );
			ResultStatValue.text = "";
			return;
		}

		SetRuneName( runeCsv );
		ResultStatValue.text = GameDataUtility.GetItemStatString( (ItemStatType)runeCsv.Stat, inventoryRuneInfo.RuneStatValue, 
			false, false, (runeCsv.StatStepUnit >= 0.01) );
	}

	public void InitUnknownResult( int runeId )
	{
		Init( false, runeId );

		RuneCsv runeCsv = RuneRepository.Instance.Find( runeId );
		SetRuneName( runeCsv );
		ResultStatValue.text = GameDataUtility.GetItemStatName( (ItemStatType)runeCsv.Stat ) + " ???";
	}

	public void InitManual( int runeId, float statValue )
	{
		Init( false, runeId );

		RuneCsv runeCsv = RuneRepository.Instance.Find( runeId );
		SetRuneName( runeCsv );
		ResultStatValue.text = GameDataUtility.GetItemStatString( (ItemStatType)runeCsv.Stat, statValue, false, false, (runeCsv.StatStepUnit >= 0.01) );
	}

	void SetRuneName( RuneCsv runeCsv )
	{
		// RuneName holds three labels by grade; all get the name, but only the one at grade - 1
		// stays active, so grade 3 shows RuneName[2].
		for( int i = 1; i < 4; i++ )
		{
			RuneName[i-1].gameObject.SetActive( i == runeCsv.RuneGrade );
			RuneName[i-1].text = runeCsv.Name;
		}
	}
}
