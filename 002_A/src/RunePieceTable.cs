/*
 * Shows a titled grid of nine RunePieceForAssemble entries for one hero, one per rune type and
 * grade, each filled with the hero's piece count.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunePieceTable : MonoBehaviour
{
	[SerializeField]
	UILabel Title;

	[SerializeField]
	UIGrid RunePieceGrid;

	[SerializeField]
	GameObject RunePieceForAssemblePrefab;

	List<RunePieceForAssemble> RunePieceList = new List<RunePieceForAssemble>();

	public void Init( int heroIndex )
	{
		var playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero( heroIndex );
		var heroClientCSV = HeroClientCSVRepository.Instance.Find( playerHero.HeroId );

		Title.text = GameData.UITextRepository.Instance.GetText((int)TextKey.Heroes_WithoutParam , heroClientCSV.localname);
		SetRunePieces( playerHero );
	}

	void SetRunePieces( PlayerHero playerHero )
	{
		// Entries are only ever added, up to nine, so later Init calls reuse those already made.
		// They are then filled type by type with grades 1 to 3 within each, so type 1 grade 2 goes
		// to index 1.
		int total = 9;
		if(RunePieceList.Count < total )
		{
			for( int i = 0, max = total - RunePieceList.Count; i < max; i++ )
			{
				GameObject go = NGUITools.AddChild( RunePieceGrid.gameObject, RunePieceForAssemblePrefab );

				var runePieceForAssemble = go.GetComponent< RunePieceForAssemble >();
				if( runePieceForAssemble != null )
				{
					RunePieceList.Add( runePieceForAssemble );
				}
			}
		}

		int index = 0;
		for( int i = 1; i < 4; i++ )
		{
			for( int j = 1; j < 4; j++ )
			{
				int piece_count = playerHero.GetRunePieceCount( j, i );

				RunePieceList[index++].Init( i, j, piece_count );
			}
		}
	}
}
