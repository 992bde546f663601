/*
 * A selectable rune piece entry used for assembling. Init shows only the prefab group whose Grade
 * matches and remembers it, so icon, name and selection marker come from that group. A click marks
 * the entry selected and broadcasts a RunePieceSelectedMessage; every other active entry that
 * receives it clears its own marker, so one entry stays selected among the active ones.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Items;

public class RunePieceForAssemble : MonoBehaviour
{
	[System.Serializable]
	public class RunePieceGradeComponents
	{
		public RuneGrade Grade;
		public GameObject GroupObject;
		public UISprite Icon;
		public UILabel Description;
		public GameObject Selected;
	}

	[SerializeField]
	RunePieceGradeComponents[] RunePieceGrade;

	[SerializeField]
	UILabel RunePieceCount;

	[SerializeField]
	UILabel RunePieceCountNotEnough;

	RuneType runePieceType;
	RuneGrade runePieceGrade;

	RunePieceGradeComponents CurrentGradeComponent;

	void Awake()
	{	
		MessagingSystem.Instance.AttachListener( typeof( RunePieceSelectedMessage ), HandleRunePieceSelectedMessage );
	}

	void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener( typeof( RunePieceSelectedMessage ), HandleRunePieceSelectedMessage );
		}
	}

	private bool HandleRunePieceSelectedMessage( BaseMessage msg )
	{
		// Inactive entries return false and keep their marker state.
		if(this.gameObject.activeInHierarchy)
		{
			RunePieceSelectedMessage message = msg as RunePieceSelectedMessage;
			if( message != null )
			{
                if (message.runePieceObject != this)
                {
                    SetSelected(false);
                }

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// When isEnough is false and the optional RunePieceCountNotEnough label exists, the count
	/// moves into that label and RunePieceCount is emptied, so 12 pieces show as 12 only there;
	/// otherwise that label is cleared. The selection marker is always reset to off.
	/// </summary>
	public void Init( int runeType, int runeGrade, int runeCount, bool isEnough = true )
	{
		runePieceType = (RuneType)runeType;
		runePieceGrade = (RuneGrade)runeGrade;

		UISprite icon = null;
		UILabel description = null;
		GameObject selected = null;

		for( int i = 0; i < RunePieceGrade.Length; i++ )
		{
			RunePieceGrade[i].GroupObject.SetActive( RunePieceGrade[i].Grade == (RuneGrade)runeGrade );

			if( RunePieceGrade[i].Grade == (RuneGrade)runeGrade )
			{
				icon = RunePieceGrade[i].Icon;
				description = RunePieceGrade[i].Description;
				selected = RunePieceGrade[i].Selected;

				CurrentGradeComponent = RunePieceGrade[i];
			}
		}

		var commonObjectCSV = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindRunePiece( runeType, runeGrade );

		NGUIService.SetUISprite( "ItemUI", commonObjectCSV.IconName, icon );

		description.text = commonObjectCSV.Name;

		selected.SetActive( false );

		RunePieceCount.text = runeCount.ToString( "N0" );

		if( RunePieceCountNotEnough != null )
		{
			if( isEnough == false )
			{
				RunePieceCount.text = string.Empty;
				RunePieceCountNotEnough.text = runeCount.ToString ( "N0" );
			}
			else
			{
				RunePieceCountNotEnough.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Hides every grade group and shows a count of 0; CurrentGradeComponent keeps whatever the
	/// last Init set.
	/// </summary>
	public void InitEmpty()
	{
		for (int i = 0; i < RunePieceGrade.Length; i++) 
		{			
			RunePieceGrade [i].GroupObject.SetActive (false);
		}

		RunePieceCount.text = "0";
		if( RunePieceCountNotEnough != null )
		{
			RunePieceCountNotEnough.text = string.Empty;
		}
	}

	public void SetSelected( bool selected )
	{
		if( CurrentGradeComponent != null )
		{
			CurrentGradeComponent.Selected.SetActive( selected );
		}
	}

	/// <summary>
	/// The entry marks itself before broadcasting; the handler skips the sender, so its own marker
	/// stays on.
	/// </summary>
	public void OnClicked()
	{
		SetSelected( true );
		MessagingSystem.Instance.TriggerMessage( new RunePieceSelectedMessage( runePieceType, runePieceGrade, this ) );
	}
}
