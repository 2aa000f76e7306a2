// Stand-in for the game platform's web API server (a game's server, not rebuilt): a plain in-memory
// server on loopback that answers each route the client calls, in the shapes its parsers read, and
// keeps what is posted so that later answers follow from it. It starts from seed.json, checks no
// signatures, and answers every purchase unpaid unless a test sets BillingPaid.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

public sealed class PlatformServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();
	private readonly JsonObject db;
	private readonly HashSet<string> tokens = new HashSet<string>();
	private int? sessionUser;
	private int nextId = 100;

	/// <summary>Billing: a purchase is paid only when a test sets this.</summary>
	public bool BillingPaid { get; set; }
	public string BaseUrl { get; }
	public string ApiUrl { get { return BaseUrl + "api/"; } }
	public JsonObject Seed { get { return db; } }

	public PlatformServer() : this(Path.Combine(AppContext.BaseDirectory, "seed.json")) { }

	public PlatformServer(string seedFile)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		BaseUrl = "http://127.0.0.1:" + port + "/";
		db = JsonNode.Parse(File.ReadAllText(seedFile).Replace("{base}", BaseUrl)).AsObject();
		listener.Prefixes.Add(BaseUrl);
		listener.Start();
		Task.Run(Serve);
	}

	/// <summary>The web page that hosts the game has its player signed in.</summary>
	public void OpenPageSession() { sessionUser = (int)db["pageUserId"]; }

	public void Dispose() { listener.Close(); }

	private async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			lock (db) Answer(context);
		}
	}

	private void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath.Trim('/');
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		NameValueCollection args = HttpUtility.ParseQueryString(context.Request.Url.Query);
		args.Add(HttpUtility.ParseQueryString(body));
		byte[] bytes;
		string type = "application/json";
		int status = 200;
		if (path.StartsWith("api/ip/resolve/hostname/"))
		{
			bytes = Encoding.UTF8.GetBytes("127.0.0.1");
			type = "text/plain";
		}
		else if (path.StartsWith("images/"))
		{
			bytes = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' };
			type = "image/png";
		}
		else
		{
			string route = string.Join("/", path.Split('/').Skip(2));
			JsonObject answer;
			try { answer = new JsonObject { ["success"] = true, ["result"] = Route(route, args) }; }
			catch (KeyNotFoundException) { answer = null; status = 404; }
			catch (ApiError e) { answer = new JsonObject { ["success"] = false, ["error"] = e.Message }; }
			bytes = Encoding.UTF8.GetBytes(answer?.ToJsonString() ?? "Not found");
		}
		context.Response.StatusCode = status;
		context.Response.ContentType = type;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	private sealed class ApiError : Exception { public ApiError(string message) : base(message) { } }

	private JsonNode Route(string route, NameValueCollection a)
	{
		switch (route)
		{
			case "session/sign-in":
				JsonNode account = List("accounts").FirstOrDefault(x => (string)x["username"] == a["username"] && (string)x["password"] == a["password"])
					?? throw new ApiError("Wrong username or password");
				sessionUser = (int)account["userId"];
				return new JsonObject { ["userId"] = sessionUser };
			case "profiles/get-user-profile":
				return Profile(a["userId"] != null ? Int(a, "userId") : Me());
			case "friends/get-app-friends":
				return new JsonArray(AppFriends(Me()).Select(id => Profile(id)).ToArray());
			case "friends/get-all-friends":
				return new JsonArray(List("socialFriends", Me()).Select(f => (JsonNode)new JsonObject { ["platformProfile"] = f.DeepClone() }).ToArray());
			case "leaderboard/get-leaderboard-info":
				JsonObject info = Leaderboard(a).DeepClone().AsObject();
				info.Remove("entries");
				return info;
			case "leaderboard/get-top-scores":
				return new JsonArray(Ranked(a).Skip(Int(a, "offset")).Take(Int(a, "size")).ToArray());
			case "leaderboard/get-user-leaderboard":
				List<JsonNode> ranked = Ranked(a);
				int at = ranked.FindIndex(e => (int)e["profile"]["userId"] == Int(a, "userId"));
				if (at < 0) throw new ApiError("No score for user " + a["userId"]);
				int from = Math.Max(0, at - Int(a, "pageUp"));
				return new JsonArray(ranked.Skip(from).Take(at - from + 1 + Int(a, "pageDown")).ToArray());
			case "leaderboard/get-user-record":
				return Ranked(a).FirstOrDefault(e => (int)e["profile"]["userId"] == Int(a, "userId"))
					?? throw new ApiError("No score for user " + a["userId"]);
			case "leaderboard/post-score":
				Leaderboard(a)["entries"].AsArray().Add(new JsonObject
				{
					["userId"] = Me(), ["score"] = Int(a, "score"), ["val1"] = a["val1"] ?? "", ["val2"] = a["val2"] ?? "",
					["val3"] = a["val3"] ?? "", ["date"] = DateTime.UtcNow.ToString("s")
				});
				return 1;
			case "achievements/get-game-achievements":
				return db["achievements"].DeepClone();
			case "achievements/get-user-achievements":
				return new JsonArray(List("awarded", a["userId"] != null ? Int(a, "userId") : Me())
					.Select(x => Achievement((int)x["id"], (string)x["date"])).ToArray());
			case "achievements/award":
				int achievementId = Int(a, "achievementId");
				JsonNode awarded = Achievement(achievementId, DateTime.UtcNow.ToString("s"));
				if (!List("awarded", Me()).Any(x => (int)x["id"] == achievementId))
					Table("awarded", Me()).Add(new JsonObject { ["id"] = achievementId, ["date"] = awarded["date"].GetValue<string>() });
				return awarded;
			case "achievements/unaward":
				Achievement(Int(a, "achievementId"), null);
				JsonArray mine = Table("awarded", Me());
				foreach (JsonNode x in mine.Where(x => (int)x["id"] == Int(a, "achievementId")).ToList()) mine.Remove(x);
				return new JsonObject { ["id"] = Int(a, "achievementId") };
			case "datastore/save-user-data":
				db["data"][Key(a)] = a["data"];
				return 1;
			case "datastore/get-user-data":
				return (string)db["data"][Key(a)] ?? "";
			case "datastore/clear":
				return db["data"].AsObject().Remove(Key(a)) ? 1 : 0;
			case "transaction-token/generate":
				string token = Guid.NewGuid().ToString("N");
				tokens.Add(token);
				return new JsonObject { ["token"] = token, ["expires"] = Int(a, "expiry") };
		}
		if (!tokens.Remove(a["_token"] ?? "")) throw new ApiError("Invalid or used transaction token");
		switch (route)
		{
			case "locker/add":
				return AddToLocker(Int(a, "lockerId"), Int(a, "itemId"), Int(a, "quantity"));
			case "locker/remove":
				TakeFromLocker(Int(a, "lockerId"), Int(a, "slotId"), Int(a, "quantity"));
				return 1;
			case "locker/list":
				JsonNode locker = Find("lockers", "lockerId", Int(a, "lockerId"));
				return new JsonArray(locker["slots"].AsArray().Select(s => (JsonNode)new JsonObject
				{
					["userId"] = (int)locker["userId"], ["slotId"] = (int)s["slotId"], ["quantity"] = (int)s["quantity"],
					["item"] = new JsonObject { ["item"] = Find("items", "itemId", (int)s["itemId"]).DeepClone() }
				}).ToArray());
			case "locker/transfer":
				JsonNode to = Find("lockers", "lockerId", Int(a, "toLockerId"));
				if (a["toUserId"] != null && (int)to["userId"] != Int(a, "toUserId")) throw new ApiError("Locker " + a["toLockerId"] + " is not that user's");
				return AddToLocker((int)to["lockerId"], TakeFromLocker(Int(a, "lockerId"), Int(a, "slotId"), Int(a, "quantity")), Int(a, "quantity"));
			case "storefront/list":
				return new JsonArray(List("stores").Where(s => (int)s["storeId"] == Int(a, "storeId")).SelectMany(s => s["items"].AsArray())
					.Select(id => (JsonNode)new JsonObject { ["item"] = Find("items", "itemId", (int)id).DeepClone() }).ToArray());
			case "storefront/buy":
				if (!BillingPaid) return 0;
				Pay(Int(a, "walletId"), -(int)Find("items", "itemId", Int(a, "itemId"))["price"] * Int(a, "quantity"));
				AddToLocker(Int(a, "lockerId"), Int(a, "itemId"), Int(a, "quantity"));
				return 1;
			case "wallet/balance":
				return (int)Find("wallets", "walletId", Int(a, "walletId"))["balance"];
			case "wallet/debit":
				return Pay(Int(a, "walletId"), -Int(a, "amount")).ToString();
			case "wallet/credit":
				return Pay(Int(a, "walletId"), Int(a, "amount")).ToString();
			case "wallet/transfer":
				JsonNode toWallet = List("wallets").FirstOrDefault(w => (int)w["userId"] == Int(a, "toUserId")) ?? throw new ApiError("User " + a["toUserId"] + " has no wallet");
				int left = Pay(Int(a, "walletId"), -Int(a, "amount"));
				Pay((int)toWallet["walletId"], Int(a, "amount"));
				return left.ToString();
		}
		throw new KeyNotFoundException(route);
	}

	private static int Int(NameValueCollection a, string name)
	{
		return int.TryParse(a[name], out int value) ? value : throw new ApiError("Missing or bad " + name);
	}

	private int Me() { return sessionUser ?? throw new ApiError("Not signed in"); }
	private string Key(NameValueCollection a) { return (a["userId"] != null ? Int(a, "userId") : Me()).ToString(); }
	private IEnumerable<JsonNode> List(string name) { return db[name].AsArray(); }
	private IEnumerable<JsonNode> List(string table, int userId) { return (IEnumerable<JsonNode>)db[table][userId.ToString()]?.AsArray() ?? new JsonNode[0]; }

	private JsonArray Table(string table, int userId)
	{
		JsonObject byUser = db[table].AsObject();
		if (byUser[userId.ToString()] == null) byUser[userId.ToString()] = new JsonArray();
		return byUser[userId.ToString()].AsArray();
	}

	private JsonNode Find(string table, string key, int id)
	{
		return List(table).FirstOrDefault(x => (int)x[key] == id) ?? throw new ApiError("No such " + key + " " + id);
	}

	private JsonNode Profile(int userId) { return Find("users", "userId", userId).DeepClone(); }
	private IEnumerable<int> AppFriends(int userId) { return List("appFriends", userId).Select(id => (int)id); }
	private JsonNode Leaderboard(NameValueCollection a) { return Find("leaderboards", "leaderboardId", Int(a, "leaderboardId")); }

	private JsonNode Achievement(int id, string date)
	{
		JsonNode achievement = Find("achievements", "id", id).DeepClone();
		achievement["date"] = date;
		return achievement;
	}

	/// <summary>The board's entries best first, each with its rank and its player's profile; with
	/// friends=True only the signed-in player's and their app friends'.</summary>
	private List<JsonNode> Ranked(NameValueCollection a)
	{
		JsonNode board = Leaderboard(a);
		IEnumerable<JsonNode> entries = board["entries"].AsArray();
		if (a["friends"] == "True")
		{
			HashSet<int> circle = new HashSet<int>(AppFriends(Me())) { Me() };
			entries = entries.Where(e => circle.Contains((int)e["userId"]));
		}
		entries = (string)board["orderDirection"] == "ASC" ? entries.OrderBy(e => (int)e["score"]) : entries.OrderByDescending(e => (int)e["score"]);
		return entries.Select((e, i) => (JsonNode)new JsonObject
		{
			["profile"] = Profile((int)e["userId"]), ["score"] = (int)e["score"], ["val1"] = (string)e["val1"],
			["val2"] = (string)e["val2"], ["val3"] = (string)e["val3"], ["rank"] = i + 1, ["date"] = (string)e["date"]
		}).ToList();
	}

	private int AddToLocker(int lockerId, int itemId, int quantity)
	{
		Find("items", "itemId", itemId);
		JsonObject slot = new JsonObject { ["slotId"] = nextId++, ["itemId"] = itemId, ["quantity"] = quantity };
		Find("lockers", "lockerId", lockerId)["slots"].AsArray().Add(slot);
		return (int)slot["slotId"];
	}

	/// <summary>Takes a quantity out of a slot, emptying it when none is left; gives the slot's item.</summary>
	private int TakeFromLocker(int lockerId, int slotId, int quantity)
	{
		JsonArray slots = Find("lockers", "lockerId", lockerId)["slots"].AsArray();
		JsonNode slot = slots.FirstOrDefault(s => (int)s["slotId"] == slotId) ?? throw new ApiError("No slot " + slotId + " in locker " + lockerId);
		int left = (int)slot["quantity"] - quantity;
		if (quantity < 1 || left < 0) throw new ApiError("Not enough items in slot " + slotId);
		if (left == 0) slots.Remove(slot);
		else slot["quantity"] = left;
		return (int)slot["itemId"];
	}

	private int Pay(int walletId, int amount)
	{
		JsonNode wallet = Find("wallets", "walletId", walletId);
		int balance = (int)wallet["balance"] + amount;
		if (balance < 0) throw new ApiError("Insufficient funds in wallet " + walletId);
		wallet["balance"] = balance;
		return balance;
	}
}
