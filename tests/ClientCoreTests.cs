using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	// The client's shared services: messages between components, and UI texts from the shipped data.
	[Collection("Engine")]
	public class ClientCoreTests
	{
		[Fact]
		public void QueuedMessageReachesTheListenerOnTheNextFrameOnly()
		{
			if (MessagingSystem.IsAlive)
				Object.DestroyImmediate(MessagingSystem.Instance.gameObject);
			EngineLoop.Reset();
			GameObject go = new GameObject("messages");
			TestMessageSender sender = go.AddComponent<TestMessageSender>();
			typeof(TestMessageSender).GetField("_intVal", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sender, 7);
			typeof(TestMessageSender).GetField("_floatVal", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sender, 2.5f);
			go.AddComponent<TestMessageListener>();
			EngineLoop.Frame(); // the listener attaches in Start

			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				Input.KeysDown.Add(KeyCode.Space);
				EngineLoop.Frame(); // the sender queues the message
				Assert.DoesNotContain("Got the message!", log.ToString());
				EngineLoop.Frame();
				Assert.Contains("Got the message! 7, 2.5", log.ToString());

				// Once the listener is gone, a message finds nobody to take it.
				Object.Destroy(go.GetComponent<TestMessageListener>());
				EngineLoop.Frame();
				Assert.False(MessagingSystem.Instance.QueueMessage(new MyCustomMessage(1, 1f)));
			}
			finally
			{
				Console.SetOut(console);
			}
		}

		[Fact]
		public void UITextComesFromTheShippedTableWithItsArguments()
		{
			WithShippedTable<UITextCSV>(() =>
			{
				Assert.Equal("Rank 5", GameData.UITextRepository.Instance.GetText(10603, 5));
				// An id with no row gives the repository's placeholder rather than failing.
				Assert.Equal("<UITextCSV:Contents.9>", GameData.UITextRepository.Instance.GetText(9));
			});
		}

		[Fact]
		public void NextMissionsComeFromTheShippedMissionTable()
		{
			WithShippedTable<QuestMissionCSV>(() =>
			{
				// Mission 2 follows mission 1 (its PrevMissionId); nothing follows mission 2.
				Assert.Equal(new[] { 2 }, MissionCSVRepository.Instance.GetNextIds(1));
				Assert.Null(MissionCSVRepository.Instance.GetNextIds(2));
				Assert.Equal("Clear five stages.", MissionCSVRepository.Instance.Find(2).Description);
			});
		}

		[Fact]
		public void TheTaskManagerStopsATaskThatFailed()
		{
			EngineLoop.Reset();
			// A server that asks for a newer application: AppAvailabilityCheckTask fails.
			Assembly client = typeof(SendManager).Assembly;
			NetworkTests.UseServerConfig("{\"IsDefault\":true,\"IsLiveServer\":true,\"AppVersion\":{\"AOS\":999999}}");
			Type tasks = client.GetType("TaskManager");
			object taskManager = tasks.GetProperty("_Instance", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
			Component task = (Component)tasks.GetMethod("CreateAndExecuteTask").MakeGenericMethod(client.GetType("AppAvailabilityCheckTask")).Invoke(taskManager, new object[] { "version checked" });

			EngineLoop.Frame();
			EngineLoop.Frame();
			Assert.False(task.gameObject.activeSelf);
		}

		/// <summary>Runs check with the shipped table T (002_A/Data/db/T.csv) in a fresh SQLite store.</summary>
		internal static void WithShippedTable<T>(Action check) where T : new()
		{
			string csv = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "db", typeof(T).Name + ".csv"));
			string db = Path.Combine(Path.GetTempPath(), typeof(T).Name + "-" + Guid.NewGuid().ToString("N") + ".db");
			Battle.SqliteStore.Instance.Open(db);
			try
			{
				Battle.SqliteStore.Instance.InsertAll(Battle.CsvParser.Parse<T>(csv));
				check();
			}
			finally
			{
				Battle.SqliteStore.Instance.Close();
				File.Delete(db);
			}
		}
	}
}
