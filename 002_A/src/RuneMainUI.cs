/*
 * Drives the rune page for one hero. Init records the hero index, asks the piece counter to fetch
 * counts, builds the nine slot views and fills the per-type effect labels. Slot clicks and popup
 * messages lead to the assemble, release, change and result popups, and a refresh message rebuilds
 * the slots and labels. Every popup opened here receives currentHeroIndex, so Init must run before
 * any click or message is handled. Listeners are attached in Awake and detached in OnDestroy, the
 * latter only while the messaging singleton is still alive.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System.Collections.Generic;

public partial class RuneMainUI : MonoBehaviour
{
	[SerializeField]
	UITexture Background;

	[SerializeField]
	RunePieceCounts RunePieceCount;

	[SerializeField]
	GameObject[] RuneSlotPositions;
	/// <summary>
	/// Filled by InitRuneSlots with one RuneSlot per entry of RuneSlotPositions; position i holds
	/// slot number i + 1.
	/// </summary>
	List<RuneSlot> RuneSlotList = new List<RuneSlot>();

	[SerializeField]
	TextWithIconAligned RuneSlotInfo;

	[SerializeField]
	UILabel AttackTypeInfo;
	[SerializeField]
	UILabel DefenceTypeInfo;
	[SerializeField]
	UILabel UtilityTypeInfo;

	[SerializeField]
	GameObject RuneSlotPrefab;

	int currentHeroIndex = 0;

	void Awake()
	{
		Background.mainTexture = ResourceWrapper.Load<Texture>( "Textures/Background/RunePageBG" );
		MessagingSystem.Instance.AttachListener( typeof(RuneSlotsRefreshMessage), HandleRuneSlotsRefreshMessage );
		MessagingSystem.Instance.AttachListener( typeof(RuneAssembleCompleteMessage), HandleRuneAssembleCompleteMessage );
		MessagingSystem.Instance.AttachListener( typeof(RuneReassembleMessage), HandleRuneReassembleMessageMessage );
		MessagingSystem.Instance.AttachListener( typeof(ShowRuneReleasePopupMessage), HandleShowRuneChangePopupMessage );
		MessagingSystem.Instance.AttachListener( typeof(RuneChangeMessage), HandleRuneChangeMessage );
		MessagingSystem.Instance.AttachListener( typeof(RuneChangeCompleteMessage), HandleRuneChangeCompleteMessage );
	}

	void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener( typeof(RuneSlotsRefreshMessage), HandleRuneSlotsRefreshMessage );
			MessagingSystem.Instance.DetachListener( typeof(RuneAssembleCompleteMessage), HandleRuneAssembleCompleteMessage );
			MessagingSystem.Instance.DetachListener( typeof(RuneReassembleMessage), HandleRuneReassembleMessageMessage );
			MessagingSystem.Instance.DetachListener( typeof(ShowRuneReleasePopupMessage), HandleShowRuneChangePopupMessage );
			MessagingSystem.Instance.DetachListener( typeof(RuneChangeMessage), HandleRuneChangeMessage );
			MessagingSystem.Instance.DetachListener( typeof(RuneChangeCompleteMessage), HandleRuneChangeCompleteMessage );
		}
	}

	public void Init( PlayerHero playerHero ) 
	{
		currentHeroIndex = playerHero.HeroIndex;

		// Activating the counter first lets its Awake attach its listeners and build its units, if
		// that has not run yet, before SetHeroIndex sends the request whose reply those listeners
		// handle.
		RunePieceCount.gameObject.SetActive( true );
		RunePieceCount.SetHeroIndex( currentHeroIndex );

		InitRuneSlots();
		InitRuneEffectText();

		RuneSlotInfo.Init( 0f, 5f, GameData.UITextRepository.Instance.GetText((int)TextKey.Tip_Runes_CanOnlyEquipOnePerType ));
	}

	/// <summary>
	/// Each type's label lists the stats of the runes of that type equipped in the hero's nine
	/// slots, one a line.
	/// </summary>
	void InitRuneEffectText()
	{
		PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero( currentHeroIndex );
		AttackTypeInfo.text = GetRuneEffectText( playerHero, RuneType.Attack );
		DefenceTypeInfo.text = GetRuneEffectText( playerHero, RuneType.Defense );
		UtilityTypeInfo.text = GetRuneEffectText( playerHero, RuneType.Utility );
	}

	/// <summary>
	/// Walks slots 1 to 9 and keeps only runes whose RuneType equals the requested type and that
	/// RuneRepository finds; a null hero ends the loop at once and yields an empty string. Attack
	/// runes in slots 2 and 7, for example, give two stat lines joined by a newline, in slot order.
	/// </summary>
	string GetRuneEffectText( PlayerHero playerHero, RuneType type )
	{
		List<string> lines = new List<string>();
		for( int slot = 1; playerHero != null && slot <= 9; slot++ )
		{
			A.RuneSlotInfo runeInfo = playerHero.GetEquippedRuneInfo( slot );
			RuneCsv runeCsv = (runeInfo != null && runeInfo.RuneType == (int)type) ? RuneRepository.Instance.Find( runeInfo.RuneId ) : null;
			if( runeCsv != null )
			{
				// The last argument is true when the rune's StatStepUnit is at least 0.01, so 0.5
				// gives true and 0.005 gives false.
				lines.Add( GameDataUtility.GetItemStatString( (ItemStatType)runeCsv.Stat, runeInfo.RuneStatValue, false, false, (runeCsv.StatStepUnit >= 0.01) ) );
			}
		}
		return string.Join( "\n", lines.ToArray() );
	}

	private bool HandleRuneSlotsRefreshMessage( BaseMessage msg )
	{
		InitRuneSlots();
		InitRuneEffectText();

		return true;
	}

	/// <summary>
	/// These handlers return false when the message is not of the type they were registered for,
	/// and true once they have acted on it.
	/// </summary>
	private bool HandleRuneAssembleCompleteMessage( BaseMessage msg )
	{
		RuneAssembleCompleteMessage message = msg as RuneAssembleCompleteMessage;
		if (message != null) {
			OnAssembleComplete (message.heroIndex, message.runeSlot);
			return true;
		}
		return false;
	}

	private bool HandleRuneReassembleMessageMessage( BaseMessage msg )
	{
		RuneReassembleMessage message = msg as RuneReassembleMessage;
		if (message != null) {
			ShowRuneAssemblePopup( message.runeSlotIndex );
			return true;
		}

		return false;
	}

	private bool HandleShowRuneChangePopupMessage( BaseMessage msg )
	{
		ShowRuneReleasePopupMessage message = msg as ShowRuneReleasePopupMessage;
		if (message != null) {
			
			// Opens the release popup for the slot named in the message, the same popup
			// OnClickEquippedRuneSlot opens.
			SceneManager.Instance.ShowPopup<RuneReleasePopup>(PopupType.RuneRelease, (popup) => 
				{
					popup.Init(currentHeroIndex, message.runeSlotIndex);
				}, false);

			return true;
		}

		return false;
	}

	private bool HandleRuneChangeMessage( BaseMessage msg )
	{
		RuneChangeMessage message = msg as RuneChangeMessage;
		if (message != null) 
		{
			ChangeRuneInSlot( message.runeSlotIndex );
			return true;
		}

		return false;
	}

	private bool HandleRuneChangeCompleteMessage( BaseMessage msg )
	{
		RuneChangeCompleteMessage message = msg as RuneChangeCompleteMessage;
		if (message != null) 
		{
			OnChangeComplete( message.RuneChangeData );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Slot views are created only when the hero is found and the list does not yet hold nine
	/// entries; each position is cleared of children and given a new prefab instance. Afterwards
	/// all nine are refilled through InitOwned with 1-based slot numbers, so position 0 shows slot
	/// 1.
	/// </summary>
	void InitRuneSlots()
	{
		PlayerHero playerHero = null;
		if( GamePlayer.Instance.HeroesComponent.TryGetPlayerHero( currentHeroIndex, out playerHero ) )
		{
			if( RuneSlotList.Count != 9)
			{
				for( int i = 0; i < 9; i++ )
				{
					NGUIService.DestroyAllChildUI( RuneSlotPositions[i].transform );
					GameObject NewRuneSlot = NGUITools.AddChild( RuneSlotPositions[i], RuneSlotPrefab );
					if( NewRuneSlot != null )
					{
						RuneSlot runeSlot = NewRuneSlot.GetComponent<RuneSlot>();
						if( runeSlot != null )
						{
							RuneSlotList.Add( runeSlot );
						}
					}
				}
			}
		}

		for( int i = 0; i < 9; i++ )
		{
			RuneSlotList[i].InitOwned( playerHero, i + 1);
		}
	}

	public void OnClickEmptyRuneSlot(int selectedSlot)
	{
		ShowRuneAssemblePopup( selectedSlot );
	}

	public void OnClickEquippedRuneSlot( int selectedSlot )
	{
		SceneManager.Instance.ShowPopup<RuneReleasePopup>(PopupType.RuneRelease, (popup) => 
			{
				popup.Init(currentHeroIndex, selectedSlot);
			}, false);
	}
	
	void ShowRuneAssemblePopup( int slotIndex )
	{
		SceneManager.Instance.ShowPopup<RuneAssemblePopup>(PopupType.RuneAssemble, (popup) => 
			{
				popup.Init(currentHeroIndex, slotIndex);
			}, false);
	}

	/// <summary>
	/// Opens the change popup only when TryGetRuneIndex finds a rune in the slot; an empty slot
	/// does nothing. Any exception on the way, for example when FindPlayerHero returns null, is
	/// caught and shown as a confirm popup.
	/// </summary>
	public void ChangeRuneInSlot( int slotIndex )
	{
		try 
		{
			PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero( currentHeroIndex );

			int runeIndex = 0;
			if( playerHero.TryGetRuneIndex( slotIndex, out runeIndex) )
			{
				SceneManager.Instance.ShowPopup<RuneChangePopup>(PopupType.RuneChange, (popup) => 
					{
						popup.Init(currentHeroIndex, slotIndex);
					}, false);

			}
		}
		catch(System.Exception)
		{
			SceneManager.Instance.ShowConfirmPopup( 10004);
		}
	}

	void OnAssembleComplete(int heroIndex, int slot)
	{
		SceneManager.Instance.ShowPopup<RuneAssembleResultPopup>(PopupType.RuneAssembleResult, (popup) => 
			{
				popup.Init(currentHeroIndex, slot);
			}, false);
	}

	void OnChangeComplete( NetworkHandlerRuneChange.Data data )
	{
		SceneManager.Instance.ShowPopup<RuneChangeResultPopup>(PopupType.RuneChangeResult, (popup) => 
			{
				popup.Init( data );
			}, false);
	}

	/// <summary>
	/// Gated twice: the player's rank must reach the value stored under Main_Research_Button, and
	/// rune research must be above level 0. With an unlock rank of 10 and player rank 8, the
	/// confirm popup shows 10 and stops; rank 10 with research level 0 offers a move to the
	/// research lab; only past both checks is the conversion panel initialised and shown.
	/// </summary>
	public void OnClickRunePieceChange()
	{
		int unlock_rank = GameConstantSQLiteRepository.Instance.GetInt( "Main_Research_Button" );
		if( GamePlayer.Instance.PlayerRank < unlock_rank )
		{
			SceneManager.Instance.ShowConfirmPopup( 10602, unlock_rank.ToString(), string.Empty );
			return;
		}

		if( GamePlayer.Instance.ResearchLabComponent.RuneResearchLevel <= 0 )
		{
			SceneManager.Instance.ShowOkCancelPopup( 10326, new EventDelegate( ConfirmMoveResearchScene ) );
		}
		else
		{
			SceneManager.Instance.ShowPopup<RunePieceConversionPanel>(PopupType.RunePieceConversion, (RunePieceConversionPanel popup) =>
				{
					if( popup != null )
					{
						popup.Init( currentHeroIndex );
						popup.Show();
					}
				}, false);
		}
	}

	void ConfirmMoveResearchScene()
	{
		SceneManager.Instance.ChangeScene( "SceneResearchLab", false );
	}
}
