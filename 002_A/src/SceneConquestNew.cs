/*
 * Brings conquest results from the messaging system into the scene's result panel. Two message
 * types carry either one result or a list. The scene subscribes in Awake and unsubscribes in
 * OnDestroy. Each time it is enabled, it hides the panel, shows the network loading indicator and
 * requests the conquest list. Incoming results go to the panel's single or multiple setup, which
 * shows the panel.
 */
using UnityEngine;

class ConquestResultMessage : BaseMessage
{
	public ConquestResultMessage( A.ConquestRewardResult data )
	{
		Result = data;
	}

	public A.ConquestRewardResult Result { get; private set; }
}

class ConquestResultAllMessage : BaseMessage
{
	public ConquestResultAllMessage( System.Collections.Generic.List<A.ConquestRewardResult> list )
	{
		ResultList = list;
	}

	public System.Collections.Generic.List<A.ConquestRewardResult> ResultList { get; set; }
}

public class SceneConquestNew : SceneBase
{
	[SerializeField] ConquestResultPanel ResultPanel;

	void Awake()
	{
		MessagingSystem.Instance.AttachListener( typeof( ConquestResultMessage ), HandleConquestResultMessage );
		MessagingSystem.Instance.AttachListener( typeof( ConquestResultAllMessage ), HandleConquestResultAllMessage );
	}

	protected override void InitScene()
	{
		base.InitScene();

		CommonUIManager.Instance.ShowTopAccountPanel();

		//튜토리얼 Start
		if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
		{
			TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (ResultPanel)
		{
			ResultPanel.gameObject.SetActive( false );
		}
		SceneManager.Instance.ShowNetLoading( true, false, string.Empty );
		SendManager.SendConquestList();
	}

	void OnDestroy()
	{
		// Skips detaching once the MessagingSystem singleton is no longer alive.
		if( SingletonAsComponent<MessagingSystem>.IsAlive )
		{
			MessagingSystem.Instance.DetachListener( typeof( ConquestResultMessage ), HandleConquestResultMessage );
			MessagingSystem.Instance.DetachListener( typeof( ConquestResultAllMessage ), HandleConquestResultAllMessage );
		}
	}

	bool HandleConquestResultMessage( BaseMessage msg )
	{
		ConquestResultMessage conquestMsg = msg as ConquestResultMessage;
		if( conquestMsg != null && conquestMsg.Result != null )
		{
			if( ResultPanel )
			{
				ResultPanel.SetupSingleResult( conquestMsg.Result );
			}
			// True marks the message as handled; a message without a result returns false.
			return true;
		}
		return false;
	}

	bool HandleConquestResultAllMessage( BaseMessage msg )
	{
		var resultMsg = msg as ConquestResultAllMessage;
		if (resultMsg != null)
		{
			ResultPanel.SetupMultipleResults( resultMsg.ResultList );
		}
		// Returns true even when the cast fails.
		return true;
	}
}
