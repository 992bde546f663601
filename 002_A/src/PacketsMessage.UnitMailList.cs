/*
 * Shows one mail as a row of the postbox grid. SetMailUnit fills the sender thumbnail, name,
 * title, time left, first attachment icon and buttons, or hides the row when the mail is null or
 * past its delete time. Update re-checks expiry every UpdateInterval seconds; when the mail has
 * expired, the owning ScenePostbox rebuilds its list. TryRemoveMailUnit and PlayTween slide and
 * fade the row out, and the panel hides it a second later.
 */
using UnityEngine;

public class UnitMailList : MonoBehaviour
{
	public Mail Mail { get; set; }
	[SerializeField]
	private ProfileThumb ProfileImg;
	[SerializeField]
	private UILabel SenderName;
	[SerializeField]
	private UILabel Title;
	[SerializeField]
	private UILabel Time;
	[SerializeField]
	private Transform ItemParent;
	[SerializeField]
	private GameObject Button_ReceiveReward;
	[SerializeField]
	private GameObject Button_OpenMail;
	[SerializeField]
	private GameObject Button_OpenAnnouncement;
	[SerializeField]
	private GameObject RootFrame;
	[SerializeField]
	private TweenPosition PositionTweener;
	[SerializeField]
	private TweenAlpha AlphaTweener;
	[SerializeField]
	private string ItemPrefName = string.Empty;

	private float LastUpdate;	//시간 표시를 위해 refresh한 Time.time 기록
	private float UpdateInterval = 60f;	//시간 표시를 괴한 refresh 주기
	private ScenePostbox PostBox;

	/// <summary>
	/// Does nothing when the object is null or has no UnitMailList.
	/// </summary>
	public static void SetMailUnit(GameObject go, Mail mail, ScenePostbox postbox)
	{
		if (go)
		{
			UnitMailList unitMail = go.GetComponent<UnitMailList>();
			if (unitMail)
				unitMail.SetMailUnit(mail, postbox);
		}
	}

	public void SetMailUnit(Mail mail, ScenePostbox postbox)
	{
		this.Mail = mail;
		this.PostBox = postbox;

		if (this.Mail != null && CheckTimeoutAndDeactivateUnit() == false) //mail이 유효하고 타임아웃된게 아니라면
		{
			// Starts the refresh clock that Update compares against.
			LastUpdate = UnityEngine.Time.time;

			SetObjName();
			SetProfileImg();
			SetSenderName();
			SetTitle();
			SetTimeLabel();
			SetFirstReward();
			SetButtons(false);

			// Resets the tweens and then disables them, so a reused row starts unmoved and fully
			// visible.
			NGUIService.ResetTweens(RootFrame);
			EnableTweens(false);
		}
		else	//mail이 비어있거나 타임아웃이라면
		{
			this.gameObject.SetActive(false);
		}
	}

	private void SetObjName()
	{
		// ScenePostbox.GetMailCategoryIdx parses this name back, so its "MailUnit_category_idx"
		// form must stay in step.
		gameObject.name = string.Format("MailUnit_{0}_{1}", this.Mail.Category.ToString(), this.Mail.Idx.ToString());
	}

	private void SetProfileImg()
	{
		if (ProfileImg)
		{
			// A sender with a profile URL gets the URL thumb; without one, the hero thumbnail id
			// is used.
			if (this.Mail.SenderAccountNo > 0) //sender로부터
			{
				if (!string.IsNullOrEmpty(this.Mail.ProfileImageURL))
					ProfileImg.SetUrlThumb(this.Mail.SenderAccountNo, this.Mail.ProfileImageURL);
				else
					ProfileImg.SetHeroThumb(this.Mail.SenderAccountNo, this.Mail.ThumbnailHeroId);
			}
			else //이 Mail이 소속한 파일이 가챠나 에너지 회복 같은 common messages일 경우
			{
				ProfileImg.SetNPCThumb(1);
			}
		}
	}

	private void SetSenderName()
	{
		if(SenderName != null && Mail != null)
			SenderName.text = this.Mail.GetSenderNickname();
	}

	private void SetTitle()
	{
		if (Title != null && Mail != null)
			Title.text = this.Mail.GetTitleText();
	}

	private void SetFirstReward()
	{
		//첨부된 재화(EventItem)이 하나라도 있다면
		if (ItemParent != null)
		{
			// Old icons are destroyed first, so a reused row never stacks icons. Only the first
			// attachment is shown. If the prefab fails to load, ItemParent keeps its earlier
			// active state.
			NGUIService.DestroyAllChildUI(ItemParent);
			if (this.Mail != null && this.Mail.Attachment != null && this.Mail.Attachment.Count > 0)
			{
				GameObject prefab = ResourceWrapper.Load<GameObject>(ItemPrefName);
				if (prefab != null)
				{
					ItemParent.gameObject.SetActive(true);
					GameObject icon = NGUITools.AddChild(ItemParent.gameObject, prefab);
					NGUIService.SetCommonIcon(icon.transform, this.Mail.Attachment[0]);
					ItemIconUI iconUI = icon.GetComponent<ItemIconUI>();
					if (iconUI)
						iconUI.AddTooltipHandler(this.Mail.Attachment[0]);
				}
			}
			else //이 Mail이 첨부된 재화(상자)가 없다면
			{
				ItemParent.gameObject.SetActive(false);
			}
		}
	}

	private void SetTimeLabel()
	{
		if (Time)
		{
			Time.text = this.Mail.GetLeftTimeString();
		}
	}

	private void SetButtons(bool bForceHide)
	{
		if (Button_ReceiveReward)
		{
			// Receive shows on non-Present categories while the mail has no delete time or has not
			// passed it. On Present, a non-null attachment shows Open and a null one shows
			// Announcement. bForceHide turns all three off.
			Button_ReceiveReward.SetActive(!bForceHide && this.Mail.Category != (int)ScenePostbox.PostboxTab.Tab_Present && 
				(this.Mail.DeleteTime == 0 || this.Mail.DeleteServerDateTime > GamePlayer.Instance.serverTime)); 
		}

		if (Button_OpenMail)
		{
			Button_OpenMail.SetActive(!bForceHide && this.Mail.Category == (int)ScenePostbox.PostboxTab.Tab_Present && this.Mail.Attachment != null);
		}

		if (Button_OpenAnnouncement)
		{
			Button_OpenAnnouncement.SetActive(!bForceHide && this.Mail.Category == (int)ScenePostbox.PostboxTab.Tab_Present && this.Mail.Attachment == null);
		}
	}

	void Start()
	{

	}

	void Update()
	{
		// Runs once the interval has passed: with LastUpdate 100 and interval 60, the first
		// refresh comes after time 160.
		if (LastUpdate + UpdateInterval < UnityEngine.Time.time)
		{
			if (CheckTimeoutAndDeactivateUnit())
			{
				// Rebuilds the whole tab, which destroys this row along with the others.
				PostBox.RefreshTab();
			}
			else
			{
				LastUpdate = UnityEngine.Time.time;

				SetTimeLabel();
				SetButtons(false);
			}
		}
	}

	public void OnButtonReceive()
	{
		// Both buttons re-check expiry first. An expired mail shows confirm popup 13003 and
		// rebuilds the list instead.
		if (CheckTimeoutAndDeactivateUnit())
		{
			SceneManager.Instance.ShowConfirmPopup(13003);
			PostBox.RefreshTab();
			return;
		}

		if (Mail.TryReceive())
		{
			int kind = 0;
			int objectId = 0;

			// A mail with a select ticket opens the chooser popup with the mail Idx and the
			// ticket's kind and object id. Any other mail is received directly with the three
			// extra values at 0.
			if (Mail.IsSelectTicketIncluded(out kind, out objectId))
			{
				SceneManager.Instance.ShowPopup<ItemSelectTicketPopup>(PopupType.SelectTicket, popup =>
					{
						popup.Init(Mail.Idx, kind, objectId);
					}, false);
			}
			else
			{
				SceneManager.Instance.ShowNetLoading();
				SendManager.SendPostboxReceive(Mail.Idx, 0, 0, 0);
			}
		}
	}

	public void OnButtonOpenMail()
	{
		if (CheckTimeoutAndDeactivateUnit())
		{
			SceneManager.Instance.ShowConfirmPopup(13003);
			PostBox.RefreshTab();
			return;
		}

		SceneManager.Instance.ShowPopup<SceneMailContent>(PopupType.Mail, popup =>
			{
				if (popup != null)
				{
					popup.ShowMailContents(true, Mail);
				}
			}, false);
	}

	private bool CheckTimeoutAndDeactivateUnit()
	{
		// The row is active when the mail is non-null with DeleteTime 0, or when
		// DeleteServerDateTime is later than the server time. The result is negated, so true means
		// the row was hidden, and a hidden row no longer runs Update.
		bool bActive = this.Mail != null &&this.Mail.DeleteTime == 0 || this.Mail.DeleteServerDateTime > GamePlayer.Instance.serverTime;
		this.gameObject.SetActive(bActive);
		return !bActive;
	}

	private void EnableTweens(bool bEnable)
	{
		if(PositionTweener)
			PositionTweener.enabled = bEnable;
		if(AlphaTweener)
			AlphaTweener.enabled = bEnable;
	}

	/// <summary>
	/// Returns false for a null mail or another Idx. On a match it hides the buttons so the mail
	/// can't be pressed again, then slides the row out.
	/// </summary>
	public bool TryRemoveMailUnit(int idx)
	{
		if (this.Mail == null)
			return false;

		if (this.Mail.Idx != idx)
			return false;

		//일단 Button을 Hide한다.
		SetButtons(true);

		//왼쪽/오른쪽 Tween을 한다.
		PlayTween(false);
		return true;
	}

	public void PlayTween(bool toLeft)
	{
		if(PositionTweener)
		{
			PositionTweener.from = Vector3.zero;
			// The slide goes 1200 units left or right from the row's origin while alpha fades from
			// 1 to 0. TryRemoveMailUnit passes false, so rows leave to the right.
			PositionTweener.to = new Vector3(toLeft ? -1200 : 1200, 0, 0);
		}

		if(AlphaTweener)
		{
			AlphaTweener.from = 1f;
			AlphaTweener.to = 0f;
		}

		EnableTweens(true);
	}
}
