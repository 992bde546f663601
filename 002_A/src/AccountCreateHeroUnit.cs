/*
 * Shows one large hero thumbnail under HeroPos, creating it on the first Init and only re-skinning
 * it on later calls; if the prefab fails to load, Init returns and leaves the current thumbnail
 * unchanged.
 */
using UnityEngine;

public class AccountCreateHeroUnit : MonoBehaviour
{
	[SerializeField]
	private GameObject HeroPos;

	private HeroThumbLarge Thumb;

	[SerializeField]
	private string PrefabPath = "Prefab/UI/Scene/SceneCommonUnit/HeroThumbLarge";

	public void Init( int heroId )
	{		
		if( Thumb == null )
		{
			GameObject thumbPref = ResourceWrapper.Load<GameObject>( PrefabPath );
			if( thumbPref == null )
			{
				return;
			}

			GameObject thumbObj = NGUITools.AddChild( HeroPos, thumbPref );
			Thumb = thumbObj.GetComponent<HeroThumbLarge>();
		}

		Thumb.InitWithDefaultSkin( heroId, false );
	}
}
