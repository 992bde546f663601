/*
 * A round hero icon with a portrait, a frame, an optional class icon and a blind cover. Init
 * caches the last hero, skin, frame and class flag, and reloads only the sprites or textures whose
 * inputs changed. InitEmpty resets that cache to an empty state with the cover on. Any exception
 * in either method is caught and reported with a confirm popup. Clicks open the hero info popup
 * unless another delegate is given, and EnableDragDrop attaches a press-and-hold drag item.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class HeroThumbRound : MonoBehaviour
{
	[SerializeField]
	protected UITexture Portrait;

	[SerializeField]
	protected UISprite Frame;

	[SerializeField]
	private UISprite ClassIcon;

	[SerializeField]
	private GameObject Blind;

	private int mHeroId;
	/// <summary>
	/// -1 marks no portrait loaded. mFrameId starts at 0, so a first Init with frame 0 does not set
	/// the frame sprite.
	/// </summary>
	private int mSkinId = -1;
	private int mFrameId;
	private bool mShowClass;
	private MatchTypes mMatchType;

	public int HeroId
	{
		get {return mHeroId;}
	}

	public MatchTypes MatchType
	{
		get {return mMatchType;}
		set {mMatchType = value;}
	}

	public void InitEmpty(int frameId)
	{
		try
		{
			BoxCollider collider = this.GetComponent<BoxCollider>();
			if (collider != null)
				collider.enabled = false;


			if(mFrameId != frameId)
			{
				string FrameName = "CBT_Base/HeroRoundFrame_0" + frameId.ToString ();
				NGUIService.SetUISprite ("NewGameUI", FrameName, Frame);
			}

			if (ClassIcon != null)
				ClassIcon.gameObject.SetActive(false);

			// Hero 0 and skin -1 make the next Init with any skin of 0 or more reload the
			// portrait.
			mHeroId = 0;
			mSkinId = -1;
			mFrameId = frameId;
			mShowClass = false;
			mMatchType = MatchTypes.None;

			Portrait.gameObject.SetActive(false);

			SetBlind(true);
		}
		catch
		{
			SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE);
		}
	}

	public void Init(int heroId, int skinId, int frameId, bool showClass, [Optional][DefaultParameterValue(MatchTypes.None)] MatchTypes matchType, bool enableInteraction = false)
	{
		try
		{
			//최적화 포인트
			if(mSkinId != skinId || (skinId == 0 && mHeroId != heroId))
			{
				Portrait.gameObject.SetActive(skinId >= 0);
				if(skinId != 0)
				{
					NGUIService.SetHeroPortrait(Portrait, skinId);
				}
				else
				{
					NGUIService.SetHeroPortraitByHeroId(Portrait, heroId);
				}
			}
			if(mFrameId != frameId)
			{
				string FrameName = "CBT_Base/HeroRoundFrame_0" + frameId.ToString ();
				NGUIService.SetUISprite ("NewGameUI", FrameName, Frame);
			}
			if (ClassIcon != null)
			{
				// The class icon is refreshed only when the hero or the show flag changes.
				if(mHeroId != heroId || mShowClass != showClass)
				{
					ClassIcon.gameObject.SetActive(showClass);
					if(showClass == true)
					{
						HeroData data = HeroDataRepository.Instance.Find(heroId);
						NGUIService.SetHeroClassUISprite(ClassIcon, data.HeroType, false);
					}
				}
			}

			mHeroId = heroId;
			mSkinId = skinId;
			mFrameId = frameId;
			mShowClass = showClass;
			mMatchType = matchType;

			// The collider is enabled only when interaction is requested, which turns click and
			// drag input on or off.
			BoxCollider collider = this.GetComponent<BoxCollider>();
			if (collider != null)
				collider.enabled = enableInteraction;

			SetBlind(false);
		}
		catch {
			SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE);
		}
	}

	public void SetGauge(float amount)
	{
		// The frame sprite's fill ratio is used as the gauge.
		this.Frame.fillAmount = amount;
	}

	public void OnClickSelf()
	{
		CommonUIManager.Instance.ShowHeroInfoPopup(mHeroId, mMatchType);
	}

	public void SetBlind(bool bBlind)
	{
		if (this.Blind)
		{	
			this.Blind.SetActive(bBlind);	
		}
	}

	UIEventTrigger EventHandler;

	public void SetEventHandler(EventDelegate eventDelegate = null)
	{
		EventHandler = this.gameObject.GetComponent<UIEventTrigger>();
		if(EventHandler != null)
		{
			// The click list is cleared first, so exactly one handler remains: the given delegate,
			// or OnClickSelf.
			EventHandler.onClick.Clear();
			if(eventDelegate == null)
			{
				EventHandler.onClick.Add(new EventDelegate(this, "OnClickSelf"));
			}
			else
			{
				EventHandler.onClick.Add(eventDelegate);
			}
		}
	}

	private HeroThumbDragDropItem dragdropItem;
	
	public void EnableDragDrop(HeroThumbDragDropHandler mainHandler, GameObject dragPanel, MatchTypes _matchType)
	{
		// Adds a new component on every call; AddHeroDragDropItemComponent checks for an existing
		// one before calling this.
		dragdropItem = this.gameObject.AddComponent<HeroThumbDragDropItem>();
		if(dragdropItem != null)
		{
			dragdropItem.matchType = _matchType;
			dragdropItem.mainHandler = mainHandler;
			dragdropItem.DragPanel = dragPanel;
			// NGUI drags a clone while the original stays in the list, and the drag starts only
			// after a 0.2 second press-and-hold.
			dragdropItem.cloneOnDrag = true;
			dragdropItem.restriction = UIDragDropItem.Restriction.PressAndHold;
			dragdropItem.pressAndHoldDelay = 0.2f;
		}
	}
}
