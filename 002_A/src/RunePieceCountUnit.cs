/*
 * Shows one rune piece type and grade: its icon from the common object table, only the grade label
 * at index grade - 1 (grade 2 shows element 1), and the count with group separators.
 */
using UnityEngine;

public class RunePieceCountUnit : MonoBehaviour
{
	[SerializeField]
	UISprite RunePieceIcon;

	[SerializeField]
	GameObject[] RuneGradeLabel;

	[SerializeField]
	UILabel RunePieceCount;

	public void Init( int runeType, int runeGrade, int runeCount )
	{
		var commonObject = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindRunePiece( runeType, runeGrade );

		NGUIService.SetUISprite( "ItemUI", commonObject.IconName, RunePieceIcon );

		for( int i = 0; i < RuneGradeLabel.Length; i++ )
		{
			RuneGradeLabel[i].SetActive( i == runeGrade - 1 );
		}

		RunePieceCount.text = runeCount.ToString( "N0" );
	}
}
