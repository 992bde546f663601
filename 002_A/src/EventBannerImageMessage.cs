/*
 * Message that carries one key, which the constructor stores in BannerDictKey.
 */
using UnityEngine;

public class EventBannerImageMessage : BaseMessage
{
	public string BannerDictKey;

	public EventBannerImageMessage(string key)
	{
		BannerDictKey = key;
	}
}
