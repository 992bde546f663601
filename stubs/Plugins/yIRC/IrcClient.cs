// Stand-in for the yIRC chat library: a small IRC client over TCP with the members IrcChatManager uses.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace yIRC
{
	public enum ReceiveType
	{
		Unknown,
		ChannelMessage,
		ChannelNotice,
		QueryMessage,
		QueryNotice,
		Join,
		Error,
	}

	public enum SendType
	{
		Message,
	}

	public class IrcMessageData
	{
		public string Nick { get; internal set; }
		public string Channel { get; internal set; }
		public string Message { get; internal set; }
		public ReceiveType Type { get; internal set; }
	}

	public class IrcEventArgs : EventArgs
	{
		public IrcMessageData Data { get; private set; }

		internal IrcEventArgs(IrcMessageData data)
		{
			Data = data;
		}
	}

	public class JoinEventArgs : IrcEventArgs
	{
		public string Channel { get; private set; }
		public string Who { get; private set; }

		internal JoinEventArgs(IrcMessageData data, string channel, string who) : base(data)
		{
			Channel = channel;
			Who = who;
		}
	}

	public class ErrorEventArgs : IrcEventArgs
	{
		internal ErrorEventArgs(IrcMessageData data) : base(data)
		{
		}
	}

	public delegate void IrcEventHandler(object sender, IrcEventArgs e);
	public delegate void JoinEventHandler(object sender, JoinEventArgs e);
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

	/// <summary>
	/// One entry of a channel list (LIST reply).
	/// </summary>
	public class ChannelInfo
	{
		public string Channel { get; private set; }
		public int UserCount { get; private set; }
		public string Topic { get; private set; }

		internal ChannelInfo(string channel, int userCount, string topic)
		{
			Channel = channel;
			UserCount = userCount;
			Topic = topic;
		}
	}

	/// <summary>
	/// Lines are read and written on background threads; the events fire on the thread that calls Listen.
	/// The server's PING is answered by the reading thread, so a connection stays up between Listen calls.
	/// </summary>
	public class IrcClient
	{
		public interface IListConsumer<T>
		{
			void Add(T entry);
			void Clear();
			void Finished();
		}

		public Encoding Encoding { get; set; }
		/// <summary>Milliseconds between two lines sent.</summary>
		public int SendDelay { get; set; }
		public bool ActiveChannelSyncing { get; set; }
		public bool AutoReconnect { get; set; }
		public bool AutoRejoin { get; set; }

		public event ErrorEventHandler OnError;
		public event IrcEventHandler OnRawMessage;
		public event JoinEventHandler OnJoin;

		private const int ReconnectDelay = 5000;
		private static readonly IdnMapping idn = new IdnMapping();

		private readonly object sync = new object();
		private TcpClient tcp;
		private Stream stream;
		private BlockingCollection<string> sendQueue;
		private readonly ConcurrentQueue<string> receiveQueue = new ConcurrentQueue<string>();
		private readonly AutoResetEvent received = new AutoResetEvent(false);
		private readonly ManualResetEventSlim synced = new ManualResetEventSlim(true);
		private const string SyncToken = "yirc-sync";
		private volatile bool unsynced;
		private volatile bool connected;
		private volatile bool registered;
		private volatile bool disconnectRequested;
		private volatile bool reconnected;

		private string host;
		private int port;
		private string[] loginArgs;
		private readonly Dictionary<string, string> channels = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<IListConsumer<ChannelInfo>> channelListConsumers = new List<IListConsumer<ChannelInfo>>();

		public IrcClient()
		{
			Encoding = Encoding.UTF8;
		}

		public bool IsConnected
		{
			get { return connected; }
		}

		public void RegisterChannelListConsumer(IListConsumer<ChannelInfo> consumer)
		{
			channelListConsumers.Add(consumer);
		}

		public void Connect(string host, int port)
		{
			this.host = host;
			this.port = port;
			disconnectRequested = false;
			reconnected = false;
			Open();
		}

		private void Open()
		{
			TcpClient client = new TcpClient();
			client.Connect(host, port);
			BlockingCollection<string> queue = new BlockingCollection<string>();
			lock (sync)
			{
				tcp = client;
				stream = client.GetStream();
				sendQueue = queue;
				registered = false;
				connected = true;
			}
			Stream s = stream;
			new Thread(() => ReadLoop(client, s)) { IsBackground = true, Name = "yIRC read" }.Start();
			new Thread(() => WriteLoop(s, queue)) { IsBackground = true, Name = "yIRC write" }.Start();
		}

		/// <summary>
		/// Registers with the server: PASS (when given), NICK and USER.
		/// </summary>
		public void Login(string nick, string realname, int usermode, string username, string password)
		{
			loginArgs = new string[] { nick, realname, usermode.ToString(), username, password };
			if (!string.IsNullOrEmpty(password))
			{
				WriteLine("PASS " + password);
			}
			WriteLine("NICK " + ToWire(nick));
			WriteLine("USER " + ToWire(username) + " " + usermode + " * :" + realname);
		}

		/// <summary>
		/// Changes the nick once logged in; before Login the nick given to Login is used.
		/// </summary>
		public void Nick(string newNick)
		{
			if (connected && loginArgs != null)
			{
				WriteLine("NICK " + ToWire(newNick));
			}
		}

		/// <summary>
		/// Joins once the server has accepted the login; the channel is remembered for AutoRejoin.
		/// </summary>
		public void Join(string channel, string key)
		{
			lock (channels)
			{
				channels[channel] = key;
			}
			if (registered)
			{
				SendJoin(channel, key);
			}
		}

		private void SendJoin(string channel, string key)
		{
			WriteLine(string.IsNullOrEmpty(key) ? "JOIN " + channel : "JOIN " + channel + " " + key);
		}

		public void SendMessage(SendType type, string destination, string message)
		{
			WriteLine("PRIVMSG " + destination + " :" + message);
		}

		public void Disconnect()
		{
			disconnectRequested = true;
			lock (sync)
			{
				if (!connected)
				{
					return;
				}
				try
				{
					byte[] quit = Encoding.GetBytes("QUIT\r\n");
					stream.Write(quit, 0, quit.Length);
				}
				catch (Exception)
				{
				}
				Close();
			}
		}

		private void Close()
		{
			connected = false;
			registered = false;
			sendQueue.CompleteAdding();
			tcp.Close();
		}

		/// <summary>
		/// Handles the lines received so far. With blocking, keeps handling lines until the connection ends.
		/// </summary>
		public void Listen(bool blocking)
		{
			// As a frame of the engine waits for the answers of its web requests, a listen waits for the server's answers to
			// the lines sent since the last one (a PING of its own comes back after them), and for a moment of quiet after.
			if (!blocking && unsynced && connected)
			{
				synced.Reset();
				WriteLine("PING :" + SyncToken);
				unsynced = false;
				synced.Wait(3000);
				while (received.WaitOne(300))
				{
				}
			}
			do
			{
				string line;
				while (receiveQueue.TryDequeue(out line))
				{
					Handle(line);
				}
				if (blocking)
				{
					received.WaitOne(100);
				}
			}
			while (blocking && (connected || !receiveQueue.IsEmpty));
		}

		private void WriteLine(string line)
		{
			BlockingCollection<string> queue = sendQueue;
			if (queue == null || queue.IsAddingCompleted)
			{
				return;
			}
			try
			{
				queue.Add(line);
				unsynced = true;
			}
			catch (InvalidOperationException)
			{
			}
		}

		private void WriteLoop(Stream s, BlockingCollection<string> queue)
		{
			try
			{
				foreach (string line in queue.GetConsumingEnumerable())
				{
					byte[] bytes = Encoding.GetBytes(line + "\r\n");
					lock (sync)
					{
						s.Write(bytes, 0, bytes.Length);
					}
					if (SendDelay > 0)
					{
						Thread.Sleep(SendDelay);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private void ReadLoop(TcpClient client, Stream s)
		{
			try
			{
				StreamReader reader = new StreamReader(s, Encoding);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.StartsWith("PING "))
					{
						WriteLine("PONG " + line.Substring(5));
						continue;
					}
					if (line.Contains(" PONG ") && line.EndsWith(SyncToken))
					{
						synced.Set();
						continue;
					}
					receiveQueue.Enqueue(line);
					received.Set();
				}
			}
			catch (Exception)
			{
			}

			lock (sync)
			{
				if (tcp != client || !connected)
				{
					return;
				}
				Close();
			}
			received.Set();
			if (AutoReconnect && !disconnectRequested)
			{
				Reconnect();
			}
		}

		private void Reconnect()
		{
			while (!disconnectRequested)
			{
				Thread.Sleep(ReconnectDelay);
				try
				{
					Open();
					reconnected = true;
					if (loginArgs != null)
					{
						Login(loginArgs[0], loginArgs[1], int.Parse(loginArgs[2]), loginArgs[3], loginArgs[4]);
					}
					return;
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// The chat server takes ASCII nicks and user names only: a name with other letters (a Korean
		/// nickname) goes on the wire in its IDNA form ("xn--…") and is read back from it.
		/// </summary>
		private static string ToWire(string name)
		{
			foreach (char c in name)
			{
				if (c > 127)
				{
					try
					{
						return idn.GetAscii(name);
					}
					catch (ArgumentException)
					{
						return name;
					}
				}
			}
			return name;
		}

		private static string FromWire(string name)
		{
			if (name.StartsWith("xn--"))
			{
				try
				{
					return idn.GetUnicode(name);
				}
				catch (ArgumentException)
				{
				}
			}
			return name;
		}

		private static bool IsChannel(string name)
		{
			return !string.IsNullOrEmpty(name) && "#&+!".IndexOf(name[0]) >= 0;
		}

		/// <summary>
		/// Parses one line ([:prefix] COMMAND params [:trailing]) and raises the events for it.
		/// </summary>
		private void Handle(string line)
		{
			string prefix = string.Empty;
			string rest = line;
			if (rest.StartsWith(":"))
			{
				int space = rest.IndexOf(' ');
				if (space < 0)
				{
					return;
				}
				prefix = rest.Substring(1, space - 1);
				rest = rest.Substring(space + 1);
			}

			string trailing = null;
			int colon = rest.IndexOf(" :");
			if (colon >= 0)
			{
				trailing = rest.Substring(colon + 2);
				rest = rest.Substring(0, colon);
			}
			List<string> args = new List<string>(rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			if (args.Count == 0)
			{
				return;
			}
			string command = args[0].ToUpperInvariant();
			args.RemoveAt(0);
			if (trailing != null)
			{
				args.Add(trailing);
			}

			IrcMessageData data = new IrcMessageData();
			int bang = prefix.IndexOf('!');
			data.Nick = FromWire(bang >= 0 ? prefix.Substring(0, bang) : prefix);
			data.Message = trailing;
			data.Type = ReceiveType.Unknown;

			string target = args.Count > 0 ? args[0] : null;
			switch (command)
			{
				case "PRIVMSG":
				case "NOTICE":
					bool notice = command == "NOTICE";
					if (IsChannel(target))
					{
						data.Channel = target;
						data.Type = notice ? ReceiveType.ChannelNotice : ReceiveType.ChannelMessage;
					}
					else
					{
						data.Type = notice ? ReceiveType.QueryNotice : ReceiveType.QueryMessage;
					}
					break;
				case "JOIN":
					data.Channel = target;
					data.Type = ReceiveType.Join;
					break;
				case "ERROR":
					data.Type = ReceiveType.Error;
					break;
			}

			if (OnRawMessage != null)
			{
				OnRawMessage(this, new IrcEventArgs(data));
			}

			switch (command)
			{
				case "001":
					registered = true;
					if (!reconnected || AutoRejoin)
					{
						List<KeyValuePair<string, string>> joins;
						lock (channels)
						{
							joins = new List<KeyValuePair<string, string>>(channels);
						}
						foreach (KeyValuePair<string, string> kv in joins)
						{
							SendJoin(kv.Key, kv.Value);
						}
					}
					break;
				case "433":
					// the nick is taken (the chat server is shared): the login goes on with "_" added, as IRC clients do
					if (!registered && loginArgs != null)
					{
						loginArgs[0] += "_";
						WriteLine("NICK " + ToWire(loginArgs[0]));
					}
					break;
				case "JOIN":
					if (OnJoin != null)
					{
						OnJoin(this, new JoinEventArgs(data, target, data.Nick));
					}
					break;
				case "ERROR":
					if (OnError != null)
					{
						OnError(this, new ErrorEventArgs(data));
					}
					break;
				case "322":
					if (args.Count >= 3)
					{
						int users;
						int.TryParse(args[2], out users);
						ChannelInfo info = new ChannelInfo(args[1], users, args.Count > 3 ? args[3] : string.Empty);
						foreach (IListConsumer<ChannelInfo> consumer in channelListConsumers)
						{
							consumer.Add(info);
						}
					}
					break;
				case "323":
					foreach (IListConsumer<ChannelInfo> consumer in channelListConsumers)
					{
						consumer.Finished();
					}
					break;
			}
		}
	}
}
