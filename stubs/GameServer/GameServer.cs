// Stand-in for the game's own server (the PHP endpoints that APIUtil calls): a loopback HTTP
// server that keeps registered players and saved scores in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
	public class Player
	{
		public string Id { get; internal set; }
		public string DeviceId { get; internal set; } = string.Empty;
		public string DeviceType { get; internal set; } = string.Empty;
		public string Language { get; internal set; } = string.Empty;
		public string FacebookId { get; internal set; } = string.Empty;
		public string Nickname { get; internal set; } = string.Empty;
		public string FirstName { get; internal set; } = string.Empty;
		public string LastName { get; internal set; } = string.Empty;
		public string Email { get; internal set; } = string.Empty;
		public string Gender { get; internal set; } = string.Empty;
		public string Image { get; internal set; } = string.Empty;

		internal Player Copy()
		{
			return (Player)MemberwiseClone();
		}
	}

	public class Score
	{
		public string PlayerId { get; }
		public int GameId { get; }
		public int Value { get; }
		public bool BiggerIsHigher { get; }

		public Score(string playerId, int gameId, int value, bool biggerIsHigher)
		{
			PlayerId = playerId;
			GameId = gameId;
			Value = value;
			BiggerIsHigher = biggerIsHigher;
		}
	}

	public class GameServer : IDisposable
	{
		// The result screen shows "--" as the player's rank once 10 friends come back, as the
		// list is cut there.
		const int FriendListSize = 10;

		readonly HttpListener listener;
		readonly Thread thread;
		readonly object sync = new object();
		readonly List<Player> players = new List<Player>();
		readonly List<Score> scores = new List<Score>();
		readonly Dictionary<int, bool> biggerIsHigherOfGame = new Dictionary<int, bool>();
		bool stopped;

		public int Port { get; }
		public string BaseUrl { get; }

		GameServer(HttpListener listener, int port)
		{
			this.listener = listener;
			Port = port;
			BaseUrl = "http://127.0.0.1:" + port + "/";
			thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public static GameServer Start()
		{
			for (int attempt = 0; ; attempt++)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try
				{
					listener.Start();
					return new GameServer(listener, port);
				}
				catch (HttpListenerException) when (attempt < 10)
				{
					listener.Close();
				}
			}
		}

		public IList<Player> Players
		{
			get { lock (sync) return players.Select(p => p.Copy()).ToList(); }
		}

		public IList<Score> Scores
		{
			get { lock (sync) return scores.ToList(); }
		}

		public void Stop()
		{
			lock (sync)
			{
				if (stopped)
					return;
				stopped = true;
			}
			listener.Close();
			if (Thread.CurrentThread != thread)
				thread.Join();
		}

		public void Dispose()
		{
			Stop();
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e);
					try
					{
						context.Response.StatusCode = 500;
						context.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			NameValueCollection fields = HttpUtility.ParseQueryString(request.Url.Query);
			if (request.HasEntityBody && request.ContentType != null
				&& request.ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
			{
				using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
					fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
			}

			object reply;
			lock (sync)
			{
				switch (request.Url.AbsolutePath.TrimStart('/'))
				{
					case "get_info.php": reply = GetInfo(fields); break;
					case "player_reg.php": reply = RegisterPlayer(fields); break;
					case "player_fb.php": reply = BindFacebook(fields); break;
					case "player_fb_unbind.php": reply = UnbindFacebook(fields); break;
					case "score_save.php": reply = SaveScore(fields); break;
					case "score_global_top.php": reply = GlobalTop(fields); break;
					case "score_global.php": reply = GlobalList(fields); break;
					case "score_friends.php": reply = FriendList(fields); break;
					default: Reply(context.Response, 404, new { error = "not found" }); return;
				}
			}
			if (reply == null)
				Reply(context.Response, 400, new { error = "missing or bad field" });
			else
				Reply(context.Response, 200, reply);
		}

		static void Reply(HttpListenerResponse response, int status, object body)
		{
			byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(body);
			response.StatusCode = status;
			response.ContentType = "application/json; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		object GetInfo(NameValueCollection fields)
		{
			int version, latest;
			int.TryParse(fields["ver"], out version);
			bool newer = int.TryParse(Environment.GetEnvironmentVariable("GAME_LATEST_VERSION"), out latest) && latest > version;
			return new { @new = newer ? 1 : 0, link = string.Empty, force = 0 };
		}

		object RegisterPlayer(NameValueCollection fields)
		{
			string deviceId = fields["d_id"];
			if (string.IsNullOrEmpty(deviceId))
				return null;
			Player player = players.FirstOrDefault(p => p.DeviceId == deviceId);
			bool isNew = player == null;
			if (isNew)
				player = AddPlayer(NextPlayerId());
			player.DeviceId = deviceId;
			player.DeviceType = fields["d_type"] ?? string.Empty;
			player.Language = fields["lang"] ?? string.Empty;
			return new { pid = player.Id, @new = isNew ? 1 : 0 };
		}

		// pid is empty unless the Facebook account already belongs to another player, whose id the
		// device then takes over.
		object BindFacebook(NameValueCollection fields)
		{
			string playerId = fields["pid"];
			string facebookId = fields["fbid"];
			if (string.IsNullOrEmpty(playerId) || string.IsNullOrEmpty(facebookId))
				return null;
			Player owner = players.FirstOrDefault(p => p.FacebookId == facebookId && p.Id != playerId);
			Player player = owner ?? FindOrAddPlayer(playerId);
			player.FacebookId = facebookId;
			player.Nickname = fields["nickname"] ?? string.Empty;
			player.FirstName = fields["first_name"] ?? string.Empty;
			player.LastName = fields["last_name"] ?? string.Empty;
			player.Email = fields["email"] ?? string.Empty;
			player.Gender = fields["gender"] ?? string.Empty;
			player.Image = fields["image"] ?? string.Empty;
			return new { pid = owner != null ? owner.Id : string.Empty };
		}

		object UnbindFacebook(NameValueCollection fields)
		{
			string playerId = fields["pid"];
			if (string.IsNullOrEmpty(playerId))
				return null;
			Player player = players.FirstOrDefault(p => p.Id == playerId);
			if (player != null)
				player.FacebookId = string.Empty;
			return new { pid = playerId };
		}

		object SaveScore(NameValueCollection fields)
		{
			string playerId = fields["pid"];
			int gameId, value;
			if (string.IsNullOrEmpty(playerId) || !int.TryParse(fields["game_id"], out gameId) || !int.TryParse(fields["score"], out value))
				return null;
			FindOrAddPlayer(playerId);
			bool biggerIsHigher = BiggerIsHigher(fields, gameId);
			biggerIsHigherOfGame[gameId] = biggerIsHigher;
			scores.Add(new Score(playerId, gameId, value, biggerIsHigher));
			return Ranking(gameId, biggerIsHigher, null).First();
		}

		object GlobalTop(NameValueCollection fields)
		{
			int gameId;
			if (!int.TryParse(fields["game_id"], out gameId))
				return null;
			return Ranking(gameId, BiggerIsHigher(fields, gameId), null).FirstOrDefault() ?? (object)new { };
		}

		object GlobalList(NameValueCollection fields)
		{
			int gameId;
			if (!int.TryParse(fields["game_id"], out gameId))
				return null;
			return Ranking(gameId, BiggerIsHigher(fields, gameId), null).ToList();
		}

		// fd_list holds social ids wrapped in underscores, comma separated: "_12_,_sw34_".
		object FriendList(NameValueCollection fields)
		{
			int gameId;
			if (!int.TryParse(fields["game_id"], out gameId) || fields["fd_list"] == null)
				return null;
			HashSet<string> friendIds = new HashSet<string>();
			foreach (string item in fields["fd_list"].Split(','))
			{
				string id = item.Trim();
				if (id.Length >= 2 && id.StartsWith("_") && id.EndsWith("_"))
					id = id.Substring(1, id.Length - 2);
				if (id != string.Empty)
					friendIds.Add(id);
			}
			return Ranking(gameId, BiggerIsHigher(fields, gameId), friendIds).Take(FriendListSize).ToList();
		}

		bool BiggerIsHigher(NameValueCollection fields, int gameId)
		{
			string value = fields["bigger_higher"];
			if (value != null)
				return value.Trim() != "0";
			bool remembered;
			return !biggerIsHigherOfGame.TryGetValue(gameId, out remembered) || remembered;
		}

		// Each player's best score in the game, best first; on equal scores the player who scored
		// first comes first.
		IEnumerable<RankRow> Ranking(int gameId, bool biggerIsHigher, HashSet<string> facebookIds)
		{
			List<Score> best = new List<Score>();
			foreach (Score score in scores.Where(s => s.GameId == gameId))
			{
				int i = best.FindIndex(s => s.PlayerId == score.PlayerId);
				if (i < 0)
					best.Add(score);
				else if (biggerIsHigher ? score.Value > best[i].Value : score.Value < best[i].Value)
					best[i] = score;
			}
			IEnumerable<Score> bests = biggerIsHigher ? best.OrderByDescending(s => s.Value) : best.OrderBy(s => s.Value);
			foreach (Score score in bests)
			{
				Player player = players.First(p => p.Id == score.PlayerId);
				if (facebookIds == null || facebookIds.Contains(player.FacebookId))
					yield return new RankRow(player, score.Value);
			}
		}

		Player FindOrAddPlayer(string playerId)
		{
			// An id from an earlier run of the stand-in (kept in the device's prefs) is taken on.
			return players.FirstOrDefault(p => p.Id == playerId) ?? AddPlayer(playerId);
		}

		Player AddPlayer(string playerId)
		{
			Player player = new Player { Id = playerId };
			players.Add(player);
			return player;
		}

		string NextPlayerId()
		{
			int next = 1;
			foreach (Player player in players)
			{
				int id;
				if (int.TryParse(player.Id, out id) && id >= next)
					next = id + 1;
			}
			return next.ToString();
		}

		class RankRow
		{
			public string id { get; }
			public string fb_id { get; }
			public string nickname { get; }
			public int score { get; }
			public string image { get; }

			public RankRow(Player player, int score)
			{
				id = player.Id;
				fb_id = player.FacebookId;
				nickname = player.Nickname;
				this.score = score;
				image = player.Image;
			}
		}
	}
}
