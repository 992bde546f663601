/*
 * Fills a fixed set of position slots with hero thumbnail units, one per starter hero id, each
 * time the panel is enabled. Units are rebuilt only when the hero count differs from the cached
 * unit count; otherwise the existing units are reused and just re-initialized with the current
 * ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AccountCreateHeroPanel : MonoBehaviour
{
	[SerializeField]
	private GameObject[] HeroPosList;

	private string HeroUnitPath = "Prefab/AccountCreate/AccountCreateHeroUnit";

	private List<AccountCreateHeroUnit> HeroThumbList = new List<AccountCreateHeroUnit>();

	private void OnEnable()
	{
		InitGrid();
	}

	private void InitGrid()
	{
		if( HeroPosList == null )
		{
			return;
		}
		
		// 중복된 데이타 방지를 위해 list로 처리
		List<int> listAccountCreateHeroes = new List<int>( A._J_StarterTeamCsvRepositories.instance.GetStarterHeroIds() );
		// With 5 slots and 3 ids, three units are made; with 3 slots and 5 ids only three are
		// made, so the counts still differ and the next enable rebuilds them again.
		if( listAccountCreateHeroes.Count() != HeroThumbList.Count )
		{
			HeroThumbList.Clear();

			for( int i = 0; i < HeroPosList.Length; ++i )
			{
				NGUIService.DestroyAllChildUI( HeroPosList[ i ].transform );
			}
			
			GameObject heroUnitPref = ResourceWrapper.Load<GameObject>( HeroUnitPath );
			if( heroUnitPref == null )
			{
				return;
			}
			
			for( int i = 0; i < HeroPosList.Length; ++i )
			{
				if( i < listAccountCreateHeroes.Count )
				{
					GameObject thumbUnit = NGUITools.AddChild( HeroPosList[ i ], heroUnitPref );
					HeroThumbList.Add( thumbUnit.GetComponent<AccountCreateHeroUnit>() );
				}
			}
		}
		
		// 가능한 HeroIndexList는 최대 7개 이기 떄문에 List Iterator가 유효하지 않습니다. 
		for( int i = 0; i < HeroThumbList.Count;++i )
		{
			if( i < listAccountCreateHeroes.Count )
			{
				HeroThumbList[ i ].gameObject.SetActive( true );
				HeroThumbList[ i ].Init( listAccountCreateHeroes[ i ] );
			}
			else
			{
				HeroThumbList[ i ].gameObject.SetActive( false );
			}
		}
	}
}
