// The game server's stand-in: HTTP on 127.0.0.1 (config JSON, patch description, csvdb.db, gameplay files, meta.php, g.php); see README.md.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Server
	{
		/// <summary>Key of every reply until an Auth hands out a login key (WWWGameRequest.DecodeReceived).</summary>
		public const string DefaultKey = "REPLACE_WITH_32_CHAR_DEFAULT_KEY";

		private readonly JObject settings;
		private readonly HttpListener listener = new HttpListener();
		private readonly object gate = new object();
		private Thread thread;

		public string Address { get; private set; }
		private GameData Data { get; set; }
		private Account Account { get; set; }

		/// <summary>Reads the settings JSON (paths in it are relative to its folder); overrides are "name=value" pairs, a list setting's
		/// value the list it names (a JSON array, or its comma-separated items).</summary>
		public Server(string settingsPath, params string[] overrides)
		{
			settingsPath = Path.GetFullPath(settingsPath);
			settings = JObject.Parse(File.ReadAllText(settingsPath));
			foreach (string o in overrides)
			{
				int eq = o.IndexOf('=');
				if (eq > 0)
				{
					string name = o.Substring(0, eq).TrimStart('-'), value = o.Substring(eq + 1);
					settings[name] = !(settings[name] is JArray) ? value : value.TrimStart().StartsWith("[") ? JArray.Parse(value) : new JArray(value.Split(',', StringSplitOptions.RemoveEmptyEntries));
				}
			}
			string dir = Path.GetDirectoryName(settingsPath);
			Address = "http://127.0.0.1:" + (int)settings["port"];
			Data = new GameData(Path.Combine(dir, (string)settings["data"]), Path.Combine(dir, (string)settings["dbOutput"]));
			Account = new Account(Path.Combine(dir, (string)settings["account"]), Data, settings);
		}

		public void Start()
		{
			listener.Prefixes.Add(Address + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
			Console.WriteLine("game server stand-in listening on " + Address);
		}

		public void Stop()
		{
			listener.Close();
		}

		private void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					lock (gate)
					{
						Serve(context);
					}
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		private void Serve(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			HttpListenerResponse response = context.Response;
			if (path == "/client.json")
			{
				Write(response, ServerConfig().ToString(Formatting.None));
			}
			else if (path.StartsWith("/p/p/") && path.EndsWith(".json"))
			{
				// {PatchServer}/p/p/{PatchServerId}/patch-{type}.json: the description of no bundles.
				string type = Path.GetFileNameWithoutExtension(path).Substring("patch-".Length);
				JObject description = new JObject(
					new JProperty("resourceType", type),
					new JProperty("version", (int)settings["patchVersion"]),
					new JProperty("entries", new JArray()),
					new JProperty("date", DateTime.UtcNow.ToString("yyyy-MM-dd")),
					new JProperty("totalSize", 0));
				Write(response, description.ToString(Formatting.None));
			}
			else if (path == "/" + GameData.DBFileName)
			{
				response.ContentType = "application/octet-stream";
				byte[] db = File.ReadAllBytes(Data.DBPath);
				response.OutputStream.Write(db, 0, db.Length);
			}
			else if (path == "/meta.php" || path == "/g.php")
			{
				NameValueCollection form = ReadForm(context.Request);
				int protocol;
				int.TryParse(form["protocol"], out protocol);
				string json = form["json"];
				JObject request = string.IsNullOrEmpty(json) ? new JObject() : JObject.Parse(json);
				string keyBefore = Account.LoginKey;
				JObject reply = Account.Handle(protocol, form["category"], form["action"], request, Address);
				reply["T"] = Account.Now;
				Console.WriteLine("{0} {1} {2}/{3} -> S={4}", path, protocol, form["category"], form["action"], reply["S"]);
				if (path == "/meta.php")
				{
					Write(response, reply.ToString(Formatting.None));
				}
				else
				{
					// The Auth reply (and any reply before it) is read with the default key, later ones with the login key.
					string key = protocol == Account.ProtocolAuth || string.IsNullOrEmpty(keyBefore) ? DefaultKey : keyBefore;
					// A reply led by a battle summary (the league set summary) is the summary, char 2, then the reply.
					JToken lead = reply["Lead"];
					reply.Remove("Lead");
					Write(response, Encode((lead != null ? lead.ToString(Formatting.None) + (char)2 : string.Empty) + reply.ToString(Formatting.None), key));
				}
			}
			else
			{
				response.StatusCode = 404;
			}
		}

		/// <summary>The config JSON: one live, default server whose game and patch servers are this one.</summary>
		public JObject ServerConfig()
		{
			int app = (int)settings["appVersion"];
			int patch = (int)settings["patchVersion"];
			JObject version = new JObject(new JProperty("CLI", app), new JProperty("IOS", app), new JProperty("AOS", app));
			JObject patchVersion = new JObject(new JProperty("CLI", patch), new JProperty("IOS", patch), new JProperty("AOS", patch));
			JObject server = new JObject(
				new JProperty("Description", "game server stand-in"),
				new JProperty("GameServer", Address),
				new JProperty("PatchServer", Address),
				new JProperty("IsDefault", true),
				new JProperty("AppVersion", version),
				new JProperty("PatchVersion", patchVersion),
				new JProperty("IsLive", new JObject(new JProperty("IOS", true), new JProperty("AOS", true))),
				new JProperty("IsTest", false),
				new JProperty("Development", (bool?)settings["development"] ?? false),
				new JProperty("IsTimeMachine", false),
				new JProperty("IsLiveServer", true),
				new JProperty("IsNewVersionServer", false));
			return new JObject(new JProperty((string)settings["serverName"], server));
		}

		/// <summary>A g.php reply: Base64(IV || AES-256-CBC(key, zlib(UTF-8 json))), as README.md's wire format and StringCipher read it.</summary>
		public static string Encode(string json, string key)
		{
			byte[] zipped = Ionic.Zlib.ZlibStream.CompressString(json);
			using (Aes aes = Aes.Create())
			{
				byte[] keyBytes = new byte[32];
				byte[] raw = Encoding.UTF8.GetBytes(key);
				Array.Copy(raw, keyBytes, Math.Min(raw.Length, 32));
				aes.Key = keyBytes;
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(zipped, aes.IV, PaddingMode.PKCS7);
				byte[] all = new byte[16 + cipher.Length];
				aes.IV.CopyTo(all, 0);
				cipher.CopyTo(all, 16);
				return Convert.ToBase64String(all);
			}
		}

		private static NameValueCollection ReadForm(HttpListenerRequest request)
		{
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				return System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
			}
		}

		private static void Write(HttpListenerResponse response, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			response.ContentType = "text/plain; charset=utf-8";
			response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}

	public static class Program
	{
		/// <summary>Args: [settings.json] [name=value ...], e.g. account=account_named.json or port=5601.</summary>
		public static int Main(string[] args)
		{
			string settingsPath = args.Length > 0 && !args[0].Contains("=") ? args[0] : FindSettings();
			string[] overrides = Array.FindAll(args, a => a.Contains("="));
			Server server = new Server(settingsPath, overrides);
			server.Start();
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		/// <summary>settings.json beside the project: the first folder above the program that holds one.</summary>
		private static string FindSettings()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "settings.json");
				if (File.Exists(candidate))
				{
					return candidate;
				}
			}
			throw new FileNotFoundException("settings.json not found above " + AppContext.BaseDirectory);
		}
	}
}
