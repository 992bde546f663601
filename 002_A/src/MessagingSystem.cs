using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delivers BaseMessages to the handlers attached for their type. TriggerMessage delivers at
/// once; QueueMessage delivers on the next frame. Every handler gets the message (a session's
/// end is heard both by CommunicationManager and by the task that waits on it).
/// </summary>
public class MessagingSystem : SingletonAsComponent<MessagingSystem>
{
	public static MessagingSystem Instance
	{
		get { return _Instance; }
	}

	private Dictionary<string, List<MessageHandlerDelegate>> listenerDict = new Dictionary<string, List<MessageHandlerDelegate>>();

	private Queue<KeyValuePair<int, BaseMessage>> messageQueue = new Queue<KeyValuePair<int, BaseMessage>>();

	public bool AttachListener(Type type, MessageHandlerDelegate handler)
	{
		if (type == null)
		{
			Debug.Log("MessagingSystem: AttachListener failed due to having no message type specified");
			return false;
		}

		string msgName = type.Name;
		List<MessageHandlerDelegate> handlers;
		if (!listenerDict.TryGetValue(msgName, out handlers))
		{
			handlers = new List<MessageHandlerDelegate>();
			listenerDict.Add(msgName, handlers);
		}
		handlers.Add(handler);
		return true;
	}

	public bool DetachListener(Type type, MessageHandlerDelegate handler)
	{
		List<MessageHandlerDelegate> handlers;
		if (type == null || !listenerDict.TryGetValue(type.Name, out handlers))
			return false;
		bool removed = handlers.Remove(handler);
		if (handlers.Count == 0)
			listenerDict.Remove(type.Name);
		return removed;
	}

	public bool DetachAllListener(Type type)
	{
		if (type == null)
			return false;
		return listenerDict.Remove(type.Name);
	}

	public bool QueueMessage(BaseMessage msg)
	{
		if (!listenerDict.ContainsKey(msg.name))
			return false;
		messageQueue.Enqueue(new KeyValuePair<int, BaseMessage>(Time.frameCount, msg));
		return true;
	}

	public bool TriggerMessage(BaseMessage msg)
	{
		List<MessageHandlerDelegate> handlers;
		if (!listenerDict.TryGetValue(msg.name, out handlers))
		{
			Debug.Log("MessagingSystem: Message \"" + msg.name + "\" has no listeners!");
			return false;
		}

		// A copy, so that a handler may attach or detach listeners while the message goes round.
		bool handled = false;
		foreach (MessageHandlerDelegate handler in handlers.ToArray())
		{
			handled |= handler(msg);
		}
		return handled;
	}

	private void Update()
	{
		// Only the messages queued in an earlier frame are delivered now.
		while (messageQueue.Count > 0 && messageQueue.Peek().Key < Time.frameCount)
		{
			TriggerMessage(messageQueue.Dequeue().Value);
		}
	}
}
