/*
 * A general message popup. A caller fills the public fields (title, message, error code, box type,
 * button texts and delegates, item list, currency) and then calls SetupUI. SetupUI finds one
 * configured button per type, shows only the buttons that match boxType, and wires their clicks.
 * It also fills the labels, rebuilds item icons and the currency grid, and stacks these widgets
 * vertically. Any exception during setup is replaced by a system error confirm popup. The Android
 * back key follows the same delegate choices through OnBackButtonPressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

public class SceneCommonMsgPopup : PanelBase
{
	public enum MessageBoxButtonType{ Button_Ok, Button_Cancel, Button_Confirm };

	[Serializable]
	public class ButtonType
	{
		public MessageBoxButtonType type;
		public UIButton ButtonObject;
		public UILabel ButtonLabel;
	}

	//EVENT이벤트
	[HideInInspector] public EventDelegate confirmBtnFunction;
	/// <summary>
	/// Run after the popup closes on click, and marked oneShot there so it fires at most once.
	/// </summary>
	[HideInInspector] public EventDelegate okBtnFunction;        // 어떠한 작업(Ok)을 위한 함수포인터
	[HideInInspector] public EventDelegate cancelBtnFunction;    // 어떠한 작업(Cancel)을 위한 함수포인터

	//ANDROID BACK HARDKEY안드로이드하드키 : 뒤로가기 버튼 작동여부
	[HideInInspector]
	public bool bDefaultIsOkButton = false;        // 백버튼이 기본OK버튼으로 작동하는지의 여부
	[HideInInspector]
	public bool bShowCloseButton = false;

	[HideInInspector]
	public CurrencyType currencyType;
	[HideInInspector]
	public int currencyAmount;
	[HideInInspector]
	public Dictionary<CurrencyType, int> CurrencyDict;

   [SerializeField] private UnityEngine.GameObject  closeButton;
   [SerializeField] private UILabel PopupTitle = null;
	[SerializeField] private UILabel PopupMessage = null;
	[SerializeField] private UILabel ErrorLabel = null;//에러코드 라벨
	[SerializeField] private UIScrollView ObjectsScrollView = null;
	[SerializeField] private UIGrid ObjectsGrid = null;
	[SerializeField] private UIWidget CurrencyGridWidget = null;
	[SerializeField] private CurrencyGrid CurrencyGrid = null;
	[SerializeField] private List<ButtonType> Buttons;
	[SerializeField] private GameObject ItemIconPrefab = null;

	[HideInInspector]
	public string title = string.Empty;//제목
	[HideInInspector]
	public string message = string.Empty;//메시지
	[HideInInspector]
	public string errorCode = string.Empty;//에러코드
	[HideInInspector]
	public MessageBoxType boxType = MessageBoxType.eType_OkCancel;//타입
	[HideInInspector]
	public string confirmText = string.Empty;
	[HideInInspector]
	public string okText = string.Empty;//OK버튼 텍스트
	[HideInInspector]
	public string cancelText = string.Empty;//Cancel버튼 테스트

	/// <summary>
	/// Backing list of ItemList, holding items merged by kind and object id.
	/// </summary>
	List<CommonItemObject> distinctItemList = new List<CommonItemObject>( );

	void Awake( )
	{
		this.panelType = PanelType.Popup;
	}

	[HideInInspector]
	public List<CommonItemObject> ItemList
	{
		get
		{
			return distinctItemList;
		}
		// Chat-kind items are always kept as separate entries. Any other item whose Kind and
		// ObjectId match an earlier entry adds its Amount to that entry, which changes the kept
		// object itself. Example: (kind 1, id 5, 2) and (1, 5, 3) become one entry with amount 5.
		// A null value leaves the list empty.
		set
		{
			distinctItemList.Clear( );
			if ( value != null )
			{
				for ( int i = 0; i < value.Count; ++i )
				{
					if ( value[i].Kind == (int)Assets.GameClient.Script.Base.ObjectKind.KIND_CHAT )
					{
						distinctItemList.Add( value[i] );
					}
					else
					{
						bool isSameItemExist = false;
						for ( int j = 0; j < distinctItemList.Count; ++j )
						{
							if ( distinctItemList[j].Kind == value[i].Kind && distinctItemList[j].ObjectId == value[i].ObjectId )
							{
								distinctItemList[j].Amount += value[i].Amount;
								isSameItemExist = true;
								break;
							}
						}

						if ( isSameItemExist == false )
						{
							distinctItemList.Add( value[i] );
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// UI표시
	/// </summary>
	public void SetupUI( )
	{
		try
		{
			// Any earlier true value is cleared here, so the back key uses the cancel path unless
			// the caller sets it again afterwards.
			this.bDefaultIsOkButton = false;

			ButtonType confirmButton = Buttons.Find( (button) => button.type == MessageBoxButtonType.Button_Confirm );
			ButtonType okButton = Buttons.Find( (button) => button.type == MessageBoxButtonType.Button_Ok );
			ButtonType cancelButton = Buttons.Find( (button) => button.type == MessageBoxButtonType.Button_Cancel );
			// A missing button type throws, so control falls to the catch block and the system
			// error popup is shown.
			if ( confirmButton == null || okButton == null || cancelButton == null )
				throw new NullReferenceException( );

			MessageBoxCSV messageBoxCSV = GameData.MessageBoxRepository.Instance.Find( (int)TextKey.Pop_Message_Ok );

         // Only the assigned close button is toggled. With bShowCloseButton set, a ClosePopup
         // handler is added on each SetupUI call.
         if ( this.closeButton )
         {
            this.closeButton.SetActive( this.bShowCloseButton );
            if ( this.bShowCloseButton == true )
               this.closeButton.GetComponent<UIEventTrigger>( ).onClick.Add( new EventDelegate( this.ClosePopup ) );
         }
			//confirm
			if ( this.boxType == MessageBoxType.eType_ConfirmOnly )
			{
				// The caller's text wins. Otherwise the OK text from the message box table is
				// used, or the UI text Common_OK when that row is missing.
				confirmButton.ButtonLabel.text = String.IsNullOrEmpty( confirmText ) ? ( messageBoxCSV == null ? GameData.UITextRepository.Instance.GetText( (int)TextKey.Common_OK ) : messageBoxCSV.Ok ) : confirmText;

				// 									clear.
				confirmButton.ButtonObject.onClick.Clear( );
				if ( this.confirmBtnFunction != null )
				{
					// With a delegate, the popup is hidden first and no sound is played. Without
					// one, the popup closes with a sound.
					confirmButton.ButtonObject.onClick.Add( new EventDelegate( this.ClosePopup ) );
					this.confirmBtnFunction.oneShot = true;
					confirmButton.ButtonObject.onClick.Add( this.confirmBtnFunction );
				}
				else
				{
					confirmButton.ButtonObject.onClick.Add( new EventDelegate( this.ClosePopupWithCancelSound ) );
				}
			}
			//MessageBoxType.eType_ConfirmOnly
			confirmButton.ButtonObject.gameObject.SetActive( this.boxType == MessageBoxType.eType_ConfirmOnly );

			//Ok
			if ( this.boxType == MessageBoxType.eType_OkCancel )
			{
				// 									문자열이 없으면 messageBoxTable의 스트링을 사용하고, 있다면 현재 문자열을 사용.
				okButton.ButtonLabel.text = String.IsNullOrEmpty( this.okText ) ? ( messageBoxCSV == null ? "OK" : messageBoxCSV.Ok ) : this.okText;

				// 									clear.
				okButton.ButtonObject.onClick.Clear( );
				if ( this.okBtnFunction != null )
				{
					okButton.ButtonObject.onClick.Add( new EventDelegate( this.ClosePopup ) );
					this.okBtnFunction.oneShot = true;
					okButton.ButtonObject.onClick.Add( this.okBtnFunction );
				}
				else
				{
					okButton.ButtonObject.onClick.Add( new EventDelegate( this.ClosePopupWithOKSound ) );
				}
			}
			//MessageBoxType.eType_OkCancel
			okButton.ButtonObject.gameObject.SetActive( this.boxType == MessageBoxType.eType_OkCancel );


			//Cancel
			if ( this.boxType == MessageBoxType.eType_OkCancel )
			{
				cancelButton.ButtonLabel.text = String.IsNullOrEmpty( this.cancelText ) ? ( messageBoxCSV == null ? "Cancel" : messageBoxCSV.Cancel ) : this.cancelText;

				// 									clear.
				cancelButton.ButtonObject.onClick.Clear( );
				if ( this.cancelBtnFunction != null )
				{
					cancelButton.ButtonObject.onClick.Add( new EventDelegate( this.ClosePopup ) );
					this.cancelBtnFunction.oneShot = true;
					cancelButton.ButtonObject.onClick.Add( this.cancelBtnFunction );
				}
				else
				{
					cancelButton.ButtonObject.onClick.Add( new EventDelegate( this.ClosePopupWithCancelSound ) );
				}
			}
			//MessageBoxType.eType_OkCancel
			cancelButton.ButtonObject.gameObject.SetActive( this.boxType == MessageBoxType.eType_OkCancel );

			PopupTitle.text = title;
			PopupMessage.text = message;
			ErrorLabel.text = errorCode;

			//items

			NGUIService.DestroyAllChildUI( ObjectsGrid.transform );

			if ( ItemList != null )
			{
				for ( int i = 0; i < ItemList.Count; i++ )
				{
					UnityEngine.GameObject itemGO = NGUITools.AddChild( ObjectsGrid.gameObject, ItemIconPrefab );
					itemGO.name = "ItemList_" + i.ToString();
					// Lets drags on each icon scroll the enclosing scroll view.
					itemGO.AddComponent<UIDragScrollView>();
					NGUIService.SetCommonIcon( itemGO.transform, ItemList[i] );
				}

				ObjectsGrid.Reposition();
				ObjectsScrollView.ResetPosition();
			}

			//currencies

			this.SetupCurrency( );

			//alignment

			UIWidget objectGridWidget = ObjectsGrid.GetComponent<UIWidget>();
			float height = 55;
			float padding = 5;
			// Null entries leave out an empty item grid or a hidden currency grid, so only visible
			// widgets are stacked, using a height of 55 and a padding of 5.
			NGUIService.AlignObjectsPositionHeight(height, padding, new UIWidget[] { ObjectsGrid.transform.childCount > 0 ? objectGridWidget : null, PopupMessage, this.CurrencyGridWidget.gameObject.activeSelf ? CurrencyGridWidget : null });

			// Moves the scroll view to where the grid was aligned, then puts the grid at the
			// scroll view's origin.
			ObjectsScrollView.transform.localPosition = ObjectsGrid.transform.localPosition;
			ObjectsGrid.transform.localPosition = Vector3.zero;

		}
		catch
		{
			// Replaces the failed popup with a system error confirm popup that has no delegates
			// and no currency.
			SceneManager.Instance.ShowConfirmPopup(
				(int)TextKey.Pop_Title_SystemError,
				string.Empty,
				string.Empty,
				null, null,
				CurrencyType.CURRENCY_NONE, 0, null
			);
		}
	}

	private void SetupCurrency( )
	{
		// Visible when either the single currency or the dictionary is given.
		this.CurrencyGridWidget.gameObject.SetActive( currencyType != CurrencyType.CURRENCY_NONE || CurrencyDict != null );

		if ( currencyType != CurrencyType.CURRENCY_NONE )
		{
			// Converting the single currency replaces any CurrencyDict the caller set. Clearing
			// the single fields afterwards lets later calls reuse the dictionary alone.
			this.CurrencyDict = new Dictionary<CurrencyType, int>();
			this.CurrencyDict.Add(currencyType, currencyAmount);

			this.currencyType = CurrencyType.CURRENCY_NONE;
			this.currencyAmount = 0;
		}

		if ( CurrencyDict != null )
		{
			this.CurrencyGrid.Init(this.CurrencyDict);
		}

	}

	// PanelBase 함수 재정의
	protected override void OnBackButtonPressed( )
	{
		// default가 YES버튼일 경우
		if ( this.boxType == MessageBoxType.eType_ConfirmOnly )
		{
			// The delegate runs before the popup hides, which is the reverse of the click order.
			if ( confirmBtnFunction != null )
			{
				this.confirmBtnFunction.Execute( );
				this.ClosePopup( );
			}
			else
			{
				this.ClosePopupWithCancelSound( );
			}
		}
		// default가 NO버튼일 경우
		else if ( this.boxType == MessageBoxType.eType_OkCancel )
		{
			// default가 OK버튼 OR NO버튼이 없을 경우
			if ( this.bDefaultIsOkButton == true )
			{
				if ( okBtnFunction != null )
				{
					this.okBtnFunction.Execute( );
					this.ClosePopup( );
				}
				else
				{
					// With no OK delegate, the back key still closes the popup with the cancel
					// sound.
					this.ClosePopupWithCancelSound( );
				}
			}
			// default가 CANCEL버튼
			else
			{
				if ( cancelBtnFunction != null )
				{
					this.cancelBtnFunction.Execute( );
					this.ClosePopup( );
				}
				else
				{
					this.ClosePopupWithCancelSound( );
				}
			}
		}
	}

	// 메시지 박스 닫기
	public void ClosePopup( )
	{
	   // Hides through PanelBase, unlike the sound variants, which deactivate the object and
	   // unregister it from SceneManager directly.
	   this.Hide( );
	}

	public void ClosePopupWithOKSound( )
	{
		SoundEffectManager.Instance.PlayClip("sfx_ui_button_ok", true);

		// Deactivates only while active and enabled. Unregistering follows in every case.
		if ( this.isActiveAndEnabled == true )
			this.gameObject.SetActive( false );

		SceneManager.Instance.UnregisterPanel( this );
	}

	public void ClosePopupWithCancelSound()
	{
		SoundEffectManager.Instance.PlayClip( "sfx_ui_button_cancel", true );
		if ( this.isActiveAndEnabled == true )
			this.gameObject.SetActive( false );
		
		SceneManager.Instance.UnregisterPanel( this );
	}
}
