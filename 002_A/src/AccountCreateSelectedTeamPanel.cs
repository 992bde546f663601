/*
 * Drives account-creation team selection around a 3D scene that is instantiated once from a
 * prefab, shown while the panel is enabled, hidden when it is disabled and destroyed with the
 * panel. SetSelectedTeam updates the 2D team unit and activates only the matching Position_ child,
 * whose characters are made to face the character camera. Each frame the Team node spins around Y
 * at a rate taken from its own tween, three times faster in either direction while a rotate button
 * is held, and not at all while the user drags it. The back key cancels the cutscene and hides the
 * confirm and cancel buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class AccountCreateSelectedTeamPanel : MonoBehaviour
{
	[SerializeField]
	private AccountCreateTeamUnit Team;
	[SerializeField]
	private AccountCreateCutscene Cutscene;

	private string Team3DPrefPath = "Prefab/AccountCreate/Team_Select";
	private GameObject TeamSelect3D;
	private Transform TeamRotationTransform;
	private TweenRotation TeamRotationTween;
	private Transform HeroLookatTarget;
	private bool IsDragging;
	private float PrevUpdate;
	private float RotationConstant = -0.7f;
	private float  RotationAnglePerSec = 3;
	
	[SerializeField]
	private GameObject CancelSelectButton;
	[SerializeField]
	private GameObject ConfirmSelectButton;
	[SerializeField]
	private GameObject Frame_BeforeConfirm;
	[SerializeField]
	private GameObject Frame_AfterConfirm;

	private bool IsPressingButton;
	private bool IsPressingLeftButton;

	private void OnEnable()
	{
		InitTeam3D();
		Activate3D( true );
		ActivateButtons( true );
		SetFrame( true );

		// Subscribed here and removed in OnDisable, so the handler runs only while the panel is
		// enabled and is never registered twice.
		InputNotifier.Instance.BackKeyPressed += Instance_BackKeyPressed;
	}
	private void OnDisable()
	{
		Activate3D( false );

		InputNotifier.Instance.BackKeyPressed -= Instance_BackKeyPressed;
	}

	private void Instance_BackKeyPressed(object sender, System.EventArgs e)
	{
		if( Cutscene )
		{
			Cutscene.OnCancelTeamSelect();
		}

		OnButton();
	}

	private void OnDestroy()
	{
		GameObject.Destroy( TeamSelect3D );
		TeamSelect3D = null;
	}

	private void Update()
	{
		UpdateTeamRotation();
	}

	# region Bottom Team List Panel
	public void SetSelectedTeam( int teamId )
	{	
		if( Team )
		{
			Team.InitTeam( teamId );
		}

		Show3DTeam( teamId );
	}

	#endregion Bottom Team List Panel

	#region Handle Buttons

	public void OnDragStart()
	{
		IsDragging = true;
	}
	
	public void OnDragEnd()
	{
		IsDragging = false;
	}
	
	public void OnDrag()
	{
		IsDragging = true;

		if( TeamRotationTransform )
		{
			// A horizontal touch delta of 10 turns the team by -7 degrees around Y.
			TeamRotationTransform.Rotate( new Vector3( 0, UICamera.currentTouch.delta.x * RotationConstant, 0 ) );
		}
	}
	
	public void OnButton()
	{
		ActivateButtons( false );
	}

	private void ActivateButtons( bool bActivate )
	{
		CancelSelectButton.SetActive( bActivate );
		ConfirmSelectButton.SetActive( bActivate );
	}
	
	public void SetFrame( bool bBeforeConfirm )
	{
		Frame_BeforeConfirm.SetActive( bBeforeConfirm );
		Frame_AfterConfirm.SetActive( !bBeforeConfirm );
	}
	#endregion Handle Buttons

	#region Show 3D Team

	private void InitTeam3D()
	{
		// Keeps a single 3D instance across repeated enables.
		if( TeamSelect3D != null )
		{
			return;
		}
		
		GameObject prefTeamSelect = ResourceWrapper.Load<GameObject>( Team3DPrefPath );
		if( prefTeamSelect == null )
		{
			return;
		}
		
		TeamSelect3D = GameObject.Instantiate( prefTeamSelect ) as GameObject;

		TeamRotationTransform = TeamSelect3D.transform.FindChild( "Team" );
		TeamRotationTween = TeamRotationTransform == null ? null : TeamRotationTransform.GetComponent<TweenRotation>();
		if( TeamRotationTween )
		{
			// The tween is switched off so that UpdateTeamRotation alone moves the team; only its
			// speed is kept, e.g. from.y 0 to to.y 360 over a duration of 120 gives 3 degrees per
			// second.
			TeamRotationTween.enabled = false;
			RotationAnglePerSec = ( TeamRotationTween.to.y - TeamRotationTween.from.y ) / TeamRotationTween.duration;
		}

		HeroLookatTarget = TeamSelect3D.transform.FindChild( "CameraSet/CharacterCamera" );
	}

	private void Activate3D( bool bActivate )
	{
		if( TeamSelect3D == null )
		{
			return;
		}
		TeamSelect3D.SetActive( bActivate );
	}

	private void Show3DTeam( int teamId )
	{
		IEnumerable<int> keys = A._J_StarterTeamCsvRepositories.instance.Ids;
		// Every starter team id is visited so the previously shown team is hidden in the same pass
		// that shows the new one.
		foreach( int key in keys )
		{
			Show3DTeam( key, key == teamId );
		}
	}

	private void Show3DTeam( int teamId, bool bShow )
	{
		if( TeamSelect3D == null )
		{
			return;
		}
		string teamOdb = string.Format( "Team/Position_{0}", teamId);
		Transform odbTeam = TeamSelect3D.transform.FindChild( teamOdb );
		if( odbTeam )
		{	
			odbTeam.gameObject.SetActive( bShow );
			
			// Lookat 처리를 해줍니다.
			InitCharacterLookat( odbTeam );
		}

	}

	private void InitCharacterLookat( Transform teamTr )
	{
		if( TeamSelect3D == null )
		{
			return;
		}

		if( HeroLookatTarget == null )
		{
			return;
		}

		if( teamTr == null )
		{
			return;
		}

		int childCount = teamTr.childCount;
		
		// 팀에 캐릭터가 있다면 Lookat component를 추가합니다.
		for( int i = 0; i < childCount; ++i )
		{
			Transform children = teamTr.GetChild( i );
			
			AccountCreateHeroLookat lookat = children.GetComponent<AccountCreateHeroLookat>();
			// A component is added only where none exists, so repeated calls for the same team
			// never stack them; existing ones keep the target they were given.
			if( lookat == null )
			{
				lookat = children.gameObject.AddComponent<AccountCreateHeroLookat>();
				lookat.SetTarget( HeroLookatTarget );
			}
			
		}
	}
	#endregion Show 3D Team

	#region Rotate

	private void UpdateTeamRotation()
	{
		// 각도를 시간에 따라 변화시키지 않습니다.
		if( IsDragging == false )
		{
			float deltaTime = Time.time - PrevUpdate;

			float deltaAngle = 0.0f;

			if( IsPressingButton == false )
			{
				deltaAngle = deltaTime * RotationAnglePerSec ;


			}
			else
			{
				float tempDeltaAngle = deltaTime * RotationAnglePerSec;

				// With 3 degrees per second and a 0.02 second frame the automatic step is 0.06
				// degrees; holding left gives 0.18 and holding right -0.18.
				const float ButtonRotationModifier = 3.0f;

				int angleModifier;
				if( IsPressingLeftButton )
				{
					angleModifier = (int)ButtonRotationModifier;
				}
				else
				{
					angleModifier = (int)-ButtonRotationModifier;

				}

				deltaAngle =  tempDeltaAngle * angleModifier;
			}

			TeamRotationTransform.Rotate( new Vector3( 0, deltaAngle, 0 ) );
		}

		// Refreshed every frame, including during drags, so when a drag ends the next deltaTime
		// spans one frame rather than the whole drag.
		PrevUpdate = Time.time;
	}

	public void OnRotatePressLeft()
	{
		// Press and release are ignored during a drag, so the button state cannot change while
		// touch rotation is active.
		if( IsDragging )
		{
			return;
		}

		IsPressingButton = true;
		IsPressingLeftButton = true;
	}

	public void OnRotatePressRight()
	{
		if( IsDragging )
		{
			return;
		}
		
		IsPressingButton = true;
		IsPressingLeftButton = false;
	}
	
	public void OnRotateButtonRelease()
	{
		if( IsDragging )
		{
			return;
		}
		
		IsPressingButton = false;
	}

	
	#endregion Rotate
}
