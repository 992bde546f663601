/*
 * Handler contract taking a protocol id, message text and raw bytes, and returning a bool.
 */
using UnityEngine;
using Newtonsoft.Json;
namespace MessageHandling
{
	public interface IMessageHandler
	{
		bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes);
	}
}
