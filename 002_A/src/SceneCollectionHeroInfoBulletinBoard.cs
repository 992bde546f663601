/*
 * Hero bulletin board popup, plus the three messages that deliver server results to it. Init shows
 * the popup and requests the hero's thread list. The list message fills a pool of row objects,
 * reusing and hiding rows rather than destroying them. Writing sends the stripped input text. Like
 * results go to every row, so the row awaiting a result can update its count, and delete results
 * only reflow the table.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

internal class HeroBoardDeleteMessage : BaseMessage
{
}

internal class HeroBoardLikeMessage : BaseMessage
{
	public bool Success { get; set; }

	public HeroBoardLikeMessage(bool success)
	{
		this.Success = success;
	}
}

internal class HeroBoardListMessage : BaseMessage
{
	public Dictionary<int, NetworkHandlerHeroBoardList.ThreadContent> BoardList { get; set; }

	public HeroBoardListMessage(Dictionary<int, NetworkHandlerHeroBoardList.ThreadContent> list)
	{
		this.BoardList = list;
	}
}

public class SceneCollectionHeroInfoBulletinBoard : MonoBehaviour
{
	[SerializeField]
	private UIScrollView ScrollView;

	[SerializeField]
	private UITable tableUI;

	[SerializeField]
	private UIInput content;

	[SerializeField]
	private GameObject ThreadPrefab;

	private int mHeroId;

	private List<SceneCollectionHeroInfoBBThread> ThreadList = new List<SceneCollectionHeroInfoBBThread>();

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(HeroBoardDeleteMessage), new MessageHandlerDelegate(this.HandleHeroBoardDeleteMessage));
		MessagingSystem.Instance.AttachListener(typeof(HeroBoardLikeMessage), new MessageHandlerDelegate(this.HandleHeroBoardLikeMessage));
		MessagingSystem.Instance.AttachListener(typeof(HeroBoardListMessage), new MessageHandlerDelegate(this.HandleHeroBoardListMessage));
	}

	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(HeroBoardDeleteMessage), new MessageHandlerDelegate(this.HandleHeroBoardDeleteMessage));
			MessagingSystem.Instance.DetachListener(typeof(HeroBoardLikeMessage), new MessageHandlerDelegate(this.HandleHeroBoardLikeMessage));
			MessagingSystem.Instance.DetachListener(typeof(HeroBoardListMessage), new MessageHandlerDelegate(this.HandleHeroBoardListMessage));
		}
	}

	/// <summary>
	/// Each handler returns true only when the message is of its own type.
	/// </summary>
	private bool HandleHeroBoardDeleteMessage(BaseMessage msg)
	{
		if (msg as HeroBoardDeleteMessage != null)
		{
			this.OnReceiveDeleteThread();
			return true;
		}
		return false;
	}

	private bool HandleHeroBoardLikeMessage(BaseMessage msg)
	{
		HeroBoardLikeMessage heroBoardLikeMessage = msg as HeroBoardLikeMessage;
		if (heroBoardLikeMessage != null)
		{
			this.OnReceiveLikeThread(heroBoardLikeMessage.Success);
			return true;
		}
		return false;
	}

	private bool HandleHeroBoardListMessage(BaseMessage msg)
	{
		HeroBoardListMessage heroBoardListMessage = msg as HeroBoardListMessage;
		if (heroBoardListMessage != null)
		{
			this.OnReceiveThreadList(heroBoardListMessage.BoardList);
			return true;
		}
		return false;
	}

	public void Init(int heroId)
	{
		base.gameObject.SetActive(true);
		this.mHeroId = heroId;
		// With hero 0 the popup opens without requesting a list, which leaves the rows from the
		// previous load in place.
		if (heroId != 0)
		{
			SendManager.SendHeroBoardList(heroId, 0);
		}
	}

	private void OnReceiveThreadList(Dictionary<int, NetworkHandlerHeroBoardList.ThreadContent> threadList)
	{
		// The pool only grows. With 3 rows and 5 threads, 2 rows are added; a later list of 2
		// threads reuses rows 0 and 1 and hides rows 2 to 4.
		if (this.ThreadList.Count < threadList.Count)
		{
			int num = threadList.Count - this.ThreadList.Count;
			for (int i = 0; i < num; i++)
			{
				GameObject gameObject = NGUITools.AddChild(this.tableUI.gameObject, this.ThreadPrefab);
				SceneCollectionHeroInfoBBThread component = gameObject.GetComponent<SceneCollectionHeroInfoBBThread>();
				if (component != null)
				{
					this.ThreadList.Add(component);
				}
				else
				{
					// A prefab instance without the row component is destroyed and not pooled.
					Debug.LogError("Thread component has no SceneCollectionHeroInfoBBThread.");
					UnityEngine.Object.Destroy(gameObject);
				}
			}
		}
		int num2 = 0;
		foreach (KeyValuePair<int, NetworkHandlerHeroBoardList.ThreadContent> current in threadList)
		{
			this.ThreadList[num2].gameObject.SetActive(true);
			// Rows follow the dictionary's enumeration order. The delete button appears only on
			// threads whose AccountNo matches the player's AccountId.
			this.ThreadList[num2].Init(current.Value.No, current.Value.NickName, current.Value.Comment, current.Value.Vote, current.Value.AccountNo == GamePlayer.Instance.AccountId);
			num2++;
		}
		for (int j = num2; j < this.ThreadList.Count; j++)
		{
			this.ThreadList[j].gameObject.SetActive(false);
		}
		// Reflows the table and returns the scroll view to its start position after the set of
		// rows changes.
		this.tableUI.Reposition();
		this.ScrollView.ResetPosition();
	}

	public void OnClickClose()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_closepopup", true);
		base.gameObject.SetActive(false);
	}

	public void OnClickWrite()
	{
		// NGUI markup symbols are stripped from the input before it is sent. The field is then
		// cleared and deselected without waiting for the result.
		string a = NGUIText.StripSymbols(this.content.value);
		SendManager.SendHeroBoardWrite(this.mHeroId, a);
		this.content.value = string.Empty;
		this.content.isSelected = false;
	}

	private void OnReceiveLikeThread(bool succeeded)
	{
		// Every pooled row receives the result, but only a row whose like click is still pending
		// changes its count.
		foreach (SceneCollectionHeroInfoBBThread current in this.ThreadList)
		{
			current.OnLikeResult(succeeded);
		}
	}

	private void OnReceiveDeleteThread()
	{
		// The deleted row already hid itself when its delete button was clicked, so only the
		// layout is refreshed.
		this.tableUI.Reposition();
	}
}
