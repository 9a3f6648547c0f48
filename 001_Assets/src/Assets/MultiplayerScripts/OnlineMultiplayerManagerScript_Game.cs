using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Steps of the periodic game list refresh; ForceGameRefresh only arms the timer while this is
/// IDLE, so a refresh in progress is never restarted.
/// </summary>
public enum OnlineMgrGameUpdateState
{
	IDLE,
	UPDATINGGAMEID,
	UPDATINGGAMEINFO,
	UPDATINGPLAYERSINFO,
	FINALISEGAMEINFO
}

// The online manager's own part: sign-in and registration, opponents, the turn upload and download, the game lists and
// user getters, notices and errors. Requests go to SysInfoLibPlugin's server root; replies are "1,..." or "0,<error>".
public partial class OnlineMultiplayerManagerScript : MonoBehaviour
{
	/// <summary>
	/// Each list's game array and updateGameIDs (3 times this) are sized from this in Awake;
	/// changing it later does not resize them.
	/// </summary>
	public int MAX_ACTIVE_ONLINE_GAMES = 10;
	public GameObject clientGameObject;
	public TaskManagerScript taskMgrScript;
	public OnlineGamesInformation userOnlineGames;
	public GameUpdateInformation tempOnlineGamesInformation;
	public OnlineMgrState onlineCurrentState;
	public OnlineMgrGameUpdateState onlineCurrentGameUpdateState;
	public WWW pGameUpdateWWW;
	public int[] updateGameIDs;
	public float gameRefreshTimer;
	public float gameRefreshAfterValue = 30f;
	public string requestedUsersIDString;
	public bool renameInProgress;
	public bool onlineOpponentFoundInDB;
	public bool onlineFindOpponentFailed;

	private OnlineMgrErrorCodes onlineError;
	private OnlineMgrState failedState;
	/// <summary>
	/// Kept after a "0,&lt;error&gt;" reply so callers can still read its fields, such as suggested
	/// names or the opponent's name; null after a transport error or a bad header.
	/// </summary>
	private string[] lastReply;
	private string[] suggestedUsernames = new string[0];
	private string[] searchResults = new string[0];	// id, name, active games of each user found
	private bool registrationInProgress;
	private bool newChallengeProcessed;
	private bool gameWasResigned;
	private bool loadResumingGameTower;
	private bool autoCreateGameForNewUser;
	private int autoChallengeOpponent;
	/// <summary>
	/// Game ids only ever added here during the session, so a win notice shows once per game.
	/// </summary>
	private List<int> gamesNotifiedOfWin = new List<int>();
	private List<int> gamesNudged = new List<int>();
	private List<PushStackEntry> pendingNotices = new List<PushStackEntry>();

	/// <summary>
	/// The three lists are indexed by (int)OnlineGameType. The user id stays -1 until Connect or
	/// RegisterAccount sets it.
	/// </summary>
	public virtual void Awake()
	{
		userOnlineGames = new OnlineGamesInformation();
		userOnlineGames.m_numberGames = new int[3];
		userOnlineGames.m_gamesList = NewGameLists();
		userOnlineGames.m_uniqueUserID = -1;
		userOnlineGames.ClearCurrentGameInformation();
		tempOnlineGamesInformation = new GameUpdateInformation();
		tempOnlineGamesInformation.m_numberGames = new int[3];
		tempOnlineGamesInformation.m_gamesList = NewGameLists();
		updateGameIDs = new int[3 * MAX_ACTIVE_ONLINE_GAMES];
	}

	private OnlineGameList[] NewGameLists()
	{
		OnlineGameList[] lists = new OnlineGameList[3];
		for (int i = 0; i < 3; i++)
		{
			lists[i] = new OnlineGameList();
			lists[i].m_games = new OnlineGame[MAX_ACTIVE_ONLINE_GAMES];
		}
		return lists;
	}

	public virtual void Update()
	{
		// Looked up again each frame until found; the ResumeGame and End cases below use it.
		if (!taskMgrScript)
			taskMgrScript = (TaskManagerScript)GetComponent(typeof(TaskManagerScript));
		// The list refresh only runs once Connect has succeeded; HandleReturnedError clears the
		// flag on an outdated app or maintenance, which stops it.
		if (userOnlineGames.m_successfullyOnline)
			HandleGameUpdates();
		switch (onlineCurrentState)
		{
		// Run drops the state to Offline first, so each request starts once and not on every
		// frame.
		case OnlineMgrState.CheckRandomOpponentAvailable:
			Run(OnlineCheckRandomOpponentAvailable());
			break;
		case OnlineMgrState.FindRandomOpponent:
			Run(FindRandomOpponent());
			break;
		case OnlineMgrState.StartNewAgainstUser:
			Run(ConfirmOpponent());
			break;
		case OnlineMgrState.ResumeGame:
			onlineCurrentState = OnlineMgrState.Offline;
			taskMgrScript.ResetRecentlyUnlockedItem();
			StartCoroutine(taskMgrScript.StartTutorialScene());
			break;
		case OnlineMgrState.ResumeTowerLoaded:
			// A completed game goes to ResumeWatchGameOver, which SetGameOver then advances to
			// ResumeWatchGameOverDone.
			onlineCurrentState = userOnlineGames.m_gameCompleted ? OnlineMgrState.ResumeWatchGameOver : OnlineMgrState.Offline;
			break;
		case OnlineMgrState.Process:	// the turn is over; the player's message (or "") decides when it is sent
			// Null means the player has not answered yet and the check repeats each frame; an
			// empty message counts as answered. SaveMove must write data.twr before PostTowerData
			// reads it.
			if (userOnlineGames.m_currentGameMessage != null)
			{
				MoveRecorder.SaveMove("data.twr");
				// A new game needs an id from CreateGame first; CreateGame moves on to
				// PostTowerData itself on success.
				onlineCurrentState = userOnlineGames.m_createNewGame ? OnlineMgrState.CreateGame : OnlineMgrState.PostTowerData;
			}
			break;
		case OnlineMgrState.CreateGame:
			// The wait state is set before the coroutine starts so the next frame cannot start a
			// second request.
			onlineCurrentState = OnlineMgrState.WaitCreateGameCompleted;
			StartCoroutine(CreateGame());
			break;
		case OnlineMgrState.PostTowerData:
			onlineCurrentState = OnlineMgrState.WaitPostTowerDataCompleted;
			StartCoroutine(PostTowerData());
			break;
		case OnlineMgrState.ResumeWatchGameOverDone:
			onlineCurrentState = OnlineMgrState.ResumeWatchGameOverDoneUpdating;
			StartCoroutine(CloseGame(userOnlineGames.m_currentOnlineGameID));
			break;
		case OnlineMgrState.End:
			onlineCurrentState = OnlineMgrState.Offline;
			userOnlineGames.ClearCurrentGameInformation();
			// Cleared first, then refreshed, so the lists pick up the finished turn.
			ForceGameRefresh();
			if (taskMgrScript.GetInGame())
				taskMgrScript.TransitionBackUI();
			break;
		}
	}

	private void Run(IEnumerator routine)
	{
		onlineCurrentState = OnlineMgrState.Offline;
		StartCoroutine(routine);
	}

	// ---- requests ----
	private WWW Send(string page, WWWForm form)
	{
		return new WWW(SysInfoLibPlugin.SI_GetAsynchHostRoot(0) + page, form);
	}

	// The signed-in user's fields, as HandleGameUpdates sends them.
	private WWWForm AuthForm()
	{
		string userName = ProfileManager.GetOnlineUserName();
		string encyptID = EncryptString(SysInfoLibPlugin.SI_GetHardwareID());
		WWWForm form = new WWWForm();
		form.AddField("protocolVersion", SysInfoLibPlugin.SI_GetNetworkProtocolVersion());
		form.AddField("uniqueUserID", userOnlineGames.m_uniqueUserID);
		form.AddField("userName", userName);
		form.AddField("encyptID", encyptID);
		// The id is joined as decimal text, e.g. id 42 and name "p1" give "42p1" followed by the
		// encrypted id and the secret key; the hashed fields are the same values sent above.
		form.AddField("hash", EncryptString(userOnlineGames.m_uniqueUserID + userName + encyptID + ProfileManager.GetSecretKey()));
		return form;
	}

	private WWWForm GameForm(int gameID)
	{
		WWWForm form = AuthForm();
		form.AddField("gameID", gameID);
		return form;
	}

	private WWWForm AccountForm(string userName, string userEmail, string hardwareID)
	{
		string encyptID = EncryptString(hardwareID);
		WWWForm form = new WWWForm();
		form.AddField("protocolVersion", SysInfoLibPlugin.SI_GetNetworkProtocolVersion());
		form.AddField("userName", userName);
		form.AddField("userEmail", userEmail);
		form.AddField("encyptID", encyptID);
		// Same scheme without an id: name, email, encrypted hardware id, then the key.
		form.AddField("hash", EncryptString(userName + userEmail + encyptID + ProfileManager.GetSecretKey()));
		return form;
	}

	// The reply split on commas when its status is 1; otherwise null, with the error set (lastReply keeps "0,<error>,...").
	private string[] ParseReply(WWW download)
	{
		// Reset first so a reply from an earlier request is never read after this one fails.
		lastReply = null;
		if (download.error != null)
		{
			// A transport error goes through SetError, not HandleReturnedError, so it never clears
			// the online flag.
			SetError(5);
			return null;
		}
		// The header must be "0" or "1", alone or followed by ',' or '|'; "1,42,0" passes, a page
		// of markup fails.
		if (string.IsNullOrEmpty(download.text) || !CheckValidReturnedProtocolHeader(download.text))
		{
			HandleReturnedError(5);
			return null;
		}
		lastReply = download.text.Split(',');
		if (lastReply[0] == "1")
			return lastReply;
		// A bare "0" gives code 5; a non-numeric code makes int.Parse throw and ends the calling
		// coroutine.
		HandleReturnedError(lastReply.Length > 1 ? int.Parse(lastReply[1]) : 5);
		return null;
	}

	public virtual bool CheckValidReturnedProtocolHeader(string text)
	{
		return !string.IsNullOrEmpty(text) && (text[0] == '0' || text[0] == '1') && (text.Length == 1 || text[1] == ',' || text[1] == '|');
	}

	public static string EncryptString(string text)
	{
		// Lowercase hex of the MD5 of the UTF-8 bytes, always 32 characters; null is hashed as
		// empty text.
		return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty))).ToLowerInvariant();
	}

	// ---- account ----
	// Runs on the manager: the registration screen starts it and closes at once.
	public IEnumerator ConnectToServer(string userName, string userEmail, string hardwareID)
	{
		yield return StartCoroutine(Connect(userName, userEmail, hardwareID));
	}

	private IEnumerator Connect(string userName, string userEmail, string hardwareID)
	{
		SetError(0);
		// Cleared before the request so a failed connect leaves the user offline and stops the
		// list refresh.
		userOnlineGames.m_successfullyOnline = false;
		WWW download = Send("connectToServer.php", AccountForm(userName, userEmail, hardwareID));
		yield return download;
		string[] parse = ParseReply(download);
		if (parse != null)
		{
			// Success reply: "1,<user id>,<searching flag>".
			userOnlineGames.m_uniqueUserID = int.Parse(parse[1]);
			userOnlineGames.m_searchingForRandomOpponent = parse[2] == "1";
			userOnlineGames.m_successfullyOnline = true;
		}
	}

	// A free name comes back as AccountDoesNotExist; a taken one as AccountAlreadyExists (this device's) or
	// UsernameAlreadyUsed, with suggested names.
	public IEnumerator CheckUsernameAvailable(string userName, string userEmail, string hardwareID)
	{
		registrationInProgress = true;
		SetError(0);
		suggestedUsernames = new string[0];
		WWW download = Send("checkUsernameAvailable.php", AccountForm(userName, userEmail, hardwareID));
		yield return download;
		// Only the error replies carry names, in field 2, split on '/' with empty entries dropped:
		// "0,<code>,a/b/" gives two.
		if (ParseReply(download) == null && lastReply != null && lastReply.Length > 2)
			suggestedUsernames = lastReply[2].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		registrationInProgress = false;
	}

	public IEnumerator RegisterAccount(string userName, string userEmail, string hardwareID)
	{
		registrationInProgress = true;
		SetError(0);
		WWW download = Send("registerAccount.php", AccountForm(userName, userEmail, hardwareID));
		yield return download;
		string[] parse = ParseReply(download);
		if (parse != null)
			userOnlineGames.m_uniqueUserID = int.Parse(parse[1]);
		registrationInProgress = false;
	}

	public IEnumerator ChangeUsernameAndEmail(string userName, string userEmail)
	{
		return OnlineSetProfileUserName(userName, userEmail);
	}

	public virtual bool GetRegistrationInProgress() { return registrationInProgress; }
	public virtual bool GetRenameInProgress() { return renameInProgress; }
	public virtual bool GetSuccessfullyConneted() { return userOnlineGames.m_successfullyOnline; }
	public virtual int GetNumberSuggestedUsernames() { return suggestedUsernames.Length; }
	public virtual string GetSuggestedUsername(int index) { return GetCleanedGCUserName(suggestedUsernames[index]); }
	/// <summary>
	/// "gc_" marks a game centre name and is cut off for display: "gc_player1" shows as "player1".
	/// </summary>
	public virtual bool GetUserNameHasGameCentre(string userName) { return userName != null && userName.StartsWith("gc_"); }
	public virtual string GetCleanedGCUserName(string userName) { return GetUserNameHasGameCentre(userName) ? userName.Substring(3) : userName; }

	// ---- opponents ----
	public IEnumerator FindSpecifiedOpponent(string opponentName)
	{
		SetError(0);
		searchResults = new string[0];
		userOnlineGames.m_currentGameOpponentDisplayName = opponentName;
		WWWForm form = AuthForm();
		form.AddField("searchUserName", opponentName);
		WWW download = Send("findSpecifiedOpponent.php", form);
		yield return download;
		string[] parse = ParseReply(download);
		if (parse != null)
		{
			// After the status and one more field the reply holds triples of id, name and active
			// game count; "1,x,7,p1,3" is one user. A partial triple is dropped by the division in
			// GetNumberUsersFound.
			searchResults = new string[parse.Length - 2];
			Array.Copy(parse, 2, searchResults, 0, searchResults.Length);
			// Exactly one match starts the game at once; more leave the choice to the caller.
			if (GetNumberUsersFound() == 1)
				StartGameAgainstSearchResultOpponent(0);
		}
		if (clientGameObject)
			clientGameObject.SendMessage("OnlineFindSpecifiedOpponentCallback", parse != null);
	}

	public virtual int GetNumberUsersFound() { return searchResults.Length / 3; }
	public virtual string GetSearchResultUsername(int index) { return searchResults[index * 3 + 1]; }
	public virtual string GetSearchResultUserDisplayName(int index) { return GetCleanedGCUserName(GetSearchResultUsername(index)); }

	public virtual void StartGameAgainstSearchResultOpponent(int index)
	{
		PrepareNewGame(int.Parse(searchResults[index * 3]), searchResults[index * 3 + 1]);
		// An opponent at or above the limit still gets the game prepared, with error 9 set.
		if (int.Parse(searchResults[index * 3 + 2]) >= MAX_ACTIVE_ONLINE_GAMES)
			SetError(9);
	}

	public virtual void StartGameAgainstUser(int opponentID)
	{
		// The name stays empty until ConfirmOpponent's reply fills it.
		PrepareNewGame(opponentID, string.Empty);
		SetState(OnlineMgrState.StartNewAgainstUser);
	}

	private void PrepareNewGame(int opponentID, string opponentName)
	{
		userOnlineGames.ClearCurrentGameInformation();
		SetCurrentOpponent(opponentID, opponentName);
		userOnlineGames.m_createNewGame = true;
	}

	private void SetCurrentOpponent(int opponentID, string opponentName)
	{
		userOnlineGames.m_currentGameOpponentID = opponentID;
		userOnlineGames.m_currentGameOpponentName = opponentName;
		userOnlineGames.m_currentGameOpponentDisplayName = GetCleanedGCUserName(opponentName);
	}

	private void SetEarnedXp(string[] parse, int index)
	{
		// Invariant culture so "1.5" reads the same on every device locale.
		userOnlineGames.m_currentGameWinnerXP = float.Parse(parse[index], CultureInfo.InvariantCulture);
		userOnlineGames.m_currentGameLoserXP = float.Parse(parse[index + 1], CultureInfo.InvariantCulture);
		userOnlineGames.m_currentGameSuccessfulMoveXP = float.Parse(parse[index + 2], CultureInfo.InvariantCulture);
	}

	// StartNewAgainstUser: the opponent exists and both have a free game slot.
	private IEnumerator ConfirmOpponent()
	{
		SetError(0);
		WWWForm form = AuthForm();
		form.AddField("opponentID", userOnlineGames.m_currentGameOpponentID);
		WWW download = Send("confirmOpponent.php", form);
		yield return download;
		string[] parse = ParseReply(download);
		if (parse != null)
		{
			// Success reply: "1,<id>,<name>,<winner XP>,<loser XP>,<move XP>"; a failure reply
			// still carries the name in field 2.
			SetCurrentOpponent(int.Parse(parse[1]), parse[2]);
			SetEarnedXp(parse, 3);
		}
		else if (lastReply != null && lastReply.Length > 2)
			SetCurrentOpponent(userOnlineGames.m_currentGameOpponentID, lastReply[2]);
		if (clientGameObject)
			clientGameObject.SendMessage("OnlineConfirmUserExistCallback", parse != null);
	}

	// FindRandomOpponent: a player waiting in the server's pool gets a new game with us; else we wait in the pool.
	private IEnumerator FindRandomOpponent()
	{
		SetError(0);
		WWW download = Send("findRandomOpponent.php", AuthForm());
		yield return download;
		string[] parse = ParseReply(download);
		// Field 1 is "1" when a waiting player was matched; the opponent's id and name follow.
		bool found = parse != null && parse[1] == "1";
		if (found)
		{
			userOnlineGames.ClearCurrentGameInformation();
			SetCurrentOpponent(int.Parse(parse[2]), parse[3]);
			ForceGameRefresh();
		}
		// The search flag only changes on a valid reply; after a transport error it keeps its last
		// value.
		if (parse != null)
			userOnlineGames.m_searchingForRandomOpponent = !found;
		if (clientGameObject)
			clientGameObject.SendMessage("OnlineFindRandomOpponentCallback", found);
	}

	public virtual bool GetFindRandomOpponentInProgress() { return userOnlineGames.m_searchingForRandomOpponent; }
	public virtual int GetAutoChallengeOpponent() { return autoChallengeOpponent; }
	public virtual void SetAutoChallengeOpponent(int opponentID) { autoChallengeOpponent = opponentID; }
	public virtual bool GetAutoCreateGameForNewUser() { return autoCreateGameForNewUser; }
	public virtual void SetAutoCreateGameForNewUser(bool autoCreate) { autoCreateGameForNewUser = autoCreate; }
	public virtual void SetOpponentID(int opponentID) { userOnlineGames.m_currentGameOpponentID = opponentID; }
	public virtual void SetOpponentEmail(string email) { userOnlineGames.m_currentGameOpponentEmail = email; }
	public virtual string GetCurrentGameOpponentDisplayName() { return userOnlineGames.m_currentGameOpponentDisplayName; }
	public virtual string GetLastGameOpponentDisplayName() { return userOnlineGames.m_lastGameOpponentDisplayName; }

	// ---- the turn ----
	private IEnumerator CreateGame()
	{
		WWWForm form = AuthForm();
		form.AddField("opponentID", userOnlineGames.m_currentGameOpponentID);
		form.AddField("randomGame", userOnlineGames.m_newGameIsRandomGame ? 1 : 0);
		WWW download = Send("createGame.php", form);
		yield return download;
		string[] parse = ParseReply(download);
		if (parse == null)
		{
			// The state stays WaitCreateGameCompleted until RetryProcessingGame restores
			// CreateGame or AbandonProcessingGame ends the turn.
			failedState = OnlineMgrState.CreateGame;
			yield break;
		}
		userOnlineGames.m_currentOnlineGameID = int.Parse(parse[1]);
		// Cleared so a retry or later turn posts to this game instead of creating another.
		userOnlineGames.m_createNewGame = false;
		onlineCurrentState = OnlineMgrState.PostTowerData;
	}

	// The move MoveRecorder saved (data.twr), the tower height and time, the collapse flag and the chat message.
	private IEnumerator PostTowerData()
	{
		string path = ProfileManager.GetPersistentPath() + "data.twr";
		WWWForm form = GameForm(userOnlineGames.m_currentOnlineGameID);
		form.AddField("towerHeight", taskMgrScript.GetLastOnlineGameTowerHeight());
		// The game time is scaled by 60 and sent as invariant text: 2.5 gives "150".
		form.AddField("gameTime", (taskMgrScript.GetLastOnlineGameTime() * 60f).ToString(CultureInfo.InvariantCulture));
		form.AddField("towerCollapsed", userOnlineGames.m_gameEndedByTowerCollapse ? 1 : 0);
		form.AddField("message", userOnlineGames.m_currentGameMessage);
		// A missing file is sent as an empty byte array.
		form.AddBinaryData("towerData", File.Exists(path) ? File.ReadAllBytes(path) : new byte[0], "data.twr");
		WWW download = Send("postTowerData.php", form);
		yield return download;
		if (ParseReply(download) == null)
		{
			failedState = OnlineMgrState.PostTowerData;
			yield break;
		}
		// Only counted once the server accepted the move; SetGameOver checks
		// m_postingDataCompleted so the toppling move is not sent twice.
		userOnlineGames.m_gameMoveCount++;
		userOnlineGames.m_postingDataCompleted = true;
		onlineCurrentState = OnlineMgrState.End;
	}

	// Loads the game's state and the opponent's last move (into data.twr) for GameFlow/TowerStateCache/ReplayMove.
	public IEnumerator ResumeGame(int gameID, bool newRandomGame, bool fromNotice)
	{
		SetError(0);
		userOnlineGames.ClearCurrentGameInformation();
		gameWasResigned = false;
		loadResumingGameTower = false;
		userOnlineGames.m_currentOnlineGameID = gameID;
		userOnlineGames.m_newGameIsRandomGame = newRandomGame;
		WWW download = Send("resumeGame.php", GameForm(gameID));
		yield return download;
		// 1,opponentID,opponentName,moves,towerHeight,gameTime,winnerXP,loserXP,moveXP,winnerID,collapsed,resigned,message
		string[] parse = ParseReply(download);
		if (parse != null)
		{
			SetCurrentOpponent(int.Parse(parse[1]), parse[2]);
			userOnlineGames.m_gameMoveCount = int.Parse(parse[3]);
			userOnlineGames.m_towerHeight = int.Parse(parse[4]);
			userOnlineGames.m_gameRunningTime = float.Parse(parse[5], CultureInfo.InvariantCulture);
			SetEarnedXp(parse, 6);
			gameWasResigned = parse[11] == "1";
			userOnlineGames.m_gameEndedByTowerCollapse = parse[10] == "1";
			// Completed only when the tower fell and the winner is this user, that is, the
			// opponent toppled it.
			userOnlineGames.m_gameCompleted = userOnlineGames.m_gameEndedByTowerCollapse && int.Parse(parse[9]) == userOnlineGames.m_uniqueUserID;
			// The message is rejoined from field 12 on because it may itself contain commas:
			// "...,0,hi, there" gives "hi, there".
			string message = string.Join(",", parse, 12, parse.Length - 12);
			userOnlineGames.m_currentGameMessage = message.Length > 0 ? message : null;
			// A resigned game is not resumed and its tower is not downloaded.
			userOnlineGames.m_resumingGame = !gameWasResigned;
			// With no moves yet there is no recorded move to fetch.
			if (!gameWasResigned && userOnlineGames.m_gameMoveCount > 0)
			{
				download = Send("getTowerData.php", GameForm(gameID));
				yield return download;
				// getTowerData returns raw bytes, so only the transport error is checked, not the
				// "1,..." header.
				if (download.error != null)
					SetError(5);
				else
				{
					File.WriteAllBytes(ProfileManager.GetPersistentPath() + "data.twr", download.bytes);
					loadResumingGameTower = true;
				}
			}
		}
		// Sent on failure too; the client reads GetError to tell them apart.
		if (clientGameObject)
			clientGameObject.SendMessage("OnlineResumeGameCompletedCallback");
	}

	public virtual bool GetResumingGame() { return userOnlineGames.m_resumingGame; }
	public virtual bool GetLoadResumingGameTower() { return loadResumingGameTower; }
	public virtual float GetResumedGameRunningTime() { return userOnlineGames.m_gameRunningTime; }
	public virtual bool GetGameWasResigned() { return gameWasResigned; }

	public virtual void ClearLoadedGameInformation()
	{
		userOnlineGames.ClearCurrentGameInformation();
		gameWasResigned = false;
		loadResumingGameTower = false;
		ForceGameRefresh();
	}

	public virtual void SetGameTowerToppled() { userOnlineGames.m_gameEndedByTowerCollapse = true; }

	// The game-over screen was tapped: the winner closes the game; the player who toppled it sends the last move.
	public virtual void SetGameOver()
	{
		if (onlineCurrentState == OnlineMgrState.ResumeWatchGameOver)
			onlineCurrentState = OnlineMgrState.ResumeWatchGameOverDone;
		else if (onlineCurrentState == OnlineMgrState.Offline && userOnlineGames.m_gameEndedByTowerCollapse && !userOnlineGames.m_postingDataCompleted)
			onlineCurrentState = OnlineMgrState.Process;
	}

	public virtual void QuitGame()
	{
		onlineCurrentState = OnlineMgrState.Offline;
		userOnlineGames.ClearCurrentGameInformation();
		ForceGameRefresh();
	}

	public virtual void RetryProcessingGame()
	{
		ClearError();
		// Offline means nothing failed, so there is nothing to retry; failedState is then reset so
		// a retry is used only once.
		if (failedState != OnlineMgrState.Offline)
			onlineCurrentState = failedState;
		failedState = OnlineMgrState.Offline;
	}

	public virtual void AbandonProcessingGame()
	{
		ClearError();
		failedState = OnlineMgrState.Offline;
		onlineCurrentState = OnlineMgrState.End;
	}

	public virtual void ResetMode()
	{
		onlineCurrentState = OnlineMgrState.Offline;
		userOnlineGames.ClearCurrentGameInformation();
		searchResults = new string[0];
	}

	public virtual void SetState(OnlineMgrState state) { onlineCurrentState = state; }
	public virtual float GetEarnedXpForWinner() { return userOnlineGames.m_currentGameWinnerXP; }
	public virtual float GetEarnedXpForLoser() { return userOnlineGames.m_currentGameLoserXP; }
	public virtual float GetEarnedXpForSuccessfulMove() { return userOnlineGames.m_currentGameSuccessfulMoveXP; }

	// ---- lobby actions ----
	public IEnumerator AcceptGame(int gameID)
	{
		WWW download = Send("acceptGame.php", GameForm(gameID));
		yield return download;
		OnlineGameType gameType;
		OnlineGame game = GameByID(gameID, out gameType);
		// The game is looked up after the reply, since a refresh may have changed the lists
		// meanwhile; an unknown game is skipped.
		if (ParseReply(download) != null && game != null)
			game.m_newChallengeGame = false;
		// Set on failure too, so the lobby stops waiting either way.
		newChallengeProcessed = true;
		ForceGameRefresh();
	}

	public IEnumerator DeclineGame(int gameID)
	{
		WWW download = Send("declineGame.php", GameForm(gameID));
		yield return download;
		OnlineGameType gameType;
		OnlineGame game = GameByID(gameID, out gameType);
		if (ParseReply(download) != null && game != null)
		{
			game.m_newChallengeGame = false;	// answered: the lobby must not ask again
			userOnlineGames.MoveGameInGames(OnlineGameType.PREVIOUS, OnlineGameType.MY_TURN, gameID, 0);
		}
		newChallengeProcessed = true;
		ForceGameRefresh();
	}

	// The game goes to the history at once, lost; the server gives the opponent the win.
	public IEnumerator ResignGame(int gameID)
	{
		OnlineGameType gameType;
		OnlineGame game = GameByID(gameID, out gameType);
		// The lists change before the request, so the lobby shows the loss even if the request
		// fails; games already in PREVIOUS are left as they are.
		if (game != null && gameType != OnlineGameType.PREVIOUS)
		{
			game.m_winnerID = GetOpponent(game);
			userOnlineGames.MoveGameInGames(OnlineGameType.PREVIOUS, gameType, gameID, game.m_towerHeight);
		}
		WWW download = Send("resignGame.php", GameForm(gameID));
		yield return download;
		ParseReply(download);
		ForceGameRefresh();
	}

	public virtual void NudgeOpponent(int gameID)
	{
		// One nudge per game until RemoveGameFromAlreadyNudged; the id is added before the request
		// and a failure does not remove it.
		if (gamesNudged.Contains(gameID))
			return;
		gamesNudged.Add(gameID);
		StartCoroutine(NudgeRequest(gameID));
	}

	private IEnumerator NudgeRequest(int gameID)
	{
		WWW download = Send("nudgeOpponent.php", GameForm(gameID));
		yield return download;
		ParseReply(download);
	}

	public virtual void EndGameWithoutViewingFinalMove(int gameID)
	{
		userOnlineGames.MoveGameInGames(OnlineGameType.PREVIOUS, OnlineGameType.MY_TURN, gameID, 0);
		StartCoroutine(CloseGame(gameID));
	}

	private IEnumerator CloseGame(int gameID)
	{
		WWW download = Send("closeGame.php", GameForm(gameID));
		yield return download;
		// Read after the request returns, since the state may change while it runs. Only the watch
		// flow records a failure for RetryProcessingGame.
		bool watching = onlineCurrentState == OnlineMgrState.ResumeWatchGameOverDoneUpdating;
		if (ParseReply(download) == null)
		{
			if (watching)
				failedState = OnlineMgrState.ResumeWatchGameOverDone;
		}
		else if (watching)
			onlineCurrentState = OnlineMgrState.End;
		else
			ForceGameRefresh();
	}

	public virtual bool GetNewChallengeProcessed() { return newChallengeProcessed; }
	public virtual void ClearNewChallengeProcessed() { newChallengeProcessed = false; }
	public virtual bool GetGameAlreadyNotifiedOfWin(int gameID) { return gamesNotifiedOfWin.Contains(gameID); }
	public virtual void AddGameToAlreadyNotifiedOfWin(int gameID) { if (!gamesNotifiedOfWin.Contains(gameID)) gamesNotifiedOfWin.Add(gameID); }
	public virtual void RemoveGameFromAlreadyNudged(int gameID) { gamesNudged.Remove(gameID); }

	// ---- game refresh and lists ----
	public virtual void ForceGameRefresh()
	{
		// A refresh already running is not interrupted.
		if (onlineCurrentGameUpdateState == OnlineMgrGameUpdateState.IDLE)
			gameRefreshTimer = gameRefreshAfterValue;
	}

	public virtual bool IsUpdatingGames() { return onlineCurrentGameUpdateState != OnlineMgrGameUpdateState.IDLE; }
	/// <summary>
	/// Push alerts enabled (non-zero) means the lists refresh on push only.
	/// </summary>
	public virtual bool ShouldRefreshOnlyOnPush() { return PNSPlugin.PN_AlertsEnabled() != 0; }

	private OnlineGame Game(OnlineGameType gameType, int index) { return userOnlineGames.m_gamesList[(int)gameType].m_games[index]; }
	/// <summary>
	/// The opponent is whichever player id is not this user's.
	/// </summary>
	private int GetOpponent(OnlineGame game) { return game.m_playerOneID == userOnlineGames.m_uniqueUserID ? game.m_playerTwoID : game.m_playerOneID; }

	/// <summary>
	/// Searches only the filled part of each list; not found returns null with PREVIOUS as the
	/// type.
	/// </summary>
	private OnlineGame GameByID(int gameID, out OnlineGameType gameType)
	{
		for (int t = 0; t < 3; t++)
			for (int i = 0; i < userOnlineGames.m_numberGames[t]; i++)
				if (userOnlineGames.m_gamesList[t].m_games[i].m_gameID == gameID)
				{
					gameType = (OnlineGameType)t;
					return userOnlineGames.m_gamesList[t].m_games[i];
				}
		gameType = OnlineGameType.PREVIOUS;
		return null;
	}

	public virtual int GetNumberGamesWaitingMyTurn() { return userOnlineGames.m_numberGames[(int)OnlineGameType.MY_TURN]; }
	public virtual int GetNumberGamesWaitingTheirTurn() { return userOnlineGames.m_numberGames[(int)OnlineGameType.THEIR_TURN]; }
	public virtual int GetNumberPreviousGames() { return userOnlineGames.m_numberGames[(int)OnlineGameType.PREVIOUS]; }
	public virtual int GetUserNumberActiveGames() { return GetNumberGamesWaitingMyTurn() + GetNumberGamesWaitingTheirTurn(); }
	public virtual int GetUserNumberGames() { return userOnlineGames.m_totalNumberGames; }
	public virtual int GetGameID(OnlineGameType gameType, int index) { return Game(gameType, index).m_gameID; }
	public virtual int GetOpponentID(OnlineGameType gameType, int index) { return GetOpponent(Game(gameType, index)); }
	public virtual string GetGameOpponentDisplayName(OnlineGameType gameType, int index) { return Game(gameType, index).m_opponentDisplayName; }
	public virtual int GetGameTowerHeight(OnlineGameType gameType, int index) { return Game(gameType, index).m_towerHeight; }
	public virtual int GetGameWinnerID(OnlineGameType gameType, int index) { return Game(gameType, index).m_winnerID; }
	public virtual bool GetGameIsNewChallenge(OnlineGameType gameType, int index) { return Game(gameType, index).m_newChallengeGame; }
	public virtual bool GetGameIsNewRandom(OnlineGameType gameType, int index) { return Game(gameType, index).m_newRandomGame; }
	public virtual bool GetUserTwoNeedsNotification(OnlineGameType gameType, int index) { return Game(gameType, index).m_userTwoNeedsNotification; }
	public virtual int GetOpponentWins(OnlineGameType gameType, int index) { return Game(gameType, index).m_opponentWins; }
	public virtual int GetOpponentLosses(OnlineGameType gameType, int index) { return Game(gameType, index).m_opponentLosses; }
	public virtual string GetOpponentRank(OnlineGameType gameType, int index) { return Game(gameType, index).m_opponentRank; }
	public virtual int GetOpponentRankValue(OnlineGameType gameType, int index) { return Game(gameType, index).m_opponentRankValue; }

	public virtual string GetGameDurationString(OnlineGameType gameType, int index)
	{
		// Truncated to whole units: 3599 gives "59m", 3600 "1h", 86400 "1d".
		int seconds = Game(gameType, index).m_secsSinceLastPlayed;
		if (seconds < 3600)
			return (seconds / 60) + "m";
		if (seconds < 86400)
			return (seconds / 3600) + "h";
		return (seconds / 86400) + "d";
	}

	public virtual int GetOpponentIDFromGameID(int gameID)
	{
		OnlineGameType gameType;
		OnlineGame game = GameByID(gameID, out gameType);
		return game != null ? GetOpponent(game) : -1;
	}

	public virtual string GetOpponentDisplayNameFromGameID(int gameID)
	{
		OnlineGameType gameType;
		OnlineGame game = GameByID(gameID, out gameType);
		return game != null ? game.m_opponentDisplayName : string.Empty;
	}

	// ---- the user ----
	public virtual int GetUserUniqueID() { return userOnlineGames.m_uniqueUserID; }
	public virtual int GetUserWins() { return userOnlineGames.m_userWins; }
	public virtual int GetUserLosses() { return userOnlineGames.m_userLosses; }
	public virtual string GetUserRank() { return userOnlineGames.m_userRank; }
	public virtual int GetUserRankValue() { return userOnlineGames.m_userRankValue; }
	public virtual float GetUserXP() { return userOnlineGames.m_userXP; }
	public virtual float GetUserPrevRankXP() { return userOnlineGames.m_userPrevRankXp; }
	public virtual float GetUserNextRankXP() { return userOnlineGames.m_userNextRankXp; }

	// source 0: the server's statistics; a new level shows the level-up popup once.
	public virtual void ProcessRankProgression(int source)
	{
		// source is not read. The flag is cleared before the popup, so the popup shows once per
		// level-up.
		if (userOnlineGames.m_userJustLevelledUp == 1)
		{
			userOnlineGames.m_userJustLevelledUp = 0;
			AchievementPopup.CreateNewCustom(1);
		}
	}

	// ---- notices for the lobby ----
	public virtual void PushPendingNoticeStack(PushNotificationType type, string message, int value)
	{
		PushStackEntry entry = new PushStackEntry();
		entry.m_type = type;
		entry.m_message = message;
		entry.iValue = value;
		pendingNotices.Add(entry);
	}

	public virtual int GetNumberPendingNotifications() { return pendingNotices.Count; }
	/// <summary>
	/// Only call after GetNumberPendingNotifications is above 0; an empty list throws. Notices come
	/// out in the order they were pushed.
	/// </summary>
	public virtual PushStackEntry GetPendingPushNotification() { return pendingNotices[0]; }
	public virtual void PopPendingPushNotification() { if (pendingNotices.Count > 0) pendingNotices.RemoveAt(0); }

	// ---- errors ----
	public virtual void SetError(int errorCode) { onlineError = (OnlineMgrErrorCodes)errorCode; }
	public virtual OnlineMgrErrorCodes GetError() { return onlineError; }
	public virtual void ClearError() { onlineError = OnlineMgrErrorCodes.None; }

	public virtual void HandleReturnedError(int errorCode)
	{
		SetError(errorCode);
		// Only these two codes take the user offline, which stops the list refresh until Connect
		// succeeds again.
		if (onlineError == OnlineMgrErrorCodes.AppVersionOutdated || onlineError == OnlineMgrErrorCodes.ServerDownForMaintenance)
			userOnlineGames.m_successfullyOnline = false;
	}
}
