/*
 * Starts a real GameServer.Server for each test, since xUnit constructs the class per test and
 * calls Dispose afterwards. The server gets a free loopback port, a database in its own temp
 * folder and one configured coupon. The tests talk to it with form posts. g.php replies are
 * decoded with the client's cipher and zlib code, using the default key until a login hands out a
 * new key. meta.php replies are plain JSON, and the files they name are fetched and checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Xunit;

public class GameServerTests : IDisposable
{
	/// <summary>
	/// The key g.php replies are read with until the login reply hands out LoginKey.
	/// </summary>
	private const string DefaultKey = "REPLACE_WITH_32_CHAR_DEFAULT_KEY";
	private readonly GameServer.Server server;
	private readonly HttpClient http = new HttpClient();
	private readonly string dbDir;

	public GameServerTests()
	{
		string root = AppContext.BaseDirectory;
		// Climbs from the test binary's folder to the folder holding Game.sln, where the stub
		// server's settings file lives.
		while (!File.Exists(Path.Combine(root, "Game.sln")))
		{
			root = Path.GetDirectoryName(root);
		}
		// Binding port 0 lets the system pick a free port. The probe releases it for the server,
		// and the number also names the temp database folder.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		dbDir = Path.Combine(Path.GetTempPath(), "gameserver-test-" + port);
		// Arguments given as name=value override the settings file. The coupons one is a JSON list
		// with one coupon.
		server = new GameServer.Server(Path.Combine(root, "stubs", "GameServer", "settings.json"), "port=" + port, "dbOutput=" + Path.Combine(dbDir, "csvdb.db"),
			"coupons=[{\"code\":\"SPRING\",\"title\":\"Spring\",\"kind\":2,\"objectId\":2,\"amount\":100}]");
		server.Start();
	}

	public void Dispose()
	{
		server.Stop();
		Directory.Delete(dbDir, true);
	}

	private string Post(string page, int protocol, string category, string action, string json)
	{
		var form = new FormUrlEncodedContent(new Dictionary<string, string> {
			{ "protocol", protocol.ToString() }, { "category", category }, { "action", action }, { "json", json } });
		// Blocks on the post and returns the raw reply body.
		return http.PostAsync(server.Address + "/" + page, form).Result.Content.ReadAsStringAsync().Result;
	}

	// The reply decoding of WWWGameRequest.DecodeReceived (steps 2-4), with the client's own StringCipher and Ionic.Zlib.
	private static JObject Decode(string body, string key)
	{
		byte[] zipped = VALMEBEX.Core.IO.StringCipher.AESDecrypt256(body, key);
		// The uncompressed text is split at '\x01', and only the part before it is parsed as JSON.
		return JObject.Parse(Ionic.Zlib.ZlibStream.UncompressString(zipped).Split('\x01')[0]);
	}

	private static uint Crc32(byte[] bytes)
	{
		uint crc = 0xFFFFFFFF;
		foreach (byte b in bytes)
		{
			crc ^= b;
			for (int i = 0; i < 8; i++)
			{
				// The standard reflected CRC-32: start value 0xFFFFFFFF, polynomial 0xEDB88320 and
				// a final inversion.
				crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
		}
		return ~crc;
	}

	[Fact]
	public void AuthAndLoginHandOutTheKeysTheNextRepliesAreReadWith()
	{
		JObject early = Decode(Post("g.php", 10001, "auth", "gamelogin", "{}"), DefaultKey);
		// Game login before auth login must fail with a nonzero S, while the reply is still
		// readable with the default key.
		Assert.NotEqual(0, (int)early["S"]);

		JObject auth = Decode(Post("g.php", 10000, "auth", "login", "{\"npsn\":\"77\",\"token\":\"t\"}"), DefaultKey);
		Assert.Equal(0, (int)auth["S"]);
		string key = (string)auth["Data"]["LoginKey"];
		Assert.Equal(32, key.Length);
		Assert.Equal(1001, (int)auth["Data"]["AccountNo"]);
		Assert.False((bool)auth["Data"]["isSignUp"]);

		// the nickname popup's signup only takes the name; the one with the starter team makes the account and names it
		Assert.Equal("", (string)Decode(Post("g.php", 10006, "auth", "signup", "{\"nickname\":\"Nova\",\"team\":0}"), key)["Data"]["Nickname"]);
		Assert.Equal("Nova", (string)Decode(Post("g.php", 10006, "auth", "signup", "{\"nickname\":\"Nova\",\"team\":2}"), key)["Data"]["Nickname"]);

		JObject login = Decode(Post("g.php", 10001, "auth", "gamelogin", "{}"), key);
		Assert.Equal(0, (int)login["S"]);
		Assert.Equal("Nova", (string)login["Data"]["Nickname"]);
		// Game login hands out yet another key, and every later reply is read with it.
		Assert.NotEqual(key, (string)login["LoginKey"]);
		key = (string)login["LoginKey"];

		JObject sync = Decode(Post("g.php", 10003, "auth", "sync", "{}"), key);
		// The starter team chosen at signup must give these three heroes at grade 5.
		Assert.Equal(new[] { 1001, 1003, 1004 }, sync["Data"]["HeroList"].Select(h => (int)h["HeroId"]));
		Assert.Equal(5, (int)sync["Data"]["HeroList"][0]["Grade"]);
		Assert.Equal(new[] { "PVE", "LEAGUE" }, sync["Data"]["TeamList"].Select(t => (string)t["Category"]));

		JObject again = Decode(Post("g.php", 10006, "auth", "signup", "{\"nickname\":\"Other\",\"team\":1}"), key);
		// A second signup on the same account must fail, with an error message in C.
		Assert.NotEqual(0, (int)again["S"]);
		Assert.NotNull(again["C"]["ErrorMsg"]);

		// a list setting given as name=value (coupons) is the list it names
		JObject coupon = Decode(Post("g.php", 130001, "event", "coupon", "{\"code\":\"spring\"}"), key);
		Assert.Equal("Spring", (string)coupon["Data"]["CouponTitle"]);
		Assert.Equal((int)sync["UserInfo"]["Cash"] + 100, (int)coupon["UserInfo"]["Cash"]);
	}

	[Fact]
	public void TheLoginDownloadsAreServed()
	{
		// The patch list for Android is served and holds no entries.
		PatchDescription patch = PatchDescription.Read(http.GetStringAsync(server.Address + "/p/p/EXID/patch-android.json").Result);
		Assert.NotNull(patch);
		Assert.Empty(patch.entries);

		JObject info = JObject.Parse(Post("meta.php", 10002, "meta", "info", "{\"locale\":\"default\"}"));
		byte[] db = http.GetByteArrayAsync((string)info["Data"]["RawDataURL"]).Result;
		// The CRC of the downloaded data must match the one the info reply gives as eight
		// lower-case hex digits.
		Assert.Equal(Crc32(db).ToString("x8"), (string)info["Data"]["RawDataCRC"]);
		JArray files = (JArray)info["Data"]["RawDataInfo"];
		Assert.NotEmpty(files);
		string numbers = string.Join(",", files.Select(f => (string)f["NO"]));
		JObject raw = JObject.Parse(Post("meta.php", 10002, "meta", "rawdata", "{\"l\":\"" + numbers + "\"}"));
		// Asking for every listed file number in one comma-separated request must return one entry
		// per file.
		Assert.Equal(files.Count, ((JArray)raw["Data"]["RawData"]).Count);
	}
}
