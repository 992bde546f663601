/*
 * Shows the hero's rune piece counts as a three-by-three grid of units. Awake builds the nine
 * units and hides the grid. SetHeroIndex sends a network request, and when a list-updated or
 * conversion-complete message arrives Init fills the units and shows the grid. A hero index of
 * zero sends no request.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunePieceCounts : MonoBehaviour
{
	[SerializeField]
	UIGrid Grid;

	[SerializeField]
	GameObject RunePieceCountUnitPrefab;

	int mHeroIndex;
	List<RunePieceCountUnit> UnitList = new List<RunePieceCountUnit>();

	void Awake()
	{
		MessagingSystem.Instance.AttachListener( typeof( RunePieceListUpdatedMessage ), HandleRunePieceListUpdatedMessage );
		MessagingSystem.Instance.AttachListener( typeof( RunePieceConversionCompleteMessage ), HandleRunePieceConversionCompleteMessage );

		BuildList();		
		Grid.gameObject.SetActive( false );
	}

	void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener( typeof( RunePieceListUpdatedMessage ), HandleRunePieceListUpdatedMessage );
			MessagingSystem.Instance.DetachListener( typeof( RunePieceConversionCompleteMessage ), HandleRunePieceConversionCompleteMessage );
		}
	}

	public void SetHeroIndex( int heroIndex )
	{
		mHeroIndex = heroIndex;

		SendRequest();
	}

	void SendRequest()
	{
		if( mHeroIndex != 0 )
		{
			SceneManager.Instance.ShowNetLoading(true);
			SendManager.SendRunePieceList( mHeroIndex );
		}
	}

	private bool HandleRunePieceListUpdatedMessage( BaseMessage msg )
	{
		RunePieceListUpdatedMessage message = msg as RunePieceListUpdatedMessage;
		if( message != null )
		{
			Init();

			return true;
		}

		return false;
	}

	private bool HandleRunePieceConversionCompleteMessage( BaseMessage msg )
	{
		RunePieceConversionCompleteMessage message = msg as RunePieceConversionCompleteMessage;
		if( message != null )
		{
			Init();
			return true;
		}

		return false;
	}

	public void Init()
	{
		int index = 0;

		PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero( mHeroIndex );
		if( playerHero != null )
		{
			// The outer loop is the rune type and the inner loop the grade, both 1 to 3, so the
			// unit index is (type - 1) * 3 + (grade - 1); type 2 grade 3 lands in unit 5.
			// GetRunePieceCount receives the two in the opposite order to Init.
			for( int i = 1; i < 4; i++ )
			{
				for( int j = 1; j < 4; j++ )
				{	
					int count = 0;
					count = playerHero.GetRunePieceCount( j, i );
					UnitList[index++].Init( i, j, count );
				}
			}
		}

		// The grid is shown and repositioned even when the hero is not found, leaving the units as
		// they were.
		Grid.gameObject.SetActive( true );
		Grid.Reposition();
	}

	void BuildList()
	{
		for( int i = 1; i < 4; i++ )
		{
			for( int j = 1; j < 4; j++ )
			{	
				GameObject go = NGUITools.AddChild( Grid.gameObject, RunePieceCountUnitPrefab );

				var manaUnit = go.GetComponent< RunePieceCountUnit >();
				if( manaUnit != null )
				{
					UnitList.Add( manaUnit );
				}
			}
		}
	}
}
