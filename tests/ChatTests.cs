using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using yIRC;

namespace Tests
{
	// Chat: IrcChatManager on the local chat server (ngircd, started by stubs/ngircd/start.sh), with another player's client in the channel.
	[Collection("Engine")]
	public class ChatTests
	{
		[Fact]
		public void ChatManagerJoinsAChannelAndMessagesReachTheOtherClient()
		{
			StartChatServer();
			// the chat server is shared: a channel of this run's own, and a nick that another run holds gets a "_"
			string channel = "#chattest" + Environment.ProcessId;
			EngineLoop.Reset();
			GamePlayer.Instance.PlayerName = "테스터";
			GamePlayer.Instance.AccountId = 7;
			IrcChatManager chat = IrcChatManager.Instance;
			chat.SetIRCInfo(ChatType.Default, new A.ChatServerInfo { server = "127.0.0.1", port = 6667, channel = channel, authKey = "key" });
			Assert.True(chat.Init(ChatType.Default));
			IrcClient other = new IrcClient();
			try
			{
				// the manager's own join, then the other player's, reach its chat log
				RunUntil(other, () => LogLines(chat) == 1);
				string received = null;
				other.OnRawMessage += (s, e) => { if (e.Data.Type == ReceiveType.ChannelMessage) received = e.Data.Nick + " " + e.Data.Message; };
				other.Connect("127.0.0.1", 6667);
				other.Login("other", "8", 0, "other", "IRC_PASSWORD_PLACEHOLDER");
				other.Join(channel, "key");
				RunUntil(other, () => LogLines(chat) == 2);

				other.SendMessage(SendType.Message, channel, "0|hello tester");
				RunUntil(other, () => LogLines(chat) == 3);
				chat.SendUserChatMessage(ChatType.Default, "hello other");
				RunUntil(other, () => received != null);
				Assert.Matches("^테스터_* 0\\|hello other$", received);
			}
			finally
			{
				other.Disconnect();
				chat.Clear();
			}
		}

		private static int LogLines(IrcChatManager chat)
		{
			string log = chat.GetAllChatLog(ChatType.Default);
			return log.Length == 0 ? 0 : log.Split(new[] { "<br>" }, StringSplitOptions.None).Length;
		}

		// runs frames (the manager listens in Update) until done, for 5 s at most
		private static void RunUntil(IrcClient other, Func<bool> done)
		{
			for (int i = 0; i < 100 && !done(); i++)
			{
				EngineLoop.Frame();
				other.Listen(false);
				Thread.Sleep(50);
			}
			Assert.True(done());
		}

		private static void StartChatServer()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.sln")))
			{
				root = Path.GetDirectoryName(root);
			}
			Process start = Process.Start("bash", Path.Combine(root, "stubs", "ngircd", "start.sh"));
			start.WaitForExit();
			Assert.Equal(0, start.ExitCode);
		}
	}
}
