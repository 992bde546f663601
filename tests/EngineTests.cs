using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The engine stand-in's frame loop, scenes and web requests, as the game's scripts rely on them.
	[Collection("Engine")]
	public class EngineTests
	{
		public class Recorder : MonoBehaviour
		{
			public static List<string> Log = new List<string>();
			public GameObject Child;
			public int Value;

			void Awake() { Log.Add("Awake " + name); }
			void OnEnable() { Log.Add("OnEnable " + name); }
			/// <summary>
			/// Start runs as a coroutine. It logs its frame, waits one frame inside Nested, waits
			/// one second, and then waits until Value is 7. Each logged frame number shows when the
			/// loop resumed it.
			/// </summary>
			IEnumerator Start()
			{
				Log.Add("Start " + Time.frameCount);
				yield return Nested();
				yield return new WaitForSeconds(1f);
				Log.Add("After 1s " + Time.frameCount);
				yield return new WaitUntil(() => Value == 7);
				Log.Add("Value 7 " + Time.frameCount);
			}
			IEnumerator Nested() { yield return null; Log.Add("Nested " + Time.frameCount); }
			/// <summary>
			/// Sets Value at frame 60, which releases the WaitUntil in Start.
			/// </summary>
			void Update() { if (Time.frameCount == 60) Value = 7; }
			void OnDisable() { Log.Add("OnDisable " + name); }
			void OnDestroy() { Log.Add("OnDestroy " + name); }
			/// <summary>
			/// Private on purpose: SendMessage must find it by name.
			/// </summary>
			void Ping(int n) { Log.Add("Ping " + n); }
		}

		public class SceneTest : MonoBehaviour
		{
			public GameObject Panel;
			/// <summary>
			/// A private serialized field, filled in when the scene placeholder is built and
			/// checked through the Recorder property.
			/// </summary>
			[SerializeField] private Recorder recorder;
			public Recorder Recorder { get { return recorder; } }
		}

		[Fact]
		public void LifeCycleCoroutinesAndMessagesRunInUnitysOrder()
		{
			EngineLoop.Reset();
			Recorder.Log.Clear();
			GameObject go = new GameObject("a");
			go.AddComponent<Recorder>();
			// Adding a component to an active object runs Awake and OnEnable at once, while Start
			// waits for the first frame.
			Assert.Equal(new[] { "Awake a", "OnEnable a" }, Recorder.Log);
			EngineLoop.Frame();
			Assert.Equal("Start 1", Recorder.Log[2]);
			EngineLoop.Frame();
			Assert.Equal("Nested 2", Recorder.Log[3]);
			EngineLoop.Run(1f);
			// WaitForSeconds(1) yielded on frame 2 resumes on the first frame 1 s later: frame 2 + 30
			Assert.Equal("After 1s 32", Recorder.Log[4]);
			// Another second of frames passes frame 60, where Update sets Value and the WaitUntil
			// resumes.
			EngineLoop.Run(1f);
			Assert.Equal("Value 7 60", Recorder.Log[5]);

			go.SendMessage("Ping", 3);
			Assert.Equal("Ping 3", Recorder.Log[6]);
			// Destroy is deferred: the object still compares unequal to null until the next frame
			// has run, and only then are OnDisable and OnDestroy logged.
			Object.Destroy(go);
			Assert.True(go != null);
			EngineLoop.Frame();
			Assert.True(go == null);
			Assert.Equal(new[] { "OnDisable a", "OnDestroy a" }, Recorder.Log.GetRange(7, 2));
		}

		[Fact]
		public void InstantiateCopiesTheTreeAndPointsReferencesAtTheCopies()
		{
			EngineLoop.Reset();
			GameObject prefab = new GameObject("p");
			// The prefab is inactive, so neither it nor its copy runs Awake until SetActive(true).
			prefab.SetActive(false);
			Recorder r = prefab.AddComponent<Recorder>();
			r.Value = 5;
			r.Child = new GameObject("c");
			r.Child.transform.SetParent(prefab.transform);
			Recorder.Log.Clear();
			GameObject copy = (GameObject)Object.Instantiate(prefab);
			Assert.Empty(Recorder.Log);
			copy.SetActive(true);
			Recorder rc = copy.GetComponent<Recorder>();
			Assert.Equal(5, rc.Value);
			// The copy's Child reference must point at the copy's own child, not at the prefab's.
			Assert.Same(copy.transform.Find("c").gameObject, rc.Child);
			Assert.Equal("p(Clone)", copy.name);
			Assert.Equal(new[] { "Awake p(Clone)", "OnEnable p(Clone)" }, Recorder.Log);
		}

		[Fact]
		public void LoadingASceneKeepsOnlyDontDestroyOnLoadAndBuildsItsPlaceholder()
		{
			EngineLoop.Reset();
			// Says which component types the placeholder root of each scene gets; scenes other
			// than SceneTest get none.
			EngineLoop.SceneComponents = name => name == "SceneTest" ? new[] { typeof(Recorder), typeof(SceneTest) } : new System.Type[0];
			GameObject kept = new GameObject("kept");
			Object.DontDestroyOnLoad(kept);
			GameObject lost = new GameObject("lost");
			UnityEngine.SceneManagement.SceneManager.LoadScene("SceneTest");
			Assert.True(lost != null);
			EngineLoop.Frame();
			// Objects of the old scene are removed on the frame after LoadScene, and the
			// DontDestroyOnLoad object survives.
			Assert.True(lost == null);
			Assert.True(kept != null);
			Assert.Equal("SceneTest", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			SceneTest scene = Object.FindObjectOfType<SceneTest>();
			Assert.Equal("UI Root", scene.name);
			Assert.NotNull(scene.Panel);
			Assert.Equal("Panel", scene.Panel.name);
			Assert.Same(scene.GetComponent<Recorder>(), scene.Recorder);
			// under the placeholder a path names a blank child; objects the code makes keep Unity's rules
			Assert.NotNull(GameObject.Find("UI Root/Panel/Button/Label"));
			Assert.Null(kept.transform.Find("nothing"));
		}

		[Fact]
		public void WwwIsDoneOnTheFrameAfterTheAnswer()
		{
			EngineLoop.Reset();
			HttpListener listener = new HttpListener();
			// The port comes from the process id, so test processes running side by side rarely
			// collide. For example, process 4321 uses 18321.
			int port = 18000 + System.Environment.ProcessId % 1000;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task server = Task.Run(async () =>
			{
				// The server answers exactly two requests and then ends, which lets server.Wait
				// return.
				for (int i = 0; i < 2; i++)
				{
					HttpListenerContext c = await listener.GetContextAsync();
					string body = new System.IO.StreamReader(c.Request.InputStream).ReadToEnd();
					c.Response.StatusCode = c.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
					byte[] answer = Encoding.UTF8.GetBytes("got " + body);
					c.Response.OutputStream.Write(answer, 0, answer.Length);
					c.Response.Close();
				}
			});
			WWWForm form = new WWWForm();
			form.AddField("a", "b c");
			WWW www = new WWW("http://127.0.0.1:" + port + "/x", form);
			Assert.False(www.isDone);
			EngineLoop.Frame();
			Assert.True(www.isDone);
			Assert.Null(www.error);
			Assert.Equal("got a=b+c", www.text);
			WWW missing = new WWW("http://127.0.0.1:" + port + "/missing");
			EngineLoop.Frame();
			// The stub builds the error from the numeric status first, so a 404 answer gives an
			// error starting with "404".
			Assert.StartsWith("404", missing.error);
			server.Wait();
			listener.Stop();
		}
	}
}
