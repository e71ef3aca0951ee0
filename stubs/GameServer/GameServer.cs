// Stands in for the game's own server (database_main.php, DatabaseHandler's requests) and the two time servers
// (time_in_sec.php): an HTTP listener on 127.0.0.1 that keeps players, scores, friends and redeemed codes in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class GameServer : IDisposable
{
	// Settings: the codes RedeemCode grants (code -> coins, money; read from RedeemCodes.txt beside the assembly), and the
	// country given to new players (a real server would locate them by address).
	readonly Dictionary<string, (int coins, int money)> redeemCodes = new Dictionary<string, (int, int)>(StringComparer.OrdinalIgnoreCase);
	const string Country = "us";

	public readonly int port;
	readonly HttpListener listener = new HttpListener();
	readonly List<Player> players = new List<Player>();

	class Player
	{
		public int pid, score, character;
		public string secret, name, country, fbid = "", gcid = "";
		public HashSet<string> friendIds = new HashSet<string>(), redeemed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
	}

	// Starts listening on a free port of 127.0.0.1.
	public GameServer()
	{
		foreach (string line in System.IO.File.ReadAllLines(System.IO.Path.Combine(AppContext.BaseDirectory, "RedeemCodes.txt")))
		{
			string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 3 && !line.StartsWith("#"))
				redeemCodes[parts[0]] = (int.Parse(parts[1]), int.Parse(parts[2]));
		}
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public void Dispose()
	{
		listener.Close();
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			string reply;
			if (context.Request.Url.AbsolutePath.EndsWith("time_in_sec.php"))
				reply = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			else
			{
				string body;
				using (var reader = new System.IO.StreamReader(context.Request.InputStream))
					body = reader.ReadToEnd();
				var form = HttpUtility.ParseQueryString(body);
				lock (players)
					reply = Answer(form);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "text/plain";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	// One request of DatabaseHandler (requestID = its RequestType), answered as `key:value` pairs joined by `;`.
	string Answer(System.Collections.Specialized.NameValueCollection form)
	{
		int request, pid;
		int.TryParse(form["requestID"], out request);
		int.TryParse(form["pid"], out pid);
		Player player = players.FirstOrDefault(p => p.pid == pid);
		if (request == 0)
		{
			if (player == null)
			{
				player = new Player { pid = players.Count + 1, secret = Guid.NewGuid().ToString("N"), country = Country };
				player.name = "Hunter" + player.pid;
				players.Add(player);
				Update(player, form);
				return Pairs("pid", player.pid, "secret", player.secret, "status", "success", "playername", player.name, "country", player.country);
			}
			if (player.secret != form["secret"])
				return Pairs("status", "login_failed");
			Update(player, form);
			return Pairs("status", "success", "playername", player.name, "country", player.country);
		}
		if (player == null || player.secret != form["secret"])
			return request == 1 ? Pairs("updateNameStatus", "failed") : request == 2 ? Pairs("updateLeaderboardStatus", "failed") : "";
		Update(player, form);
		switch (request)
		{
			case 1:
				string name = (form["playerName"] ?? "").Trim();
				if (name.Length == 0 || name.Length > 15 || name.IndexOfAny(new[] { ':', ';' }) >= 0)
					return Pairs("updateNameStatus", "notvalid");
				if (players.Any(p => p != player && string.Equals(p.name, name, StringComparison.OrdinalIgnoreCase)))
					return Pairs("updateNameStatus", "failed");
				player.name = name;
				return Pairs("updateNameStatus", "success", "nickname", name);
			case 2:
				int score;
				if (!int.TryParse(form["score"], out score))
					return Pairs("updateLeaderboardStatus", "failed");
				player.score = Math.Max(player.score, score);
				return Pairs("updateLeaderboardStatus", "success");
			case 3:
				var friendIds = new HashSet<string>(player.friendIds);
				foreach (string id in (form["fb_friends"] ?? "").Split(','))
					if (id.Trim().Length > 0) friendIds.Add(id.Trim());
				var sb = new StringBuilder();
				Rows(sb, "", player, players);
				Rows(sb, "L", player, players.Where(p => p.country == player.country));
				Rows(sb, "F", player, players.Where(p => p == player || friendIds.Contains(p.fbid) || friendIds.Contains(p.gcid)));
				return sb.ToString();
			case 4:
				(int coins, int money) reward;
				string code = form["code"] ?? "";
				if (!redeemCodes.TryGetValue(code, out reward) || !player.redeemed.Add(code))
					return Pairs("rewardCoins", 0, "rewardMoney", 0);
				return Pairs("rewardCoins", reward.coins, "rewardMoney", reward.money);
			case 5:
			case 6:
				foreach (string key in form.AllKeys)
					if (key != null && (key.StartsWith("gamecenter_ids[") || key.StartsWith("facebook_ids[")) && form[key].Length > 0)
						player.friendIds.Add(form[key]);
				return Pairs("status", "success");
		}
		return "";
	}

	// What every request carries about the player.
	static void Update(Player player, System.Collections.Specialized.NameValueCollection form)
	{
		player.fbid = form["fbid"] ?? player.fbid;
		player.gcid = form["gcid"] ?? player.gcid;
		int.TryParse(form["character"], out player.character);
	}

	// The rows of players with a score and the asking player's own, best first, ranked, keyed as RequestLeaderboard reads
	// them (prefix + field + index).
	static void Rows(StringBuilder sb, string prefix, Player asking, IEnumerable<Player> rows)
	{
		int index = 0;
		foreach (Player p in rows.Where(p => p.score > 0 || p == asking).OrderByDescending(p => p.score).ThenBy(p => p.pid))
		{
			sb.Append(Pairs(prefix + "name" + index, p.name, prefix + "playerid" + index, p.pid, prefix + "characterid" + index, p.character,
				prefix + "score" + index, p.score, prefix + "rank" + index, index + 1, prefix + "country" + index, p.country));
			if (prefix == "F")
				sb.Append(Pairs("Ffbid" + index, p.fbid));
			index++;
		}
	}

	static string Pairs(params object[] keysAndValues)
	{
		var sb = new StringBuilder();
		for (int i = 0; i < keysAndValues.Length; i += 2)
			sb.Append(keysAndValues[i]).Append(':').Append(keysAndValues[i + 1]).Append(';');
		return sb.ToString();
	}
}
