/*
 * Carries the address, port, channel name and key for a chat connection; each lowercase property
 * reads and writes a differently named private field with no checks, so a zero port or null
 * address passes through unchanged.
 */
using UnityEngine;

#pragma warning disable 413


namespace A
{
	public class ChatServerInfo
	{
		#region Property
		private string serverAddress;
		private int serverPort;
		private string channelName;
		private string key;

		public ChatServerInfo()
		{
		}

		public string server {
			get {
				return serverAddress;
			}
			set {
				serverAddress = value;
			}
		}

		public int port {
			get {
				return serverPort;
			}
			set {
				serverPort = value;
			}
		}

		public string channel {
			get {
				return channelName;
			}
			set {
				channelName = value;
			}
		}

		public string authKey {
			get {
				return key;
			}
			set {
				key = value;
			}
		}

		#endregion
	}
}
