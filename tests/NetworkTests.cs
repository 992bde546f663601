using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The network layer: a request sent by SendManager through CommunicationManager's queue to a local HTTP answer,
	// decoded as WWWGameRequest.DecodeReceived reads it, and handled by its NetworkHandler<Protocol>.
	[Collection("Engine")]
	public class NetworkTests
	{
		private const string DefaultKey = "REPLACE_WITH_32_CHAR_DEFAULT_KEY";

		private static readonly Assembly Client = typeof(SendManager).Assembly;

		// A g.php reply as the server writes it: Base64(IV || AES-256-CBC(key, zlib(json))).
		private static string Encode(string json, string key)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Encoding.UTF8.GetBytes(key);
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(Ionic.Zlib.ZlibStream.CompressString(json), aes.IV, PaddingMode.PKCS7);
				return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
			}
		}

		// One HTTP exchange on 127.0.0.1: returns the path and form fields of the request, answers with the reply.
		private static Task<KeyValuePair<string, Dictionary<string, string>>> AnswerOnce(HttpListener listener, string reply)
		{
			return Task.Run(async () =>
			{
				HttpListenerContext c = await listener.GetContextAsync();
				string body = new StreamReader(c.Request.InputStream).ReadToEnd();
				var form = body.Split('&').Select(p => p.Split('=')).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
				byte[] answer = Encoding.UTF8.GetBytes(reply);
				c.Response.OutputStream.Write(answer, 0, answer.Length);
				c.Response.Close();
				return new KeyValuePair<string, Dictionary<string, string>>(c.Request.Url.AbsolutePath, form);
			});
		}

		// CommunicationManager and ServerConfig are internal to the client: the test reaches them by name.
		internal static void ConnectTo(string gameServer)
		{
			UseServerConfig("{\"GameServer\":\"" + gameServer + "\",\"IsDefault\":true,\"PatchVersion\":{\"AOS\":1},\"IsLiveServer\":true}");
		}

		// Makes the server config (its JSON) the client's current server, "Local"; gives CommunicationManager's instance.
		internal static object UseServerConfig(string local)
		{
			Type manager = Client.GetType("CommunicationManager");
			object instance = manager.GetProperty("Instance").GetValue(null);
			Type configs = typeof(Dictionary<,>).MakeGenericType(typeof(string), Client.GetType("ServerConfig"));
			object table = JsonConvert.DeserializeObject("{\"Local\":" + local + "}", configs);
			manager.GetMethod("InitServerConfigs").Invoke(instance, new[] { table });
			manager.GetMethod("SetCurrentServer").Invoke(instance, new object[] { "Local" });
			return instance;
		}

		// A local HTTP listener on a port of this test process, at the address it gives.
		private static HttpListener Listen(out string address)
		{
			HttpListener listener = new HttpListener();
			address = "http://127.0.0.1:" + (19000 + Environment.ProcessId % 1000);
			listener.Prefixes.Add(address + "/");
			listener.Start();
			return listener;
		}

		[Fact]
		public void FriendListRequestIsSentAsFormFieldsAndItsEncryptedReplyUpdatesThePlayer()
		{
			EngineLoop.Reset();
			HttpListener listener = Listen(out string address);
			try
			{
				var exchange = AnswerOnce(listener, Encode("{\"S\":0,\"T\":1700000000,\"Data\":{\"List\":[{\"AccountNo\":42,\"UserName\":\"Ally\"}]}}", DefaultKey));
				ConnectTo(address);
				bool raised = false;
				MessagingSystem.Instance.AttachListener(Client.GetType("FriendListMessage"), m => { raised = true; return true; });

				SendManager.SendFriendList();
				for (int i = 0; i < 300 && !raised; i++)
				{
					EngineLoop.Frame();
				}

				Assert.True(exchange.Wait(10000));
				Assert.Equal("/g.php", exchange.Result.Key);
				Assert.Equal(new Dictionary<string, string> { { "protocol", "90000" }, { "category", "friend" }, { "action", "list" }, { "json", "{}" } }, exchange.Result.Value);
				Assert.True(raised);
				FriendInfo friend = GamePlayer.Instance.FriendComponent.GetMyFriendList().Single();
				Assert.Equal(42, friend.AccountNo);
				Assert.Equal("Ally", friend.UserName);
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void AnEmptyCollectionInfoReplyHidesTheLoadingIndicator()
		{
			EngineLoop.Reset();
			SceneManager.Instance.SetCurrentSceneUIRoot(new GameObject("UI Root").transform);
			HttpListener listener = Listen(out string address);
			try
			{
				var exchange = AnswerOnce(listener, Encode("", DefaultKey));
				ConnectTo(address);

				// SceneCollection.Start: the loading indicator, then the request.
				SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
				SendManager.SendCollectionInfo();
				for (int i = 0; i < 300 && SceneManager.Instance.IsNetLoadingActive(); i++)
				{
					EngineLoop.Frame();
				}

				Assert.True(exchange.Wait(10000));
				Assert.False(SceneManager.Instance.IsNetLoadingActive());
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void ThePatchVersionIsTheDevicePlatforms()
		{
			object instance = UseServerConfig("{\"IsDefault\":true,\"PatchVersion\":{\"IOS\":2,\"AOS\":1},\"IsLiveServer\":true}");
			Type manager = instance.GetType();

			string platform = Environment.GetEnvironmentVariable("GAME_PLATFORM");
			Environment.SetEnvironmentVariable("GAME_PLATFORM", "IPhonePlayer");
			try
			{
				Assert.Equal(2, manager.GetProperty("PatchVersion").GetValue(instance));
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
			}
			Assert.Equal(1, manager.GetProperty("PatchVersion").GetValue(instance));
		}

		// A tournament schedule: the account (player 1, account 7) in quarterfinal 301, which starts in 2100, with one vote placed.
		private const string TournamentSchedule = "{\"TournamentNo\":3,\"BettingCount\":1,\"Schedule\":{\"CurrentLevel\":3,\"PlayerInfo\":{\"1\":{\"Idx\":1,\"PlayerNo\":7}},"
			+ "\"Level\":{\"3\":{\"301\":{\"MatchNo\":301,\"Player\":{\"1\":1,\"2\":0}}}},\"StartTime\":{\"3\":\"2100-01-01 00:00:00\"}}}";

		[Fact]
		public void ATournamentScheduleWithTheAccountsVoteLeavesTheLeagueNoVoteToOffer()
		{
			// a schedule before any vote, then, with the league's tournament not known again, the one after the vote
			GamePlayer.Instance.TournamentComponent.SyncSchedule(JsonConvert.DeserializeObject<NetworkHandlerTournamentSchedule.Data>(TournamentSchedule.Replace("\"BettingCount\":1", "\"BettingCount\":0")));
			GamePlayer.Instance.LeagueComponent.TournamentNo = 0;
			GamePlayer.Instance.TournamentComponent.SyncSchedule(JsonConvert.DeserializeObject<NetworkHandlerTournamentSchedule.Data>(TournamentSchedule));
			Assert.False(GamePlayer.Instance.LeagueComponent.TournamentBettable);
		}

		[Fact]
		public void ATournamentStrategyReplyKeepsTheCardsWeeklyUses()
		{
			EngineLoop.Reset();
			GamePlayer.Instance.AccountId = 7;
			GamePlayer.Instance.TournamentComponent.SyncSchedule(JsonConvert.DeserializeObject<NetworkHandlerTournamentSchedule.Data>(TournamentSchedule));
			new NetworkHandlerTournamentSetStrategy().HandleMessage(Protocol.TournamentSetStrategy,
				"{\"S\":0,\"T\":1700000000,\"Data\":{\"TeamStance\":1,\"Slot1\":3,\"Slot2\":0,\"WeeklyUseCount\":{\"3\":2}}}", null);
			Assert.Equal(2, GamePlayer.Instance.StrategyCardComponent.CardUseCount(3));
		}
	}
}
