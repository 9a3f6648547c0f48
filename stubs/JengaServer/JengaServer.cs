// Stand-in for the Jenga game server (the PHP services under the server root that the online manager, friends list,
// leaderboard, chat filter and metrics call). An HttpListener on 127.0.0.1; state (accounts, games with their last move,
// stats, the random-match pool, leaderboards, the profanity list) in memory and, when a data file is given, in a JSON
// file written after each change. Replies are the comma-separated texts the client parses: "1,..." ok, "0,<error>".
// The request hash is not checked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public class JengaServer
{
	// Error codes of the client's OnlineMgrErrorCodes.
	const int AccountDoesNotExist = 1, AccountAlreadyExists = 2, UsernameAlreadyUsed = 3, EmailAddressAlreadyUsed = 4,
		ServerError = 5, InvalidPassword = 6, AppVersionOutdated = 7, UserMaxNumberGamesReached = 9, RandomMatchNotFound = 10,
		CanNotPlayYourself = 11;
	public const int MAX_ACTIVE_GAMES = 10, REFRESH_SECONDS = 30, WIN_XP = 100, LOSE_XP = 25, MOVE_XP = 10;
	static readonly string[] RankNames = { "Beginner", "Apprentice", "Stacker", "Builder", "Architect", "Engineer", "Master", "Grand Master" };
	static readonly int[] RankXP = { 0, 100, 300, 700, 1500, 3000, 6000, 12000 };
	static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	public class Account { public int Id, Wins, Losses, XP, ReportedRank; public string Name, Email, Device; }
	public class Game
	{
		public int Id, PlayerOne, PlayerTwo, Turn, Winner, TowerHeight, Moves, Nudges;	// Turn: user id, -1 = closed
		public bool NewChallenge, Random, NotifyTwo, Collapsed, Resigned, Declined;
		public DateTime Created, LastMove;
		public float GameTime;
		public string Message = string.Empty;
		public byte[] TowerData = new byte[0];
	}
	public class Score { public string Type, Device, Name; public int Value; public float Time; public DateTime When; }
	public class State
	{
		public int NextUserId = 1, NextGameId = 1, MetricPings;	// MetricPings: metricTest.php requests received
		public List<Account> Accounts = new List<Account>();
		public List<Game> Games = new List<Game>();
		public List<int> RandomPool = new List<int>();
		public List<Score> Scores = new List<Score>();
		public List<string> Profanity = new List<string> { "damn", "crap", "sh??t", "b*tch", "bastard" };
	}

	HttpListener listener;
	State state;
	string dataFile;
	bool changed;
	readonly object sync = new object();

	public int Port { get; private set; }

	public void Start(int port, string dataFile)
	{
		this.dataFile = dataFile;
		state = dataFile != null && File.Exists(dataFile) ? JsonSerializer.Deserialize<State>(File.ReadAllText(dataFile), Json) : new State();
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Port = port;
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Listen);
	}

	public void Stop()
	{
		HttpListener l = listener;
		listener = null;
		if (l != null) l.Close();
	}

	async Task Listen()
	{
		HttpListener l = listener;
		while (l != null && l.IsListening)
		{
			HttpListenerContext context;
			try { context = await l.GetContextAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Serve(context));
		}
	}

	void Serve(HttpListenerContext context)
	{
		byte[] reply;
		try
		{
			Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			Dictionary<string, string> form = ReadForm(context.Request, files);
			lock (sync)
			{
				reply = Handle(context.Request.Url.AbsolutePath.Trim('/'), form, files);
				if (changed && dataFile != null)
					File.WriteAllText(dataFile, JsonSerializer.Serialize(state, Json));
				changed = false;
			}
			if (reply == null) context.Response.StatusCode = 404;
		}
		catch (Exception e)
		{
			context.Response.StatusCode = 500;
			reply = Encoding.UTF8.GetBytes(e.Message);
		}
		try
		{
			context.Response.ContentType = "text/plain; charset=utf-8";
			if (reply != null) context.Response.OutputStream.Write(reply, 0, reply.Length);
			context.Response.Close();
		}
		catch (Exception) { }
	}

	byte[] Handle(string page, Dictionary<string, string> f, Dictionary<string, byte[]> files)
	{
		if (page == "getTowerData.php")
		{
			Game g = MyGame(f);
			return g == null ? null : g.TowerData;
		}
		string r;
		if (f.ContainsKey("protocolVersion") && Int(f, "protocolVersion") < 1) r = "0," + AppVersionOutdated;
		else switch (page)
		{
			case "profanity": r = string.Join("\r\n", state.Profanity); break;
			case "metricTest.php": state.MetricPings++; changed = true; r = "1"; break;
			case "connectToServer.php": r = Connect(f); break;
			case "checkUsernameAvailable.php": r = CheckName(f); break;
			case "registerAccount.php": r = Register(f); break;
			case "changeUsername.php": r = Rename(f); break;
			case "requestGamesID.php": r = GameIDs(f); break;
			case "gamesInformation.php": r = GamesInformation(f); break;
			case "getUsersStatisticsNewFormat.php": r = Statistics(f); break;
			case "getUserDetails.php": r = ById(Int(f, "searchUserID")) is Account a ? "1," + a.Name : "0," + AccountDoesNotExist; break;
			case "getUserIDsFromSocialIDs.php": r = "1,1," + string.Join("/", Str(f, "searchSocialIDs").Split('/').Select(id => "-1")); break;
			case "CheckRandomUserAvailable.php": r = CheckRandom(f); break;
			case "findRandomOpponent.php": r = FindRandom(f); break;
			case "findSpecifiedOpponent.php": r = FindUser(f); break;
			case "confirmOpponent.php": r = Confirm(f, false); break;
			case "createGame.php": r = Confirm(f, true); break;
			case "postTowerData.php": r = PostTowerData(f, files); break;
			case "resumeGame.php": r = Resume(f); break;
			case "acceptGame.php": r = Answer(f, false); break;
			case "declineGame.php": r = Answer(f, true); break;
			case "resignGame.php": r = Resign(f); break;
			case "nudgeOpponent.php": r = Nudge(f); break;
			case "closeGame.php": r = Close(f); break;
			case "getJengaLeaderboard.php": r = Leaderboard(f); break;
			default: r = null; break;
		}
		return r == null ? null : Encoding.UTF8.GetBytes(r);
	}

	// ---- accounts ----
	string Connect(Dictionary<string, string> f)
	{
		Account a = ByName(Str(f, "userName"));
		if (a == null) return "0," + AccountDoesNotExist;
		if (a.Device != Str(f, "encyptID")) return "0," + InvalidPassword;
		return "1," + a.Id + "," + (state.RandomPool.Contains(a.Id) ? 1 : 0);
	}

	// A free name answers AccountDoesNotExist; a taken one answers with up to three free names made from it.
	string CheckName(Dictionary<string, string> f)
	{
		string name = Str(f, "userName").Trim();
		Account a = ByName(name);
		if (a == null && name.Length > 0) return "0," + AccountDoesNotExist;
		List<string> suggestions = new List<string>();
		for (int i = 1; name.Length > 0 && suggestions.Count < 3; i++)
			if (ByName(name + i) == null) suggestions.Add(name + i);
		return "0," + (a != null && a.Device == Str(f, "encyptID") ? AccountAlreadyExists : UsernameAlreadyUsed) + "," + string.Join("/", suggestions);
	}

	string Register(Dictionary<string, string> f)
	{
		string name = Str(f, "userName").Trim(), email = Str(f, "userEmail").Trim();
		if (name.Length == 0) return "0," + UsernameAlreadyUsed;
		if (ByName(name) != null) return "0," + AccountAlreadyExists;
		if (EmailUsed(email, 0)) return "0," + EmailAddressAlreadyUsed;
		Account a = new Account { Id = state.NextUserId++, Name = name, Email = email, Device = Str(f, "encyptID") };
		state.Accounts.Add(a);
		changed = true;
		return "1," + a.Id;
	}

	string Rename(Dictionary<string, string> f)
	{
		Account a = ByName(Str(f, "currentUsername"));
		if (a == null) return "0," + AccountDoesNotExist;
		string name = Str(f, "nextUsername").Trim(), email = Str(f, "nextUserEmail").Trim();
		if (name.Length == 0) name = a.Name;
		Account other = ByName(name);
		if (other != null && other != a) return "0," + UsernameAlreadyUsed;
		if (EmailUsed(email, a.Id)) return "0," + EmailAddressAlreadyUsed;
		a.Name = name;
		a.Email = email;
		changed = true;
		return "1," + a.Name + "," + a.Email;
	}

	// ---- game lists and stats ----
	static int Category(Game g, int me) { return g.Turn == me ? 0 : g.Turn != -1 && g.Winner == 0 ? 1 : 2; }	// my turn, their turn, previous

	string GameIDs(Dictionary<string, string> f)
	{
		Account me = Me(f);
		if (me == null) return "0," + AccountDoesNotExist;
		List<Game> mine = state.Games.Where(g => g.PlayerOne == me.Id || g.PlayerTwo == me.Id).OrderByDescending(g => g.LastMove).ToList();
		IEnumerable<int> ids = Enumerable.Range(0, 3).SelectMany(c => mine.Where(g => Category(g, me.Id) == c).Take(MAX_ACTIVE_GAMES).Select(g => g.Id));
		return "1," + REFRESH_SECONDS + "," + string.Join("/", ids);
	}

	string GamesInformation(Dictionary<string, string> f)
	{
		Account me = Me(f);
		if (me == null) return "0," + AccountDoesNotExist;
		List<string> parts = new List<string>();
		foreach (string id in Str(f, "requestedGamesID").Split('/', StringSplitOptions.RemoveEmptyEntries))
		{
			Game g = GameOf(me, int.TryParse(id, out int gameID) ? gameID : -1);
			if (g == null) { parts.Add("0," + AccountDoesNotExist); continue; }
			bool notify = g.NotifyTwo && g.PlayerTwo == me.Id;	// told once to the player a random match found
			if (notify) { g.NotifyTwo = false; changed = true; }
			parts.Add(string.Join(",", 1, Date(g.Created), Date(g.LastMove), g.PlayerOne, g.PlayerTwo, g.Turn, g.NewChallenge ? 1 : 0,
				g.Winner, g.TowerHeight, ById(Other(g, me.Id)).Name, g.Random && g.Moves == 0 ? 1 : 0, notify ? 1 : 0,
				(int)(DateTime.UtcNow - g.LastMove).TotalSeconds, g.Collapsed ? 1 : 0));
		}
		return string.Join(",", parts);
	}

	string Statistics(Dictionary<string, string> f)
	{
		Account me = Me(f);
		if (me == null) return "0," + AccountDoesNotExist;
		List<string> records = new List<string>();
		foreach (string id in Str(f, "requestedUsersID").Split('|', StringSplitOptions.RemoveEmptyEntries))
		{
			Account a = ById(int.TryParse(id, out int userID) ? userID : -1);
			if (a == null) { records.Add("0|USERID=" + id); continue; }
			int rank = Array.FindLastIndex(RankXP, xp => a.XP >= xp), up = 0;
			if (a == me && rank > a.ReportedRank) { up = 1; a.ReportedRank = rank; changed = true; }
			records.Add("1|USERID=" + a.Id + "|WINS=" + a.Wins + "|LOSSES=" + a.Losses + "|RANK=" + RankNames[rank] + "|RANKVALUE=" + (rank + 1)
				+ "|USERXP=" + a.XP + "|PREVXP=" + RankXP[rank] + "|NEXTXP=" + (rank + 1 < RankXP.Length ? RankXP[rank + 1] : 0) + "|LEVELLED_UP=" + up);
		}
		return string.Join(",", records);
	}

	// ---- opponents and new games ----
	string CheckRandom(Dictionary<string, string> f)
	{
		Account a = state.RandomPool.Select(ById).FirstOrDefault(p => p != null && p.Device != Str(f, "encyptID"));
		return a == null ? "0," + RandomMatchNotFound : "1," + a.Id + "," + a.Name;
	}

	// A waiting player in the pool gets a new game with the searcher (whose turn it is); else the searcher waits in the pool.
	string FindRandom(Dictionary<string, string> f)
	{
		Account me = Me(f);
		if (me == null) return "0," + AccountDoesNotExist;
		if (Active(me.Id) >= MAX_ACTIVE_GAMES) return "0," + UserMaxNumberGamesReached;
		Account other = state.RandomPool.Select(ById).FirstOrDefault(p => p != null && p != me && Active(p.Id) < MAX_ACTIVE_GAMES);
		changed = true;
		if (other == null)
		{
			if (!state.RandomPool.Contains(me.Id)) state.RandomPool.Add(me.Id);
			return "1,0";
		}
		state.RandomPool.Remove(other.Id);
		state.RandomPool.Remove(me.Id);
		NewGame(me.Id, other.Id, true).NotifyTwo = true;
		return "1,1," + other.Id + "," + other.Name;
	}

	// Names match exactly, with or without the Game Center prefix; each result is id, name, active games.
	string FindUser(Dictionary<string, string> f)
	{
		Account me = Me(f);
		if (me == null) return "0," + AccountDoesNotExist;
		string name = Str(f, "searchUserName").Trim();
		List<Account> found = state.Accounts.Where(a => Same(a.Name, name) || Same(a.Name, "gc_" + name)).ToList();
		if (found.Remove(me) && found.Count == 0) return "0," + CanNotPlayYourself;
		if (found.Count == 0) return "0," + AccountDoesNotExist;
		return "1," + found.Count + string.Concat(found.Select(a => "," + a.Id + "," + a.Name + "," + Active(a.Id)));
	}

	string Confirm(Dictionary<string, string> f, bool create)
	{
		Account me = Me(f), other = ById(Int(f, "opponentID"));
		if (me == null || other == null) return "0," + AccountDoesNotExist;
		if (me == other) return "0," + CanNotPlayYourself;
		if (Active(me.Id) >= MAX_ACTIVE_GAMES || Active(other.Id) >= MAX_ACTIVE_GAMES) return "0," + UserMaxNumberGamesReached + "," + other.Name;
		if (create) return "1," + NewGame(me.Id, other.Id, Int(f, "randomGame") == 1).Id;
		return "1," + other.Id + "," + other.Name + "," + WIN_XP + "," + LOSE_XP + "," + MOVE_XP;
	}

	Game NewGame(int playerOne, int playerTwo, bool random)
	{
		Game g = new Game { Id = state.NextGameId++, PlayerOne = playerOne, PlayerTwo = playerTwo, Turn = playerOne, Random = random,
			NewChallenge = !random, Created = DateTime.UtcNow, LastMove = DateTime.UtcNow };
		state.Games.Add(g);
		changed = true;
		return g;
	}

	// ---- turns ----
	string PostTowerData(Dictionary<string, string> f, Dictionary<string, byte[]> files)
	{
		Account me = Me(f);
		Game g = MyGame(f);
		if (g == null) return "0," + AccountDoesNotExist;
		if (g.Turn != me.Id || g.Winner != 0) return "0," + ServerError;
		int other = Other(g, me.Id);
		g.TowerData = files.TryGetValue("towerData", out byte[] data) ? data : new byte[0];
		g.Message = Str(f, "message");
		g.TowerHeight = Int(f, "towerHeight");
		g.GameTime = float.TryParse(Str(f, "gameTime"), NumberStyles.Float, CultureInfo.InvariantCulture, out float t) ? t : 0f;
		g.Moves++;
		g.LastMove = DateTime.UtcNow;
		g.Turn = other;
		if (Int(f, "towerCollapsed") == 1)
		{
			g.Collapsed = true;
			Finish(g, other);
		}
		else me.XP += MOVE_XP;
		changed = true;
		return "1," + g.Id;
	}

	// 1,opponentID,opponentName,moves,towerHeight,gameTime,winnerXP,loserXP,moveXP,winnerID,collapsed,resigned,message
	string Resume(Dictionary<string, string> f)
	{
		Account me = Me(f);
		Game g = MyGame(f);
		if (g == null) return "0," + AccountDoesNotExist;
		if (g.Resigned && g.Winner == me.Id && g.Turn == me.Id) { g.Turn = -1; changed = true; }	// the winner has been told
		Account other = ById(Other(g, me.Id));
		return string.Join(",", 1, other.Id, other.Name, g.Moves, g.TowerHeight, g.GameTime.ToString(CultureInfo.InvariantCulture),
			WIN_XP, LOSE_XP, MOVE_XP, g.Winner, g.Collapsed ? 1 : 0, g.Resigned ? 1 : 0, g.Message);
	}

	string Answer(Dictionary<string, string> f, bool decline)
	{
		Account me = Me(f);
		Game g = MyGame(f);
		if (g == null || g.PlayerTwo != me.Id || !g.NewChallenge) return "0," + AccountDoesNotExist;
		g.NewChallenge = false;
		if (decline) { g.Declined = true; g.Turn = -1; }
		changed = true;
		return "1";
	}

	string Resign(Dictionary<string, string> f)
	{
		Account me = Me(f);
		Game g = MyGame(f);
		if (g == null || g.Winner != 0 || g.Turn == -1) return "0," + AccountDoesNotExist;
		int other = Other(g, me.Id);
		g.Resigned = true;
		g.NewChallenge = false;
		g.Turn = other;
		g.LastMove = DateTime.UtcNow;
		Finish(g, other);
		changed = true;
		return "1";
	}

	string Nudge(Dictionary<string, string> f)
	{
		Account me = Me(f);
		Game g = MyGame(f);
		if (g == null || g.Turn == me.Id || g.Turn == -1 || g.Winner != 0) return "0," + AccountDoesNotExist;
		g.Nudges++;
		changed = true;
		return "1";
	}

	// The winner has seen the end: the game moves to both players' history.
	string Close(Dictionary<string, string> f)
	{
		Account me = Me(f);
		Game g = MyGame(f);
		if (g == null || g.Winner != me.Id || g.Turn != me.Id) return "0," + AccountDoesNotExist;
		g.Turn = -1;
		changed = true;
		return "1";
	}

	void Finish(Game g, int winner)
	{
		Account w = ById(winner), l = ById(Other(g, winner));
		g.Winner = winner;
		w.Wins++;
		w.XP += WIN_XP;
		l.Losses++;
		l.XP += LOSE_XP;
	}

	// ---- leaderboards: type classic|arcade[weekly]; startIndex, endIndex (a count) ----
	string Leaderboard(Dictionary<string, string> f)
	{
		string type = Str(f, "type");
		bool weekly = type.EndsWith("weekly");
		string board = weekly ? type.Substring(0, type.Length - 6) : type;
		List<Score> rows = state.Scores.Where(s => s.Type == board && (!weekly || s.When > DateTime.UtcNow.AddDays(-7)))
			.OrderByDescending(s => s.Value).ThenBy(s => s.Time).ToList();
		int mine = rows.FindIndex(s => s.Device == Str(f, "deviceID"));
		StringBuilder sb = new StringBuilder(mine < 0 ? "1,0," : "1," + Row(rows, mine));
		int start = Math.Max(0, Int(f, "startIndex"));
		for (int i = start; i < rows.Count && i < start + Math.Max(0, Int(f, "endIndex")); i++)
			sb.Append(Row(rows, i));
		return sb.ToString();
	}

	static string Row(List<Score> rows, int i) { return (i + 1) + "," + rows[i].Name + "," + rows[i].Value + "," + rows[i].Time.ToString(CultureInfo.InvariantCulture) + ","; }

	// ---- helpers ----
	Account Me(Dictionary<string, string> f) { return ById(Int(f, "uniqueUserID")); }
	Account ById(int id) { return state.Accounts.Find(a => a.Id == id); }
	Account ByName(string name) { return state.Accounts.Find(a => Same(a.Name, name)); }
	Game GameOf(Account me, int gameID) { return me == null ? null : state.Games.Find(g => g.Id == gameID && (g.PlayerOne == me.Id || g.PlayerTwo == me.Id)); }
	Game MyGame(Dictionary<string, string> f) { return GameOf(Me(f), Int(f, "gameID")); }
	bool EmailUsed(string email, int owner) { return email.Length > 0 && state.Accounts.Any(a => a.Id != owner && Same(a.Email, email)); }
	int Active(int id) { return state.Games.Count(g => (g.PlayerOne == id || g.PlayerTwo == id) && g.Winner == 0 && g.Turn != -1); }
	static int Other(Game g, int id) { return g.PlayerOne == id ? g.PlayerTwo : g.PlayerOne; }
	static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
	static string Date(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
	static string Str(Dictionary<string, string> f, string key) { return f.TryGetValue(key, out string v) && v != null ? v : string.Empty; }
	static int Int(Dictionary<string, string> f, string key) { return int.TryParse(Str(f, key), out int i) ? i : -1; }

	// Query string plus a form-urlencoded or multipart body; multipart parts with a file name go to files.
	static Dictionary<string, string> ReadForm(HttpListenerRequest request, Dictionary<string, byte[]> files)
	{
		Dictionary<string, string> f = new Dictionary<string, string>();
		foreach (string key in request.QueryString.AllKeys)
			if (key != null) f[key] = request.QueryString[key];
		if (!request.HasEntityBody) return f;
		MemoryStream ms = new MemoryStream();
		request.InputStream.CopyTo(ms);
		byte[] body = ms.ToArray();
		Match boundary = Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)\"?");
		if (!boundary.Success)
		{
			foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				f[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return f;
		}
		byte[] separator = Encoding.ASCII.GetBytes("\r\n--" + boundary.Groups[1].Value);
		byte[] data = new byte[body.Length + 2];	// a leading CRLF makes every separator look the same
		data[0] = (byte)'\r';
		data[1] = (byte)'\n';
		body.CopyTo(data, 2);
		int pos = IndexOf(data, separator, 0);
		while (pos >= 0)
		{
			int start = pos + separator.Length + 2, next = IndexOf(data, separator, start);
			if (next < 0) break;
			int headEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
			string head = Encoding.UTF8.GetString(data, start, headEnd - start);
			byte[] content = data.Skip(headEnd + 4).Take(next - headEnd - 4).ToArray();
			string name = Regex.Match(head, "[;\\s]name=\"?([^\";\\r\\n]*)").Groups[1].Value;
			if (Regex.IsMatch(head, "[;\\s]filename=")) files[name] = content;
			else f[name] = Encoding.UTF8.GetString(content);
			pos = next;
		}
		return f;
	}

	static int IndexOf(byte[] data, byte[] pattern, int from)
	{
		for (int i = from; i <= data.Length - pattern.Length; i++)
		{
			int j = 0;
			while (j < pattern.Length && data[i + j] == pattern[j]) j++;
			if (j == pattern.Length) return i;
		}
		return -1;
	}
}
