/*
 * Runs the online multiplayer lobby screen: it lays out the player's own details and three game
 * lists (games waiting on the player, games waiting on opponents, and history), keeps them in step
 * with the online manager, and turns taps, the Escape key and popup answers into manager calls and
 * screen changes. Awake finds the manager components, loads textures, builds the layout and fills
 * it once. Update then runs a fixed per-frame order: poll timer, auto-challenge, pending
 * notifications, then either the edit-mode animations or the lobby or new-game-popup input,
 * followed by popup answers and error popups; OnGUI draws the result. Game rows live in fixed
 * arrays sized by the manager's maximum number of active games, and the count fields say how many
 * leading rows hold data. The clickedButton, lobbyInteractionState, processingGameID and popup
 * flags carry state between input handling, the public callback methods near the end and the
 * drawing code.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class GUIOnlineLobbyScript : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Static and marked NonSerialized, so the Unity inspector never overrides it.
	/// FillLobbyGamesData uses it as the result text on a history row when the recorded winner ID
	/// equals the user's own ID.
	/// </summary>
	[NonSerialized]
	public static string winnerString = "You beat";

	/// <summary>
	/// Result text for a history row whose winner ID is not the user's own ID, so a history game
	/// with any other winner gets this text.
	/// </summary>
	[NonSerialized]
	public static string loserString = "You lost against";

	public MenuControllerScript parentScript;
	public TaskManagerScript taskMgrScript;
	public Background backgroundScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	public AchievementPopup achievementPopupScript;
	public UISideBlocks sideBlocks;
	/// <summary>
	/// Mid-section heights for backgroundPaper[0], the new-game popup paper: the normal height fits
	/// the option list, and the large height makes room for the manual search field and button.
	/// Both are in design units and are always multiplied by uiScaleFactor.y before use.
	/// </summary>
	public float SEARCH_NORMAL_HEIGHT = 204;
	public float SEARCH_LARGE_HEIGHT = 660;
	public string opponentSearchString;
	/// <summary>
	/// Edit-mode state for the two game sections. It moves NONE, then EDIT_* while the resign
	/// buttons animate in, then EDIT_*_WAITING_CANCEL, then CANCEL_* while they shrink away, then
	/// back to NONE. Only one section can be in edit mode at a time.
	/// </summary>
	public LobbyState lobbyInteractionState;
	/// <summary>
	/// Last lobby action. Both the cast value -1 and NUMBER_ID serve as "no action"; NEWGAME_START,
	/// NEWGAME_FRIENDS, NEWGAME_FACEBOOK and BACK are acted on in later steps or frames, and
	/// HISTORY_REPLAY is read by OnlineConfirmUserExistCallback.
	/// </summary>
	public LobbyButtonIDs clickedButton;
	public UnityEngine.Texture2D onlineTexture;
	public UnityEngine.Texture2D stickerArrow;
	public UnityEngine.Texture2D stickerOnline;
	public UnityEngine.Texture2D boostsWhiteBGBox;
	public UnityEngine.Texture2D nudgeButtonTexture;
	public UnityEngine.Texture2D editActionTexture;
	public UnityEngine.Texture2D cancelActionTexture;
	public UITextureObject newGameArrorwObject;
	public UITextObject manualSearchTextField;
	public UITextObject searchTitleObject;
	public UITextObject searchExplanation;
	public UITextObject contactListTitleObject;
	public UITextObject friendTitleObject;
	public UITextObject randomOpponentTitleObject;
	public UITextObject facebookOpponentTitleObject;
	public UITextObject userDetailsTextObject;
	public UITextObject userWinLossTextObject;
	public UITextObject userRankDescTextObject;
	public UITextObject userRankValueTextObject;
	public UITextObject userRankTitleTextObject;
	public LevelBar userXPLevelBar;
	public UIPaperObject userDetailsPaper;
	public UITextureObject popupBackground;
	/// <summary>
	/// True while the new-game option popup is shown. While it is set, Update routes input to the
	/// popup handlers instead of the lobby lists, and OnGUI skips drawing the lobby collection.
	/// </summary>
	public bool newGamePopupOpen;
	public bool manualSearchSelected;
	public UIButtonObject manualSearchButton;
	public UIButtonObject newGameSearchButton;
	public UIButtonObject newGameContactsButton;
	public UIButtonObject newGameFriendsButton;
	public UIButtonObject newGameRandomButton;
	public UIButtonObject newGameFacebookButton;
	public UIButtonObject newGameStartButton;
	public UIButtonObject backButton;
	public UIButtonObject myTurnEditActionButton;
	public UIButtonObject theirTurnEditActionButton;
	public UnityEngine.Texture2D addPlayerTexture;
	public UnityEngine.Texture2D searchingTexture;
	public UnityEngine.Texture2D newGameOptionsTexture;
	public UnityEngine.Texture2D facebookIcon;
	public UnityEngine.Texture2D resignButtonTexture;
	public UnityEngine.Texture2D searchButtonTexture;
	public UnityEngine.Texture2D playButtonTexture;
	public UnityEngine.Texture2D playButtonStickerTexture;
	public UnityEngine.Texture2D newGameButtonTexture;
	public UITextureObject titleObject;
	public UITextureObject titleStickerObject;
	public UnityEngine.Rect linePosition = new UnityEngine.Rect( 26, 28, 180, 27 );
	public UIProgressSpinner progressSpinner;
	public bool emailClientOpen;
	/// <summary>
	/// Placeholder row shown at the top of the "Your Turn" section while a random-opponent search
	/// is running. Its enabled state also blocks the random-opponent button and pushes the my-turn
	/// rows down by one rowHeight.
	/// </summary>
	public LobbyGame randomGameSearch;
	/// <summary>
	/// Number of leading rows in myTurnGames, theirTurnGames and previousGames that hold real data.
	/// Rows past these counts still exist but are disabled.
	/// </summary>
	public int numberGamesMyTurn;
	public int numberGamesTheirTurn;
	public int numberPreviousGames;
	public LobbyGame[] myTurnGames;
	public LobbyGame[] theirTurnGames;
	public LobbyGame[] previousGames;
	/// <summary>
	/// Five paper panels indexed by role: 0 is the create-game popup, 1 to 3 are the my-turn,
	/// their-turn and history sections, and 4 is the invite-friends panel of the popup.
	/// headerSticker uses the same indices.
	/// </summary>
	public UIPaperObject[] backgroundPaper;
	public UIHeaderStickerObject[] headerSticker;
	/// <summary>
	/// Scrollable container holding every lobby element added in CreateLobbyLayout. Its scrolling
	/// state is passed to button updates, and while it scrolls, press and release checks are
	/// skipped.
	/// </summary>
	public ScreenCollection lobbyScreenCollection;
	public bool transitioningOut;
	public bool updatingLobbyGameData;
	public UnityEngine.Rect backButtonPosition;
	public UnityEngine.Vector2 slideDestination;
	public bool contactListOpened;
	/// <summary>
	/// Answers to the current yes/no popup, written in UpdatePopupMessagesInteractions and read by
	/// UpdateProcessNotifications to decide when challenge and won-game popups may close. They are
	/// cleared whenever a new confirm popup is defined.
	/// </summary>
	public bool yesButtonClicked;
	public bool noButtonClicked;
	/// <summary>
	/// Game ID that the current confirm or notification popup refers to. It is set when the popup
	/// is defined and read when the answer arrives, possibly many frames later.
	/// </summary>
	public int processingGameID;
	/// <summary>
	/// -1 means the active game count has not been read yet. OnlineDataUpdateCompletedCallback
	/// stores the manager's count here.
	/// </summary>
	public int activeGamesCount = -1;
	/// <summary>
	/// Countdown in seconds (Time.deltaTime is subtracted from it) that alternates the friends'
	/// rows between overall and head-to-head records. showTotalWinsLosses tells which of the two is
	/// shown.
	/// </summary>
	public float winLossTextAnimTimer;
	public bool showTotalWinsLosses;
	[NonSerialized]
	public static int ANIMATE_WINLOSSTEXT_TIMER_VALUE = 5;
	public UIInputData uiInput;
	/// <summary>
	/// Poll countdown. When it goes negative, Update resets it to timeUntilNextOnlineUpdateMax and
	/// refreshes the lobby, so with the default of 10 the lobby re-reads manager data about every
	/// ten seconds.
	/// </summary>
	public float timeUntilNextOnlineUpdate;
	public float timeUntilNextOnlineUpdateMax = 10.0f;
	/// <summary>
	/// Set when a specific opponent is found. The start of the game is then held until the success
	/// popup's duration value drops below 27, which is checked in
	/// UpdateNewGamePopupButtonInteractions.
	/// </summary>
	public bool delayStartingGameUntilReady;
	/// <summary>
	/// The layout metrics below are design values scaled by the static uiScaleFactor and
	/// uiPositionOffset as they stand when this component is constructed; later changes to those
	/// statics do not update them.
	/// </summary>
	public float topSectionOffset = 120 * TaskManagerScript.uiScaleFactor.y;
	/// <summary>
	/// Extra vertical offset for my-turn rows, equal to rowHeight while the random-search row is
	/// shown and 0 otherwise.
	/// </summary>
	public float randomSearchRowOffset;
	public float OpponentNameFieldWidth = 361 * TaskManagerScript.uiScaleFactor.x;
	public float rowHeight = 146 * TaskManagerScript.uiScaleFactor.y;
	public float historyRowHeight = 186 * TaskManagerScript.uiScaleFactor.y;
	public float userDetailsRowHeight = 46 * TaskManagerScript.uiScaleFactor.y;
	public float rowSpacing = 10.0f * TaskManagerScript.uiScaleFactor.y;
	public float rowXOffset = TaskManagerScript.uiPositionOffset.x + 50.0f * TaskManagerScript.uiScaleFactor.x;
	public float textHeight = 60.0f * TaskManagerScript.uiScaleFactor.y;
	public float sectionSpacing = 65 * TaskManagerScript.uiScaleFactor.y;
	public float headerStickerOffset = 19 * TaskManagerScript.uiScaleFactor.y;
	public float posX;
	public float posY;
	public UnityEngine.Texture2D tempBGTexture;
	public UnityEngine.Vector2 workingPosition;
	public float rotation;
	/// <summary>
	/// Horizontal slide applied to game rows in edit mode, set to 84 scaled units in SetupScreen.
	/// </summary>
	public float slideXOffset;

	public virtual void Awake()
	{
		// Time.deltaTime is scaled by timeScale, so the poll timer and the win/loss text timer
		// would not run if an earlier scene had left time paused.
		UnityEngine.Time.timeScale = 1;
		UnityEngine.GameObject applicationController = null;
		// The managers live on a shared ApplicationController object. The Background component is
		// looked up on this object, but only when that controller exists.
		applicationController = UnityEngine.GameObject.Find("ApplicationController");
		if ((bool)applicationController)
		{
			taskMgrScript = (TaskManagerScript)applicationController.GetComponent("TaskManagerScript");	
			onlineMgrScript = (OnlineMultiplayerManagerScript)applicationController.GetComponent("OnlineMultiplayerManagerScript");
			backgroundScript = (Background)GetComponent("Background");
		}
		// Unless the manager is set to refresh only on push notifications, a refresh is forced as
		// soon as the lobby opens.
		if( !onlineMgrScript.ShouldRefreshOnlyOnPush() )
		{
			onlineMgrScript.ForceGameRefresh();
		}
		parentScript = (MenuControllerScript)GetComponent("MenuControllerScript");
		// Clears all popup, search and edit flags, so a lobby that is reopened starts from the
		// plain list view.
		clickedButton = (LobbyButtonIDs)( -1 );
		activeGamesCount = -1;
		contactListOpened = false;
		newGamePopupOpen = false;
		manualSearchSelected = false;
		emailClientOpen = false;
		randomGameSearch = null;
		opponentSearchString = string.Empty;
		// Nulled before SetupScreen so that it builds the text field from the empty
		// opponentSearchString instead of copying text from an older field.
		manualSearchTextField = null;
		// The order matters: textures must be loaded before SetupScreen creates buttons with them,
		// and SetupScreen (through CreateLobbyLayout) must create the row arrays before
		// UpdateLobbyGames fills them.
		LoadUIAssetLobby();
		SetupScreen();
		UpdateLobbyGames();
		// The spinner is centred horizontally and sits 100 scaled units above the bottom. With a
		// 1024-wide screen and scale 1, x = (1024 - 80) / 2 = 472.
		UnityEngine.Vector2 progressPosition = new UnityEngine.Vector2( ( UnityEngine.Screen.width - ( 80*TaskManagerScript.uiScaleFactor.x ) ) / 2, UnityEngine.Screen.height - ( 100*TaskManagerScript.uiScaleFactor.x ) );
		progressSpinner =  new UIProgressSpinner( progressPosition, 80*TaskManagerScript.uiScaleFactor.y );
		// The practice-played tracker decides when the e-mail prompt may appear. It must be at
		// least 6 and must not leave remainder 2 when divided by 3: a value of 8 gives 8 % 3 = 2
		// and skips the prompt, while 7 gives 1 and allows it.
		bool recentFriendDisplayed = ( ProfileManager.GetTrackerValue( EProfileTrackers.EProfTracker_PracticePlayed ) % 3 == 2 );
		// Either way the message is marked as displayed, so this check passes at most once per
		// profile, and only a profile with no stored online e-mail ever sees the popup.
		if( !ProfileManager.GetEmailMessageDisplayed() && ProfileManager.GetTrackerValue( EProfileTrackers.EProfTracker_PracticePlayed ) >= 6 && !recentFriendDisplayed )
		{
			if( string.IsNullOrEmpty( ProfileManager.GetOnlineEmail() ) )
			{
				parentScript.DefinePopup( PopupMessageType.FILL_USER_EMAIL, null, PopupType.YES_NO, PopupSize.MEDIUM );
				ProfileManager.SetEmailMessageDisplayed( true );
			}
			else
			{
				ProfileManager.SetEmailMessageDisplayed( true );
			}
		}
	}

	public virtual void Update()
	{
		// sideBlocks is updated with the input gathered in the previous frame, because uiInput is
		// only refreshed further down.
		sideBlocks.Update( uiInput );
		UnityEngine.GameObject achievementPopupObj = null;
		// The achievement popup object is looked up every frame, and the reference is cleared
		// first so that OnGUI stops displaying it once the object is gone.
		achievementPopupObj = UnityEngine.GameObject.Find("AchievementPopupObj");
		achievementPopupScript = null;
		if ((bool)achievementPopupObj)
		{
			achievementPopupScript = (AchievementPopup)achievementPopupObj.GetComponent("AchievementPopup");	
		}
		int i = default(int);
		UnityEngine.Rect pos = default(UnityEngine.Rect);
		// While lobby data is being rebuilt and no popup is showing, the whole frame is skipped.
		if( updatingLobbyGameData && !parentScript.GetDisplayPopup() )
		{
			return;
		}
		// A refresh frame does only the reset and the refresh; input and notifications wait until
		// the next frame.
		if( !( timeUntilNextOnlineUpdate >= 0 ) )
		{
			timeUntilNextOnlineUpdate = timeUntilNextOnlineUpdateMax;
			UpdateLobbyGames();
		}
		else
		{
			timeUntilNextOnlineUpdate -= UnityEngine.Time.deltaTime;
			// A nonzero auto-challenge ID starts a game against that user at once. It is reset to
			// 0 afterwards so the challenge runs only once.
			if( onlineMgrScript.GetAutoChallengeOpponent() != 0 )
			{
				parentScript.NavigateToUIStage( UIStage.Idle );
				onlineMgrScript.SetOpponentEmail( string.Empty );
				onlineMgrScript.SetOpponentID( onlineMgrScript.GetAutoChallengeOpponent() );
				onlineMgrScript.StartGameAgainstUser( onlineMgrScript.GetAutoChallengeOpponent() );
				onlineMgrScript.SetAutoChallengeOpponent( 0 );
			}
			else
			{
				UpdateProcessNotifications();
				if( transitioningOut )
				{
					sideBlocks.SetTransistionOut();
					UpdateLobbyTransitionOut();
				}
				else
				{
					// NEWGAME_START is set by UpdateProcessButtonInteractions in an earlier frame
					// and consumed here. It is reset first so the popup opens only once.
					if( clickedButton == LobbyButtonIDs.NEWGAME_START )
					{
						clickedButton = LobbyButtonIDs.NUMBER_ID;
						// Below the active-game limit, the popup opens in its short option-list
						// form with an empty search text. At the limit, only the warning popup
						// appears.
						if( onlineMgrScript.GetUserNumberActiveGames() < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES )
						{
							newGamePopupOpen = true;
							manualSearchSelected = false;
							backgroundPaper[0].SetMidSectionHeight( SEARCH_NORMAL_HEIGHT * TaskManagerScript.uiScaleFactor.y );
							opponentSearchString = string.Empty;
							manualSearchTextField.SetText( opponentSearchString );
						}
						else
						{
							string maxNumberGamesTxt = null;
							// RuntimeServices.op_Addition joins the string and the integer limit
							// into one message.
							maxNumberGamesTxt = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Whoops, you have ", onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES), " games running at the same time! Please retire from one to free up a slot." );
							parentScript.DefinePopup( PopupMessageType.MAX_NUMBER_GAMES_REACHED, maxNumberGamesTxt, PopupType.OKAY, PopupSize.MEDIUM );	
						}
					}
					uiInput = parentScript.GetUIInputData();
					// Each edit or cancel animation state takes the frame to itself: no list
					// input, popup answers, spinner or error handling run until the animation
					// moves the state on.
					if( lobbyInteractionState == LobbyState.CANCEL_MY_TURN )
					{
						UpdateMyTurnCancelEditActionAnimation();
					}
					else if( lobbyInteractionState == LobbyState.EDIT_MY_TURN )
					{
						UpdateMyTurnOpenEditActionAnimation();
					}
					else if( lobbyInteractionState == LobbyState.CANCEL_THEIR_TURN )
					{
						UpdateTheirTurnCancelEditActionAnimation();
					}
					else if( lobbyInteractionState == LobbyState.EDIT_THEIR_TURN )
					{
						UpdateTheirTurnOpenEditActionAnimation();
					}
					else
					{
						// The lobby lists and the new-game popup are exclusive. While the popup is
						// open, only its buttons animate and respond, and the typed search text is
						// copied into opponentSearchString each frame.
						if( !newGamePopupOpen )
						{
							UpdateLobbyAnimations( !parentScript.GetDisplayPopup() );
							UpdateProcessButtonInteractions();
							UpdateGamesWinLossText();
						}
						else
						{
							UpdateNewGamePopupAnimations();
							UpdateNewGamePopupButtonInteractions();
							if( manualSearchTextField != null )
							{
								opponentSearchString = manualSearchTextField.GetText();
							}
						}
						// Popup answers are handled after button input. Both button handlers reset
						// uiInput after a release they act on, so one release is not taken by
						// both.
						UpdatePopupMessagesInteractions();
						if( contactListOpened )
						{
							UpdateProcessContactListOpened();
						}
						if( emailClientOpen )
						{
							UpdateProcessEmailClientOpened();
						}
						// The spinner shows only while the manager reports a game update in
						// progress.
						if( onlineMgrScript.IsUpdatingGames() )
						{
							progressSpinner.SetEnabled( true );
						}
						else
						{
							progressSpinner.SetEnabled( false );
						}
						progressSpinner.Update( uiInput );
						// Each known error gets its popup and is cleared so it shows only once;
						// any other nonzero error is cleared without a popup.
						if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerError )
						{
							parentScript.DefinePopup( PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL );
							onlineMgrScript.ClearError();
						}
						else if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.AppVersionOutdated )
						{
							onlineMgrScript.ClearError();
							parentScript.DefinePopup( PopupMessageType.APPLICATION_OUTDATED, null, PopupType.YES_NO, PopupSize.SMALL );
						}
						else if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerDownForMaintenance )
						{
							onlineMgrScript.ClearError();
							parentScript.DefinePopup( PopupMessageType.SERVER_DOWN_MAINTENANCE, null, PopupType.OKAY, PopupSize.SMALL );
						}
						else if( onlineMgrScript.GetError() != OnlineMgrErrorCodes.None )
						{
							onlineMgrScript.ClearError();
						}
					}
				}
			}
		}
	}

	public virtual void UpdateProcessContactListOpened()
	{
		ECLResult contactListResult = default(ECLResult);
		// Called each frame while contactListOpened is set. Results not listed here, such as one
		// still in progress, fall through without acknowledgement, and the result is polled again
		// next frame.
		contactListResult = (ECLResult)CLLibPlugin.CL_GetTriggerOpenContactsResult();
		switch( contactListResult )
		{	
			// A timeout, failure or missing permission ends the contact-list session without
			// changing the search text.
			case ECLResult.ECLRTimeout:
			case ECLResult.ECLRFailed:
			case ECLResult.ECLRNoPerms:
				{
					CLLibPlugin.CL_AcknowledgeTriggerOpenContactsResult();
					contactListOpened = false;
					return;
				}
		}
		// A picked contact value is lowercased, put into the search string and the text field, and
		// then used as the recipient of the invitation mail.
		if (contactListResult == ECLResult.ECLRPicked)
		{
			string singleValue = CLLibPlugin.CL_GetTriggerOpenContactsValue();
			opponentSearchString = singleValue.ToLower();
			manualSearchTextField.SetText( opponentSearchString );
			CLLibPlugin.CL_AcknowledgeTriggerOpenContactsResult();
			contactListOpened = false;
			SendInvitationToJengaEmail();
		}
	}

	public virtual void UpdateProcessEmailClientOpened()
	{
		ECLResult emailResult = default(ECLResult);
		// Called each frame while emailClientOpen is set; an in-progress result leaves every flag
		// as it is.
		emailResult = (ECLResult)CLLibPlugin.CL_GetTriggerComposeMailResult();
		if( emailResult == ECLResult.ECLRInProgress )
		{
			return;
		}
		switch( emailResult )
		{
			// Any finished result closes the popup, acknowledges the plugin and ends polling,
			// whether or not the mail was sent.
			case ECLResult.ECLRSuccess:
			case ECLResult.ECLRTimeout:
			case ECLResult.ECLRFailed:
			case ECLResult.ECLRNoPerms:
				{
					parentScript.ClosePopup();
					CLLibPlugin.CL_AcknowledgeTriggerComposeMailResult();
					emailClientOpen = false;
					return;
				}
		}
		if( emailResult == ECLResult.ECLRPicked )
		{
			parentScript.ClosePopup();
			CLLibPlugin.CL_AcknowledgeTriggerComposeMailResult();
			emailClientOpen = false;
		}
	}
	
	public virtual void UpdateNewGamePopupAnimations()
	{
		// Every popup button is updated each frame so its press and shake animations keep running
		// while the popup is open.
		backButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		newGameSearchButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		newGameSearchButton.PerformShakeAnimation();
		newGameContactsButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		newGameContactsButton.PerformShakeAnimation();
		newGameFriendsButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		newGameFriendsButton.PerformShakeAnimation();
		newGameRandomButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		newGameRandomButton.PerformShakeAnimation();
		newGameFacebookButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		newGameFacebookButton.PerformShakeAnimation();
	}

	public virtual void UpdateNewGamePopupButtonInteractions()
	{
		// The Check calls with false run during press or touch, and the ones with true run on
		// release, where their result counts as a click. The text field is checked during both
		// phases while manual search is shown.
		if( manualSearchSelected )
		{
			manualSearchTextField.Check( uiInput.m_position, false );
		}
		if( uiInput.m_touching || uiInput.m_pressed )
		{
			if( !lobbyScreenCollection.GetScrolling() )
			{
				if( !parentScript.GetDisplayPopup() )
				{
					if( manualSearchSelected )
					{
						manualSearchButton.Check( uiInput.m_position, false );
					}
					else
					{
						// The random-opponent button does not react while a random search is
						// already running, because the search row is enabled.
						if( !randomGameSearch.GetGameEnable() )
						{
							newGameRandomButton.Check( uiInput.m_position, false );	
						}
						newGameSearchButton.Check( uiInput.m_position, false );	
						newGameContactsButton.Check( uiInput.m_position, false );
						newGameFriendsButton.Check( uiInput.m_position, false );
						newGameFacebookButton.Check( uiInput.m_position, false );
						backButton.Check( uiInput.m_position, false );
					}
				}
			}
		}
		// Escape steps back one level. From manual search it returns to the option list; from the
		// option list it closes the popup, resets the option buttons' transition state so they
		// animate again next time, and turns the New Game pulse on only if the user has no active
		// games and no random search running.
		if( UnityEngine.Input.GetKeyUp( UnityEngine.KeyCode.Escape ) )
		{
			if( manualSearchSelected )
			{
				manualSearchSelected = false;
				backgroundPaper[0].SetMidSectionHeight( SEARCH_NORMAL_HEIGHT * TaskManagerScript.uiScaleFactor.y );
			}
			else
			{
				newGamePopupOpen = false;
				newGameSearchButton.m_transitionState = 0;
				newGameContactsButton.m_transitionState = 0;
				newGameFriendsButton.m_transitionState = 0;
				newGameRandomButton.m_transitionState = 0;
				newGameFacebookButton.m_transitionState = 0;
				clickedButton = LobbyButtonIDs.NUMBER_ID;
				if( onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress() )
				{
					newGameStartButton.m_bPulse = true;	
				}
				else
				{
					newGameStartButton.m_bPulse = false;	
				}
			}
		}
		else if( uiInput.m_released )
		{
			if( !lobbyScreenCollection.GetScrolling() )
			{
				if( !parentScript.GetDisplayPopup() )
				{
					if( manualSearchSelected )
					{
						manualSearchTextField.Check( uiInput.m_position, true );
					}
					// The back button on release does the same as Escape, one level at a time.
					if( backButton.Check( uiInput.m_position, true ) )
					{
						if( manualSearchSelected )
						{
							manualSearchSelected = false;	
							backgroundPaper[0].SetMidSectionHeight( SEARCH_NORMAL_HEIGHT * TaskManagerScript.uiScaleFactor.y );
						}
						else
						{
							newGamePopupOpen = false;
							newGameSearchButton.m_transitionState = 0;
							newGameContactsButton.m_transitionState = 0;
							newGameFriendsButton.m_transitionState = 0;
							newGameRandomButton.m_transitionState = 0;
							newGameFacebookButton.m_transitionState = 0;
							clickedButton = LobbyButtonIDs.NUMBER_ID;
							if( onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress() )
							{
								newGameStartButton.m_bPulse = true;	
							}
							else
							{
								newGameStartButton.m_bPulse = false;	
							}
						}
					}
					string maxNumberGamesTxt = null;
					float moveDownAmount = default(float);
					if( !manualSearchSelected )
					{
						// The option buttons ignore taps while the mail composer or contact list
						// is open. Each option can be hit on its icon or on its title text.
						if( !emailClientOpen && !contactListOpened )
						{
							if( ( newGameContactsButton != null && ( newGameContactsButton.Check( uiInput.m_position, true ) || ( contactListTitleObject != null && contactListTitleObject.Check( uiInput.m_position, true ) ) ) ) )
							{
								// The input is reset before the contact list opens so the same
								// release is not handled again. The result is then polled by
								// UpdateProcessContactListOpened.
								uiInput.Reset();
								CLLibPlugin.CL_TriggerOpenContacts();
								contactListOpened = true;
							}
							else if( newGameFriendsButton.Check( uiInput.m_position, true ) || friendTitleObject.Check( uiInput.m_position, true ) )
							{
								// Only recorded here; the navigation to the friends list happens
								// at the end of this method.
								clickedButton = LobbyButtonIDs.NEWGAME_FRIENDS;
							}
							else if( !randomGameSearch.GetGameEnable() && ( newGameRandomButton.Check( uiInput.m_position, true ) || randomOpponentTitleObject.Check( uiInput.m_position, true ) ) )
							{
								// The game limit is checked again at the moment of the tap, since
								// the popup may have been opened when fewer games were active.
								if( onlineMgrScript.GetUserNumberActiveGames() < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES )
								{
									clickedButton = LobbyButtonIDs.NEWGAME_RANDOM;
									FindRandomGame( false );
								}
								else
								{
									maxNumberGamesTxt = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Whoops, you have ", onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES), " games running at the same time! Please retire from one to free up a slot." );
									parentScript.DefinePopup( PopupMessageType.MAX_NUMBER_GAMES_REACHED, maxNumberGamesTxt, PopupType.OKAY, PopupSize.MEDIUM );
								}
							}
							else if( newGameFacebookButton.Check( uiInput.m_position, true ) || facebookOpponentTitleObject.Check( uiInput.m_position, true ) )
							{
								clickedButton = LobbyButtonIDs.NEWGAME_FACEBOOK;
							}
							else if( newGameSearchButton.Check( uiInput.m_position, true ) || searchTitleObject.Check( uiInput.m_position, true ) )
							{
								moveDownAmount = SEARCH_LARGE_HEIGHT;
								opponentSearchString = string.Empty;
								manualSearchTextField.SetText( opponentSearchString );
								backgroundPaper[0].SetMidSectionHeight( moveDownAmount * TaskManagerScript.uiScaleFactor.y );
								manualSearchSelected = true;
							}
						}
					}
					string sanitizedOpponentName = null;
					if( manualSearchSelected && manualSearchButton.Check( uiInput.m_position, true ) )
					{
						// On submit, keyboards are hidden and text made only of spaces is cleared.
						// Empty text, or text that sanitises to an empty name, starts no search.
						opponentSearchString = manualSearchTextField.GetText();
						UITextObject.HideAllKeyboards();
						if( ProfileManager.ContainsOnlySpaces( opponentSearchString ) )
						{
							opponentSearchString = string.Empty;
							manualSearchTextField.SetText( opponentSearchString );
						}
						sanitizedOpponentName = !string.IsNullOrEmpty( opponentSearchString ) ? ProfileManager.SanitiseOnlineUserName( opponentSearchString ) : string.Empty;
						if( !string.IsNullOrEmpty( sanitizedOpponentName ) )
						{
							clickedButton = LobbyButtonIDs.NEWGAME_SEARCH;
							UnityEngine.Rect stickerPosition = default(UnityEngine.Rect);
							stickerPosition.x = taskMgrScript.UIWidth / 2f - ( stickerOnline.width / 2f ) * TaskManagerScript.uiScaleFactor.x;
							stickerPosition.y = 316*TaskManagerScript.uiScaleFactor.y;
							stickerPosition.width =	stickerOnline.width * TaskManagerScript.uiScaleFactor.x;
							stickerPosition.height = stickerOnline.height * TaskManagerScript.uiScaleFactor.y;
							// A search shows a notice popup with the sanitised name, then starts
							// the manager's search as a coroutine on this component.
							parentScript.DefinePopup( PopupMessageType.FINDING_OPPONENT, RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Finding ", sanitizedOpponentName ), "..." ), PopupType.NOTICE, PopupSize.SMALL );
							StartCoroutine( onlineMgrScript.FindSpecifiedOpponent( sanitizedOpponentName ) );
						}
					}
					// Every release handled while the popup is open is consumed here, whatever it
					// hit.
					uiInput.Reset();	
				}
			}
		}
		// Going to the friends list closes the popup and ends this scene first; EndScene destroys
		// this component at the end of the frame.
		if( clickedButton == LobbyButtonIDs.NEWGAME_FRIENDS )
		{
			newGamePopupOpen = false;
			EndScene();
			parentScript.NavigateToUIStage( UIStage.FriendsList );
		}
		else if( clickedButton == LobbyButtonIDs.NEWGAME_FACEBOOK )
		{
			// The Facebook invite does not change the lobby, so the action is cleared straight
			// away to keep it from repeating next frame.
			FacebookUtil.InviteFriends();
			clickedButton = (LobbyButtonIDs)( -1 );
		}
		// After a successful specific search the game start is held back. Once the success popup's
		// duration value falls below 27, the flag is cleared so HandleManualSearchSuccessful runs
		// only once.
		if( parentScript.GetPopupMessageType() == PopupMessageType.SUCCESS_OPPONENT_FOUND )
		{
			if( delayStartingGameUntilReady )
			{
				if( parentScript.GetDisplayPopupDuration() < 27 )
				{
					delayStartingGameUntilReady = false;
					HandleManualSearchSuccessful();	
				}
			}
		}
	}

	public virtual void UpdateProcessNotifications()
	{		
		int gameI = default(int);
		UnityEngine.Rect position = default(UnityEngine.Rect);
		// New challenges are looked for only when no popup is showing and the last popup type was
		// not a challenge. A challenge popup defined here stores its game in processingGameID and
		// clears the yes/no flags so old answers cannot close it.
		if( !parentScript.GetDisplayPopup() && parentScript.GetPopupMessageType() != PopupMessageType.NEW_GAME_CHALLENGE )
		{
			string opponentDisplayName = null;
			for( gameI = 0; gameI < numberGamesMyTurn; ++gameI )
			{
				if( onlineMgrScript.GetGameIsNewChallenge( OnlineGameType.MY_TURN, gameI ) )
				{
					opponentDisplayName = RuntimeServices.op_Addition( onlineMgrScript.GetGameOpponentDisplayName( OnlineGameType.MY_TURN, gameI ), " has challenged you to a game!" );
					processingGameID = myTurnGames[ gameI ].m_gameID;
					yesButtonClicked = false;
					noButtonClicked = false;
					parentScript.DefinePopup( PopupMessageType.NEW_GAME_CHALLENGE, opponentDisplayName, PopupType.YES_NO, PopupSize.SMALL );
				}
			}
		}
		else if( parentScript.GetPopupMessageType() == PopupMessageType.NEW_GAME_CHALLENGE )
		{
			// A challenge popup stays open until the manager reports the accept or decline
			// processed. The list is then refreshed and the flag cleared, but the popup closes
			// only if the user actually answered.
			if( onlineMgrScript.GetNewChallengeProcessed() )
			{
				UpdateLobbyGames();
				onlineMgrScript.ClearNewChallengeProcessed();
				if( yesButtonClicked || noButtonClicked )
				{
					parentScript.ClosePopup();
				}
			}
		}
		else if( parentScript.GetPopupMessageType() == PopupMessageType.WON_GAME )
		{
			// A won-game popup closes after either answer, with a refresh first so the finished
			// game leaves the lists.
			if( ( yesButtonClicked || noButtonClicked ) )
			{
				UpdateLobbyGames();
				parentScript.ClosePopup();
			}
		}
		// At most one pending notification is shown per frame, and only when no popup is up. It is
		// popped right after its popup is defined, so a notification type with no branch here is
		// dropped without a popup.
		if( onlineMgrScript.GetNumberPendingNotifications() > 0 && !parentScript.GetDisplayPopup() )
		{
			PushStackEntry notification = null;
			notification = onlineMgrScript.GetPendingPushNotification();
			if( notification.m_type == PushNotificationType.RESIGNED_GAME )
			{
				parentScript.DefinePopup( PopupMessageType.RESIGNED_GAME, notification.m_message, PopupType.OKAY, PopupSize.SMALL );
			}
			else if( notification.m_type == PushNotificationType.DECLINE_NOTICE )
			{
				parentScript.DefinePopup( PopupMessageType.PUSH_NOTIFICATION_GAME_DECLINED, notification.m_message, PopupType.OKAY, PopupSize.SMALL );
			}
			else if( notification.m_type == PushNotificationType.PUSH_NOTIFICATION_NUDGE_OPPONENT )
			{
				parentScript.DefinePopup( PopupMessageType.PUSH_NOTIFICATION_NUDGE_OPPONENT, notification.m_message, PopupType.OKAY, PopupSize.SMALL );
			}
			else if( notification.m_type == PushNotificationType.REMATCH_REMINDER )
			{
				parentScript.DefinePopup( PopupMessageType.REMATCH_REMINDER, RuntimeServices.op_Addition( RuntimeServices.op_Addition( "You can challenge ", onlineMgrScript.GetLastGameOpponentDisplayName() ), " to a rematch from your History!" ), PopupType.OKAY, PopupSize.SMALL );
			}
			else if( notification.m_type == PushNotificationType.WON_GAME )
			{
				// For a won game the notification's integer value is kept as the game ID, because
				// a yes answer later resumes that game to show the final move.
				processingGameID = notification.iValue;
				parentScript.DefinePopup( PopupMessageType.WON_GAME, RuntimeServices.op_Addition( notification.m_message, "\nDo you want to see what happened?" ), PopupType.YES_NO, PopupSize.MEDIUM );
			}
			onlineMgrScript.PopPendingPushNotification();
		}
	}

	public virtual void UpdateLobbyAnimations( bool allowScrolling )
	{			
		int gameI = default(int);
		int gameB = default(int);
		backButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		backButton.PerformShakeAnimation();
		// The list scrolls only when the caller allows it; Update passes false while any popup is
		// showing.
		if( allowScrolling )
		{
			lobbyScreenCollection.Move( uiInput );
		}
		// While the list scrolls, hover highlights are cleared so dragging does not leave buttons
		// lit. On a GAME_SCREEN_MAC layout this happens only when the window width equals
		// uiSmallWindowWidth.
		if( lobbyScreenCollection.GetScrolling() && ( taskMgrScript.UIScreenSize != ScreenSize.GAME_SCREEN_MAC || UnityEngine.Screen.width == TaskManagerScript.uiSmallWindowWidth ) )
		{
			backButton.m_hoveredOver = false;
			newGameStartButton.m_hoveredOver = false;
			myTurnEditActionButton.m_hoveredOver = false;
			theirTurnEditActionButton.m_hoveredOver = false;
			for( gameI = 0; gameI < numberGamesMyTurn; ++gameI )
			{
				for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( myTurnGames[ gameI ].m_gameButtons ); ++gameB )
				{
					if( myTurnGames[ gameI ].m_gameButtons[ gameB ] != null )
					{
						myTurnGames[ gameI ].m_gameButtons[ gameB ].m_hoveredOver = false;
					}
				}
			}
			for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( theirTurnGames ); ++gameI )
			{
				for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( theirTurnGames[ gameI ].m_gameButtons ); ++gameB )
				{
					if( theirTurnGames[ gameI ].m_gameButtons[ gameB ] != null )
					{
						theirTurnGames[ gameI ].m_gameButtons[ gameB ].m_hoveredOver = false;
					}
				}
			}
			for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( previousGames ); ++gameI )
			{
				for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( previousGames[ gameI ].m_gameButtons ); ++gameB )
				{
					if( previousGames[ gameI ].m_gameButtons[ gameB ] != null )
					{
						previousGames[ gameI ].m_gameButtons[ gameB ].m_hoveredOver = false;
					}
				}
			}
		}
		else
		{
			backButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		}
		newGameStartButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		newGameStartButton.PerformShakeAnimation();
		myTurnEditActionButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		myTurnEditActionButton.PerformShakeAnimation();
		theirTurnEditActionButton.Update( uiInput, lobbyScreenCollection.GetScrolling() );
		theirTurnEditActionButton.PerformShakeAnimation();
		// Button 3 is the resign button (see UpdateProcessButtonInteractions). It is skipped here
		// because the edit-mode animations drive its update and shake or shrink.
		for( gameI = 0; gameI < numberGamesMyTurn; ++gameI )
		{
			for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( myTurnGames[ gameI ].m_gameButtons ); ++gameB )
			{
				if( gameB != 3 && myTurnGames[ gameI ].m_gameButtons[ gameB ] != null )
				{
					myTurnGames[ gameI ].m_gameButtons[ gameB ].Update( uiInput, lobbyScreenCollection.GetScrolling() );
					myTurnGames[ gameI ].m_gameButtons[ gameB ].PerformShakeAnimation();	
				}
			}
		}
		for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( theirTurnGames ); ++gameI )
		{
			for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( theirTurnGames[ gameI ].m_gameButtons ); ++gameB )
			{
				if( gameB != 3 && theirTurnGames[ gameI ].m_gameButtons[ gameB ] != null )
				{
					theirTurnGames[ gameI ].m_gameButtons[ gameB ].Update( uiInput, lobbyScreenCollection.GetScrolling() );
					theirTurnGames[ gameI ].m_gameButtons[ gameB ].PerformShakeAnimation();	
				}
			}
		}
		for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( previousGames ); ++gameI )
		{
			for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( previousGames[ gameI ].m_gameButtons ); ++gameB )
			{
				if( gameB != 3 && previousGames[ gameI ].m_gameButtons[ gameB ] != null )
				{
					previousGames[ gameI ].m_gameButtons[ gameB ].Update( uiInput, lobbyScreenCollection.GetScrolling() );
					previousGames[ gameI ].m_gameButtons[ gameB ].PerformShakeAnimation();	
				}
			}
		}
	}

	/// <summary>
	/// Only rows whose opponent is a friend are changed. Each time the timer runs out it restarts
	/// at ANIMATE_WINLOSSTEXT_TIMER_VALUE and flips the text: with the value 5 and the starting
	/// flag false, after 5 seconds the rows show the opponent's overall record from the server,
	/// after 10 the recorded head-to-head record with streak, and so on.
	/// </summary>
	public virtual void UpdateGamesWinLossText()
	{	
		int wins = default(int);
		int losses = default(int);
		int streak = default(int);
		int gameI = default(int);
		winLossTextAnimTimer -= UnityEngine.Time.deltaTime;
		if( winLossTextAnimTimer <= 0 )
		{
			winLossTextAnimTimer = ANIMATE_WINLOSSTEXT_TIMER_VALUE;
			showTotalWinsLosses = !showTotalWinsLosses;
			if( showTotalWinsLosses )
			{
				// Overall totals come from the manager by section and index, so the row index must
				// line up with the manager's list order for that section.
				for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( myTurnGames ); ++gameI )
				{
					if( ProfileManager.HaveFriendID( myTurnGames[ gameI ].m_opponentID ) )
					{
						wins = onlineMgrScript.GetOpponentWins( OnlineGameType.MY_TURN, gameI );
						losses = onlineMgrScript.GetOpponentLosses( OnlineGameType.MY_TURN, gameI );
						myTurnGames[ gameI ].SetWinsLossesText( string.Empty, wins, losses, 0, false, false );
					}
				}
				for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( theirTurnGames ); ++gameI )
				{
					if( ProfileManager.HaveFriendID( theirTurnGames[ gameI ].m_opponentID ) )
					{
						wins = onlineMgrScript.GetOpponentWins( OnlineGameType.THEIR_TURN, gameI );
						losses = onlineMgrScript.GetOpponentLosses( OnlineGameType.THEIR_TURN, gameI );
						theirTurnGames[ gameI ].SetWinsLossesText( string.Empty, wins, losses, 0, false, false );
					}
				}
				for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( previousGames ); ++gameI )
				{
					if( ProfileManager.HaveFriendID( previousGames[ gameI ].m_opponentID ) )
					{
						wins = onlineMgrScript.GetOpponentWins( OnlineGameType.PREVIOUS, gameI );
						losses = onlineMgrScript.GetOpponentLosses( OnlineGameType.PREVIOUS, gameI );
						previousGames[ gameI ].SetWinsLossesText( string.Empty, wins, losses, 0, false, false );
					}
				}
			}
			else
			{
				for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( myTurnGames ); ++gameI )
				{
					if( ProfileManager.HaveFriendID( myTurnGames[ gameI ].m_opponentID ) )
					{
						// Head-to-head records come from the local profile, keyed by the
						// opponent's ID.
						wins = ProfileManager.GetRecordedWinsAgainstFriendID( myTurnGames[ gameI ].m_opponentID );
						losses = ProfileManager.GetRecordedLossesAgainstFriendID( myTurnGames[ gameI ].m_opponentID );
						streak = ProfileManager.GetRecordedStreakAgainstFriendID( myTurnGames[ gameI ].m_opponentID );
						myTurnGames[ gameI ].SetWinsLossesText( "Against You - ", wins, losses, streak, true, true );
					}
				}
				for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( theirTurnGames ); ++gameI )
				{
					if( ProfileManager.HaveFriendID( theirTurnGames[ gameI ].m_opponentID ) )
					{
						wins = ProfileManager.GetRecordedWinsAgainstFriendID( theirTurnGames[ gameI ].m_opponentID );
						losses = ProfileManager.GetRecordedLossesAgainstFriendID( theirTurnGames[ gameI ].m_opponentID );
						streak = ProfileManager.GetRecordedStreakAgainstFriendID( theirTurnGames[ gameI ].m_opponentID );
						theirTurnGames[ gameI ].SetWinsLossesText( "Against You - ", wins, losses, streak, true, true );
					}
				}
				for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( previousGames ); ++gameI )
				{
					if( ProfileManager.HaveFriendID( previousGames[ gameI ].m_opponentID ) )
					{
						wins = ProfileManager.GetRecordedWinsAgainstFriendID( previousGames[ gameI ].m_opponentID );
						losses = ProfileManager.GetRecordedLossesAgainstFriendID( previousGames[ gameI ].m_opponentID );
						streak = ProfileManager.GetRecordedStreakAgainstFriendID( previousGames[ gameI ].m_opponentID );
						previousGames[ gameI ].SetWinsLossesText( "Against You - ", wins, losses, streak, true, true );
					}
				}
			}
		}
	}

	public virtual void UpdateProcessButtonInteractions()
	{
		UnityEngine.Rect stickerPosition = default(UnityEngine.Rect);
		int i = default(int);
		// Press phase: buttons are checked only to show their pressed state. My-turn rows check
		// buttons 0, 3 and 2 without null checks, while their-turn rows check 3, 2 and 4 and skip
		// null entries.
		if( uiInput.m_touching || uiInput.m_pressed )
		{
			if( !lobbyScreenCollection.GetScrolling() )
			{
				if( !parentScript.GetDisplayPopup() )
				{
					myTurnEditActionButton.Check( uiInput.m_position, false );
					theirTurnEditActionButton.Check( uiInput.m_position, false );
					newGameStartButton.Check( uiInput.m_position, false );
					backButton.Check( uiInput.m_position, false );
					for( i = 0; i < numberGamesMyTurn; ++i )
					{
						myTurnGames[ i ].m_gameButtons[ 0 ].Check( uiInput.m_position, false );
						myTurnGames[ i ].m_gameButtons[ 3 ].Check( uiInput.m_position, false );
						myTurnGames[ i ].m_gameButtons[ 2 ].Check( uiInput.m_position, false );
					}
					for( i = 0; i < UnityScript.Lang.Extensions.get_length( theirTurnGames ); ++i )
					{
						if( theirTurnGames[ i ].m_gameButtons[ 3 ] != null )
						{
							theirTurnGames[ i ].m_gameButtons[ 3 ].Check( uiInput.m_position, false );
						}
						if( theirTurnGames[ i ].m_gameButtons[ 2 ] != null )
						{
							theirTurnGames[ i ].m_gameButtons[ 2 ].Check( uiInput.m_position, false );
						}
						if( theirTurnGames[ i ].m_gameButtons[ 4 ] != null )
						{
							theirTurnGames[ i ].m_gameButtons[ 4 ].Check( uiInput.m_position, false );
						}
					}
				}
			}
		}
		// Escape always leaves the lobby: transitioningOut makes Update run
		// UpdateLobbyTransitionOut from the next frame, which navigates back because clickedButton
		// is BACK.
		if( UnityEngine.Input.GetKeyUp( UnityEngine.KeyCode.Escape ) )
		{
			transitioningOut = true;
			clickedButton = LobbyButtonIDs.BACK;
		}
		else if( uiInput.m_released )
		{
			if( !lobbyScreenCollection.GetScrolling() )
			{
				if( !parentScript.GetDisplayPopup() )
				{	
					string opponentName = null;
					if( backButton.Check( uiInput.m_position, true ) )
					{
						transitioningOut = true;
						clickedButton = LobbyButtonIDs.BACK;
					}
					else if( newGameStartButton.Check( uiInput.m_position, true ) )
					{
						// The popup itself opens on the next frame in Update, after the game-limit
						// check.
						clickedButton = LobbyButtonIDs.NEWGAME_START;
						newGameStartButton.m_bPulse = false;
					}
					else if( myTurnEditActionButton.Check( uiInput.m_position, true ) )
					{
						ToggleMyTurnEditActionButton();
					}
					else if( theirTurnEditActionButton.Check( uiInput.m_position, true ) )
					{
						ToggleTheirTurnEditActionButton();
					}
					else
					{
						// Button 0 resumes the game, button 3 asks to resign, and button 2 adds
						// the opponent as a friend. The first matching row in this section ends
						// the scan of my-turn rows.
						for( i = 0; i < numberGamesMyTurn; ++i )
						{
							if( myTurnGames[ i ].m_gameButtons[ 0 ].Check( uiInput.m_position, true ) )
							{
								// The game ID is kept so OnlineResumeGameCompletedCallback can
								// name the opponent if that game turns out to have been resigned.
								processingGameID = myTurnGames[ i ].m_gameID;
								parentScript.DefinePopup( PopupMessageType.LOADING_GAME, null, PopupType.NOTICE, PopupSize.SMALL );
								StartCoroutine( onlineMgrScript.ResumeGame( myTurnGames[ i ].m_gameID, onlineMgrScript.GetGameIsNewRandom( OnlineGameType.MY_TURN, i ), false ) );
								break;
							}
							else if( myTurnGames[ i ].m_gameButtons[ 3 ].Check( uiInput.m_position, true ) )
							{
								processingGameID = myTurnGames[ i ].m_gameID;
								yesButtonClicked = false;
								noButtonClicked = false;
								parentScript.DefinePopup( PopupMessageType.CONFIRM_RESIGN_GAME, null, PopupType.YES_NO, PopupSize.SMALL );
								break;
							}
							else if( myTurnGames[ i ].m_gameButtons[ 2 ].Check( uiInput.m_position, true ) )
							{
								AddPlayerToFriendList( myTurnGames[ i ].m_gameID );
								break;
							}
						}
						// On their-turn rows, button 4 asks whether to nudge the opponent, with
						// the opponent's display name in the question.
						for( i = 0; i < UnityScript.Lang.Extensions.get_length( theirTurnGames ); ++i )
						{
							if( theirTurnGames[ i ].m_gameButtons[ 4 ] != null && theirTurnGames[ i ].m_gameButtons[ 4 ].Check( uiInput.m_position, true ) )
							{
								opponentName = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Would you like to nudge ", onlineMgrScript.GetGameOpponentDisplayName( OnlineGameType.THEIR_TURN, i ) ), "?" );
								processingGameID = theirTurnGames[ i ].m_gameID;
								yesButtonClicked = false;
								noButtonClicked = false;
								parentScript.DefinePopup( PopupMessageType.CONFIRM_PUSH_NOTIFICATION_NUDGE_OPPONENT, opponentName, PopupType.YES_NO, PopupSize.SMALL );
							}
							if( theirTurnGames[ i ].m_gameButtons[ 3 ] != null && theirTurnGames[ i ].m_gameButtons[ 3 ].Check( uiInput.m_position, true ) )
							{
								processingGameID = theirTurnGames[ i ].m_gameID;
								yesButtonClicked = false;
								noButtonClicked = false;
								parentScript.DefinePopup( PopupMessageType.CONFIRM_RESIGN_GAME, null, PopupType.YES_NO, PopupSize.SMALL );
								break;
							}
							else if( theirTurnGames[ i ].m_gameButtons[ 2 ] != null && theirTurnGames[ i ].m_gameButtons[ 2 ].Check( uiInput.m_position, true ) )
							{
								AddPlayerToFriendList( theirTurnGames[ i ].m_gameID );
								break;
							}
						}
						for( i = 0; i < UnityScript.Lang.Extensions.get_length( previousGames ); ++i )
						{
							// Button 0 of a history row starts a rematch against that opponent, if
							// the user is below the active-game limit. HISTORY_REPLAY is recorded
							// so OnlineConfirmUserExistCallback logs the rematch stat.
							if( previousGames[ i ].m_gameButtons[ 0 ].Check( uiInput.m_position, true ) )
							{
								if( onlineMgrScript.GetUserNumberActiveGames() < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES )
								{
									clickedButton = LobbyButtonIDs.HISTORY_REPLAY;
									parentScript.DefinePopup( PopupMessageType.LOADING_GAME, null, PopupType.NOTICE, PopupSize.SMALL );
									onlineMgrScript.StartGameAgainstUser( previousGames[ i ].m_opponentID );										
								}
								else
								{
									opponentName = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Whoops, you have ", onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES), " games running at the same time! Please retire from one to free up a slot." );	
									parentScript.DefinePopup( PopupMessageType.MAX_NUMBER_GAMES_REACHED, opponentName, PopupType.OKAY, PopupSize.MEDIUM );	
								}
								break;
							}
							else if( previousGames[ i ].m_gameButtons[ 2 ] != null && previousGames[ i ].m_gameButtons[ 2 ].Check( uiInput.m_position, true ) )
							{
								AddPlayerToFriendList( previousGames[ i ].m_gameID );
								break;
							}
						}
					}
					// Any release reaching this point is consumed, so
					// UpdatePopupMessagesInteractions later in the same frame does not see it.
					uiInput.Reset();		
				}
			}
		}
	}

	/// <summary>
	/// Runs every frame while transitioningOut is set. It flags every row button, including rows
	/// past the counts, and the fixed buttons to animate out.
	/// </summary>
	public virtual void UpdateLobbyTransitionOut()
	{
		int gameI = default(int);
		int gameB = default(int);
		for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( myTurnGames ); ++gameI )
		{
			for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( myTurnGames[ gameI ].m_gameButtons ); ++gameB )
			{
				if( myTurnGames[ gameI ].m_gameButtons[ gameB ] != null )
				{
					myTurnGames[ gameI ].m_gameButtons[ gameB ].SetTransitioningOut( true );
				}
			}
		}
		for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( theirTurnGames ); ++gameI )
		{
			for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( theirTurnGames[ gameI ].m_gameButtons ); ++gameB )
			{
				if( theirTurnGames[ gameI ].m_gameButtons[ gameB ] != null )
				{
					theirTurnGames[ gameI ].m_gameButtons[ gameB ].SetTransitioningOut( true );
				}
			}
		}
		for( gameI = 0; gameI < UnityScript.Lang.Extensions.get_length( previousGames ); ++gameI )
		{
			for( gameB = 0; gameB < UnityScript.Lang.Extensions.get_length( previousGames[ gameI ].m_gameButtons ); ++gameB )
			{
				if( previousGames[ gameI ].m_gameButtons[ gameB ] != null )
				{
					previousGames[ gameI ].m_gameButtons[ gameB ].SetTransitioningOut( true );
				}
			}
		}
		myTurnEditActionButton.SetTransitioningOut( true );
		theirTurnEditActionButton.SetTransitioningOut( true );
		newGameStartButton.SetTransitioningOut( true );
		backButton.SetTransitioningOut( true );
		// For BACK the manager mode is reset, this component is scheduled for destruction, and the
		// UI steps back one stage.
		if( clickedButton == LobbyButtonIDs.BACK )
		{
			onlineMgrScript.ResetMode();
			EndScene();
			parentScript.NavigateBackUI();
		}
	}

	public virtual void LoadUIAssetLobby()
	{
		// Textures are loaded by resource name, and EndScene later drops most of these references.
		addPlayerTexture = TextureUtil.LoadTexture( "Button_AddToFriends" );
		searchingTexture = TextureUtil.LoadTexture( "Button_Searching" );
		newGameOptionsTexture = TextureUtil.LoadTexture( "Buttons_OnlineOptions" );
		facebookIcon = TextureUtil.LoadTexture( "facebook_icon" );
		resignButtonTexture = TextureUtil.LoadTexture( "Button_Flag" );
		boostsWhiteBGBox = TextureUtil.LoadTexture( "Flashes" );
		searchButtonTexture = TextureUtil.LoadTexture( "Button_Search" );
		playButtonTexture = TextureUtil.LoadTexture( "Button_LobbyPlay" );
		playButtonStickerTexture = TextureUtil.LoadTexture( "Sticker_Play" );
		newGameButtonTexture = TextureUtil.LoadTexture( "Button_NewGame" );
		nudgeButtonTexture = TextureUtil.LoadTexture( "Button_Nudge" );
		editActionTexture = TextureUtil.LoadTexture( "Button_Edit" );
		cancelActionTexture = TextureUtil.LoadTexture( "Button_Cancel" );
		stickerArrow = TextureUtil.LoadTexture( "Sticker_arrow" );
		onlineTexture = TextureUtil.LoadTexture( "Button_Online" );
		stickerOnline = TextureUtil.LoadTexture( "sticker_online" );
	}

	public virtual void SetupScreen()
	{
		UnityEngine.Vector2 pressedScale = new UnityEngine.Vector2( 0.1f, 0.1f );
		// Sound ID passed to every button created here.
		float clickSoundId = 12;
		UnityEngine.Rect position = default(UnityEngine.Rect);
		UnityEngine.Rect texturePosition = default(UnityEngine.Rect);
		int optionsButtonId = default(int);
		bool isMac = taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC ;
		// Added to the y position of several popup elements; at 0 it leaves them at their design
		// positions.
		float activeGamesNumberOffset = 0;
		sideBlocks = new UISideBlocks();
		// Positions are given in design units; Controls.CreateRect scales them and can take the
		// size from a texture.
		position = Controls.CreateRect( 34, 22, onlineTexture );
		titleObject = new UITextureObject( position, onlineTexture );
		titleObject.m_rotation = -10;
		position = Controls.CreateRect( 171, 24, stickerOnline );
		titleStickerObject = new UITextureObject( position, stickerOnline );
		// Five slots each; CreateLobbyLayout fills indices 1 to 3 and this method fills 0 and 4.
		backgroundPaper = new UIPaperObject[ 5 ];
		headerSticker = new UIHeaderStickerObject[ 5 ];
		position = Controls.CreateRect( 4, 865, taskMgrScript.buttonBack );
		backButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.WHITE, taskMgrScript.buttonBack, clickSoundId, 0.423f, pressedScale );
		position = Controls.CreateRect( 472, 32, newGameButtonTexture );
		newGameStartButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, newGameButtonTexture, clickSoundId, 0.0f, new UnityEngine.Vector2( 0.1f, 0.1f ) );
		position = Controls.CreateRect( 485, 199, 130, 72 );
		myTurnEditActionButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, editActionTexture, clickSoundId, 0.0f, new UnityEngine.Vector2( 0.1f, 0.1f ) );
		position = Controls.CreateRect( 482, 399, 130, 72 );
		theirTurnEditActionButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, editActionTexture, clickSoundId, 0.0f, new UnityEngine.Vector2( 0.1f, 0.1f ) );
		// The popup dimmer is stretched over the whole screen and drawn under the new-game popups.
		popupBackground = new UITextureObject( new UnityEngine.Rect( 0, 0, 0, 0 ), boostsWhiteBGBox );
		popupBackground.m_position = new UnityEngine.Rect( 0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height );
		optionsButtonId = 1;
		position = Controls.CreateRect( 26, 43, taskMgrScript.paperTop );
		backgroundPaper[ 0 ] = new UIPaperObject( position, optionsButtonId, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true );
		// The popup paper keeps the size that matches the current search mode, in case the screen
		// is rebuilt while manual search is shown.
		if( !manualSearchSelected )
		{
			backgroundPaper[ 0 ].SetMidSectionHeight( SEARCH_NORMAL_HEIGHT * TaskManagerScript.uiScaleFactor.y );
		}
		else
		{
			backgroundPaper[ 0 ].SetMidSectionHeight( SEARCH_LARGE_HEIGHT * TaskManagerScript.uiScaleFactor.y );
		}
		position = Controls.CreateRect( 152, (int)(24 + activeGamesNumberOffset), taskMgrScript.headerSticker );
		headerSticker[ 0 ] = new UIHeaderStickerObject( position, -4.4f, taskMgrScript.headerSticker, "Create Game" );
		optionsButtonId = 1;
		position = Controls.CreateRect( 26, 500, taskMgrScript.paperTop );
		backgroundPaper[ 4 ] = new UIPaperObject( position, optionsButtonId, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true );
		backgroundPaper[ 4 ].SetMidSectionHeight( SEARCH_NORMAL_HEIGHT * TaskManagerScript.uiScaleFactor.y );
		position = Controls.CreateRect( 152, 482, taskMgrScript.headerSticker );
		headerSticker[ 4 ] = new UIHeaderStickerObject( position, -4.4f, taskMgrScript.headerSticker, "Invite Friends" );
		position = Controls.CreateRect( 45, (int)(100 + activeGamesNumberOffset), 128, 128 );
		// The friends, search, random and contacts buttons share one texture with four quadrants,
		// picked by texture coords (0,0), (0.5,0), (0.5,0.5) and (0,0.5), each 0.5 wide and 0.5
		// high.
		newGameFriendsButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, newGameOptionsTexture, clickSoundId, 0, new UnityEngine.Vector2( 1.0f, 1.0f ) );
		newGameFriendsButton.m_textureObject.m_textureCoords = new UnityEngine.Rect( 0, 0, 0.5f, 0.5f );
		position = Controls.CreateRect( 169, (int)(120 + activeGamesNumberOffset), 410, 72 );
		friendTitleObject = new UITextObject( position, "Choose from friends list", TextStyle.DROP_SHADOW, false, 0 );
		friendTitleObject.m_anchor = UnityEngine.TextAnchor.MiddleLeft;
		position = Controls.CreateRect( 45, (int)(208 + activeGamesNumberOffset), 128, 128 );
		newGameSearchButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, newGameOptionsTexture, clickSoundId, 0, new UnityEngine.Vector2( 1.0f, 1.0f ) );
		newGameSearchButton.m_textureObject.m_textureCoords = new UnityEngine.Rect( 0.5f, 0, 0.5f, 0.5f );
		position = Controls.CreateRect( 169, (int)(228 + activeGamesNumberOffset), 410, 72 );
		searchTitleObject = new UITextObject( position, "Search for a friend", TextStyle.DROP_SHADOW, false, 0 );
		searchTitleObject.m_anchor = UnityEngine.TextAnchor.MiddleLeft;
		position = Controls.CreateRect( 45, (int)(316 + activeGamesNumberOffset), 128, 128 );
		newGameRandomButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, newGameOptionsTexture, clickSoundId, 0, new UnityEngine.Vector2( 1.0f, 1.0f ) );
		newGameRandomButton.m_textureObject.m_textureCoords = new UnityEngine.Rect( 0.5f, 0.5f, 0.5f, 0.5f );
		position = Controls.CreateRect( 169, (int)(338 + activeGamesNumberOffset), 436, 72 );
		randomOpponentTitleObject = new UITextObject( position, "Find random opponent", TextStyle.DROP_SHADOW, false, 0 );
		randomOpponentTitleObject.m_anchor = UnityEngine.TextAnchor.MiddleLeft;
		position = Controls.CreateRect( 45, 570, 128, 128 );
		newGameContactsButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, newGameOptionsTexture, clickSoundId, 0, new UnityEngine.Vector2( 1.0f, 1.0f ) );
		newGameContactsButton.m_textureObject.m_textureCoords = new UnityEngine.Rect( 0, 0.5f, 0.5f, 0.5f );
		position = Controls.CreateRect( 169, 590, 410, 72 );
		contactListTitleObject = new UITextObject( position, "Invite from Contact List", TextStyle.DROP_SHADOW, false, 0 );
		contactListTitleObject.m_anchor = UnityEngine.TextAnchor.MiddleLeft;
		// With Facebook disabled, empty objects are created instead, so the update, check and draw
		// calls on them elsewhere still have objects to work on.
		if( !taskMgrScript.disableFacebook )
		{
			position = Controls.CreateRect( 67, 700, 84, 84 );
			newGameFacebookButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, facebookIcon, clickSoundId, 0, new UnityEngine.Vector2( 1.0f, 1.0f ) );
			position = Controls.CreateRect( 169, 696, 436, 72 );
			facebookOpponentTitleObject = new UITextObject( position, "Invite a Facebook friend", TextStyle.DROP_SHADOW, false, 0 );
			facebookOpponentTitleObject.m_anchor = UnityEngine.TextAnchor.MiddleLeft;
		}
		else
		{
			newGameFacebookButton = new UIButtonObject();
			facebookOpponentTitleObject = new UITextObject();	
		}
		position = Controls.CreateRect( 0, (int)(404 + activeGamesNumberOffset), searchButtonTexture );
		// The search button is centred on the popup paper: x = paper.x + paper.width / 2 -
		// scaledTextureWidth / 2. A paper at x 26 that is 588 wide, with a 200-wide texture at
		// scale 1, gives 26 + 294 - 100 = 220.
		position.x = backgroundPaper[ 0 ].m_position.x + ( backgroundPaper[ 0 ].m_position.width/2 ) - ( searchButtonTexture.width * TaskManagerScript.uiScaleFactor.x )/2 ;
		manualSearchButton = new UIButtonObject( position, position, 0, string.Empty, TextStyle.DROP_SHADOW, searchButtonTexture, clickSoundId, 0, new UnityEngine.Vector2( 1.0f, 1.0f ) );
		position = Controls.CreateRect( 0, (int)(191 + activeGamesNumberOffset), 0, 72 );
		position.x = backgroundPaper[ 0 ].m_position.x;
		position.width = backgroundPaper[ 0 ].m_position.width;
		searchExplanation = new UITextObject( position, "Enter your friend's e-mail or username", TextStyle.DROP_SHADOW, false, 0 );
		position = Controls.CreateRect( 0, (int)(300 + activeGamesNumberOffset), 410, 60 );
		position.x = backgroundPaper[ 0 ].m_position.x + ( backgroundPaper[ 0 ].m_position.width/2 ) - position.width/2;
		// Text already typed is carried over into the new field when the screen is built again.
		if( manualSearchTextField != null )
		{
			opponentSearchString = manualSearchTextField.GetText();	
		}
		manualSearchTextField = new UITextObject( position, opponentSearchString, TextStyle.BLACK, true, 0 );
		// Interaction state is reset, and the win/loss text starts on the head-to-head view with a
		// full timer.
		clickedButton = LobbyButtonIDs.NUMBER_ID;
		transitioningOut = false;
		winLossTextAnimTimer = ANIMATE_WINLOSSTEXT_TIMER_VALUE;
		showTotalWinsLosses = false;
		lobbyInteractionState = LobbyState.NONE;
		slideXOffset = 84 * TaskManagerScript.uiScaleFactor.x;
		CreateLobbyLayout();
		// A new user's first game is searched for automatically, once; the flag is cleared before
		// the search starts.
		if( onlineMgrScript.GetAutoCreateGameForNewUser() )
		{
			onlineMgrScript.SetAutoCreateGameForNewUser( false );
			FindRandomGame( true );
		}
	}

	public virtual void CreateLobbyLayout()
	{
		UnityEngine.Rect position = default(UnityEngine.Rect);
		float clickSoundId = 12;
		UnityEngine.Vector2 pressedScale = new UnityEngine.Vector2( 0.01f, 0.01f );
		int i = default(int);
		int gameI = default(int);
		int paperSectionHeight = default(int);
		float yPosition = default(float);
		UnityEngine.Vector2 tempPosition = default(UnityEngine.Vector2);
		numberGamesMyTurn = 0;
		numberGamesTheirTurn = 0;
		numberPreviousGames = 0;
		// Rows are allocated for the maximum number of active games and are reused by every
		// refresh; the history list is capped at the same maximum.
		myTurnGames = new LobbyGame[ onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES ];
		theirTurnGames = new LobbyGame[ onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES ];
		previousGames = new LobbyGame[ onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES ];
		yPosition = 0;
		newGameArrorwObject = null;
		// The arrow pointing at New Game is created hidden; UpdateLobbyGames shows it when the
		// user has no active games and no random search running.
		position = Controls.CreateRect( 123, 183, stickerArrow );
		newGameArrorwObject = new UITextureObject( position, stickerArrow );
		newGameArrorwObject.SetEnabled( false );
		position = Controls.CreateRect( 26, 183, taskMgrScript.paperTop );
		position.height = userDetailsRowHeight;
		userDetailsPaper = new UIPaperObject( position, 1, 0, taskMgrScript.paperMiddle );
		yPosition = ( userDetailsPaper.m_position.y + userDetailsPaper.m_totalHeight );
		userDetailsTextObject = new UITextObject( position, string.Empty, TextStyle.DROP_SHADOW, false, 0 );
		userDetailsTextObject.m_anchor = UnityEngine.TextAnchor.UpperLeft;
		position.y = position.y + (50 * TaskManagerScript.uiScaleFactor.y);
		userRankTitleTextObject = new UITextObject( new UnityEngine.Rect( position.x, position.y, position.width, (position.height*0.6f) ), string.Empty, TextStyle.DROP_SHADOW_SMALL, false, 0 );
		userRankTitleTextObject.m_anchor = UnityEngine.TextAnchor.MiddleLeft;
		userXPLevelBar = new LevelBar( new UnityEngine.Rect( TaskManagerScript.uiPositionOffset.x + position.x + (35 * TaskManagerScript.uiScaleFactor.x), position.y + TaskManagerScript.uiPositionOffset.y, 320 * TaskManagerScript.uiScaleFactor.x, position.height*0.6f ), 1 );
		userXPLevelBar.SetEnabled( false );
		userRankValueTextObject = new UITextObject( new UnityEngine.Rect( position.x + (35 * TaskManagerScript.uiScaleFactor.x), position.y, 320 * TaskManagerScript.uiScaleFactor.x, (position.height*0.6f) ), string.Empty, TextStyle.DROP_SHADOW_SMALL, false, 0 );
		userRankValueTextObject.m_anchor = UnityEngine.TextAnchor.MiddleCenter;
		position.y = position.y + (35 * TaskManagerScript.uiScaleFactor.y);
		userRankDescTextObject = new UITextObject( position, string.Empty, TextStyle.DROP_SHADOW_SMALL, false, 0 );
		userRankDescTextObject.m_anchor = UnityEngine.TextAnchor.UpperLeft;
		position.y = position.y + (30 * TaskManagerScript.uiScaleFactor.y);
		userWinLossTextObject = new UITextObject( position, string.Empty, TextStyle.DROP_SHADOW_SMALL, false, 0 );
		userWinLossTextObject.m_anchor = UnityEngine.TextAnchor.UpperLeft;
		position.x = ( 26 + taskMgrScript.GetUIPlatformOffsetX() ) * TaskManagerScript.uiScaleFactor.x;
		position.y = position.y + sectionSpacing;
		position.width = taskMgrScript.paperTop.width * TaskManagerScript.uiScaleFactor.x;
		position.height = taskMgrScript.paperTop.height * TaskManagerScript.uiScaleFactor.y;
		// A section's height is counted in whole paper-middle tiles: floor(rowSpace * count /
		// scaledTileHeight), with at least 1. If rows took 156 units, the maximum were 5 and a
		// tile were 100 high, 780 / 100 gives 7 tiles.
		paperSectionHeight = (int)( ( rowHeight + rowSpacing) * onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES / ( taskMgrScript.paperMiddle.height * TaskManagerScript.uiScaleFactor.y ) );
		paperSectionHeight = (int)UnityEngine.Mathf.Max( paperSectionHeight, 1 );
		backgroundPaper[ 1 ] = new UIPaperObject( position, paperSectionHeight, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true );
		// Sections start hidden and are made visible by UpdateLobbyGames when they have content.
		backgroundPaper[ 1 ].SetEnabled( false );
		yPosition = yPosition + backgroundPaper[ 1 ].m_totalHeight + sectionSpacing;
		position.x = ( 104 + taskMgrScript.GetUIPlatformOffsetX() ) * TaskManagerScript.uiScaleFactor.x;
		position.y = position.y - headerStickerOffset;
		position.width = taskMgrScript.headerSticker.width * TaskManagerScript.uiScaleFactor.x;
		position.height = taskMgrScript.headerSticker.height * TaskManagerScript.uiScaleFactor.y;
		headerSticker[ 1 ] = new UIHeaderStickerObject( position, 4.4f, taskMgrScript.headerSticker, "Your Turn" );
		headerSticker[ 1 ].SetEnabled( false );
		// Each edit button sits 40 scaled units below the top of its section.
		tempPosition.x = myTurnEditActionButton.m_position.x;
		tempPosition.y = backgroundPaper[ 1 ].m_position.y + ( 40 * TaskManagerScript.uiScaleFactor.y );
		myTurnEditActionButton.MoveTo( tempPosition );
		myTurnEditActionButton.SetEnabled( false );
		position = Controls.CreateRect( 26, 0, taskMgrScript.paperTop );
		// Each later section starts below the previous one's full height plus sectionSpacing.
		// ComputeLobbyItemsFinalPositions later moves the sections again.
		position.y = backgroundPaper[ 1 ].m_position.y + Controls.positionOffset.y + backgroundPaper[ 1 ].GetTotalHeight() + sectionSpacing;
		paperSectionHeight = (int)( ( rowHeight + rowSpacing) * onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES / ( taskMgrScript.paperMiddle.height * TaskManagerScript.uiScaleFactor.y ) );
		paperSectionHeight = (int)UnityEngine.Mathf.Max( paperSectionHeight, 1 );
		backgroundPaper[ 2 ] = new UIPaperObject( position, paperSectionHeight, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true );
		backgroundPaper[ 2 ].SetEnabled( false );
		yPosition = yPosition + backgroundPaper[ 2 ].m_totalHeight + sectionSpacing;
		position.x = ( 264 + taskMgrScript.GetUIPlatformOffsetX() ) * TaskManagerScript.uiScaleFactor.x;
		position.y = position.y - 19 * TaskManagerScript.uiScaleFactor.y;
		position.width = taskMgrScript.headerSticker.width * TaskManagerScript.uiScaleFactor.x;
		position.height = taskMgrScript.headerSticker.height * TaskManagerScript.uiScaleFactor.y;
		headerSticker[ 2 ] = new UIHeaderStickerObject( position, -4.4f, taskMgrScript.headerSticker, "Their Turn" );
		headerSticker[ 2 ].SetEnabled( false );
		tempPosition.x = theirTurnEditActionButton.m_position.x;
		tempPosition.y = backgroundPaper[ 2 ].m_position.y + ( 40 * TaskManagerScript.uiScaleFactor.y );
		theirTurnEditActionButton.MoveTo( tempPosition );
		theirTurnEditActionButton.SetEnabled( false );
		position = Controls.CreateRect( 26, 183, taskMgrScript.paperTop );
		position.y = backgroundPaper[ 2 ].m_position.y + Controls.positionOffset.y + backgroundPaper[ 2 ].GetTotalHeight() + sectionSpacing;
		paperSectionHeight = (int)( ( historyRowHeight + rowSpacing) * onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES / ( taskMgrScript.paperMiddle.height * TaskManagerScript.uiScaleFactor.y ) );
		paperSectionHeight = (int)UnityEngine.Mathf.Max( paperSectionHeight, 1 );
		backgroundPaper[ 3 ] = new UIPaperObject( position, paperSectionHeight, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true );
		backgroundPaper[ 3 ].SetEnabled( false );
		yPosition = yPosition + backgroundPaper[ 3 ].m_totalHeight + sectionSpacing;
		position.x = ( 152 + taskMgrScript.GetUIPlatformOffsetX() ) * TaskManagerScript.uiScaleFactor.x;
		position.y = position.y - 19 * TaskManagerScript.uiScaleFactor.y;
		position.width = taskMgrScript.headerSticker.width * TaskManagerScript.uiScaleFactor.x;
		position.height = taskMgrScript.headerSticker.height * TaskManagerScript.uiScaleFactor.y;
		headerSticker[ 3 ] = new UIHeaderStickerObject( position, 4.4f, taskMgrScript.headerSticker, "History" );
		headerSticker[ 3 ].SetEnabled( false );
		// Capacity for the collection: 12 items per game row plus the fixed items. With a maximum
		// of 5 games, that is 5 + 5 + 4 + 9 + 3 = 26, plus 3 * 5 * 12 = 180, for 206.
		int itemSize = 5 + 7;
		int numberItems = default(int);
		numberItems = backgroundPaper.Length;
		numberItems += headerSticker.Length;
		numberItems += 4;
		numberItems += 9;
		numberItems += 3;
		numberItems += myTurnGames.Length * itemSize;
		numberItems += theirTurnGames.Length * itemSize;
		numberItems += previousGames.Length * itemSize;
		lobbyScreenCollection = new ScreenCollection( new UnityEngine.Rect( 0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height ), numberItems );
		lobbyScreenCollection.AddItem( titleStickerObject );
		lobbyScreenCollection.AddItem( titleObject );
		lobbyScreenCollection.AddItem( userDetailsTextObject );
		lobbyScreenCollection.AddItem( userRankDescTextObject );
		lobbyScreenCollection.AddItem( userRankTitleTextObject );
		lobbyScreenCollection.AddItem( userXPLevelBar );
		lobbyScreenCollection.AddItem( userRankValueTextObject );
		lobbyScreenCollection.AddItem( userWinLossTextObject );
		lobbyScreenCollection.AddItem( backgroundPaper[ 1 ] );
		lobbyScreenCollection.AddItem( headerSticker[ 1 ] );
		lobbyScreenCollection.AddItem( backgroundPaper[ 2 ] );
		lobbyScreenCollection.AddItem( headerSticker[ 2 ] );
		lobbyScreenCollection.AddItem( backgroundPaper[ 3 ] );
		lobbyScreenCollection.AddItem( headerSticker[ 3 ] );
		lobbyScreenCollection.AddItem( newGameStartButton );
		lobbyScreenCollection.AddItem( myTurnEditActionButton );
		lobbyScreenCollection.AddItem( theirTurnEditActionButton );
		lobbyScreenCollection.AddItem( newGameArrorwObject );
		float opponentY = default(float);
		opponentY = backgroundPaper[ 1 ].m_position.y + topSectionOffset;
		// The random-search row receives searchingTexture where the other rows get
		// addPlayerTexture, and different creation flags; its name and description texts are
		// fixed.
		randomGameSearch = new LobbyGame();
		randomGameSearch.Create( backgroundPaper[ 1 ].m_position, opponentY, rowXOffset, rowHeight, rowSpacing, textHeight, topSectionOffset, 5, false, false, false, false, TaskManagerScript.uiScaleFactor, TaskManagerScript.uiPositionOffset, searchingTexture, playButtonTexture, resignButtonTexture, nudgeButtonTexture, boostsWhiteBGBox, clickSoundId, new UnityEngine.Vector2( 1, 1 ) );
		randomGameSearch.m_opponentName.SetTextWithinBounds( "Random Opponent" );
		randomGameSearch.m_opponentRank.SetText( "A game will be created for you as soon as your opponent becomes available." );
		randomGameSearch.AddToCollection( lobbyScreenCollection );
		for( i = 0; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; ++i )
		{
			// Starting y for each row; ComputeLobbyItemsFinalPositions sets the final place after
			// each refresh.
			opponentY = backgroundPaper[ 1 ].m_position.y + ( i * rowHeight ) + topSectionOffset;
			myTurnGames[ i ] = new LobbyGame();
			myTurnGames[ i ].Create( backgroundPaper[ 1 ].m_position, opponentY, rowXOffset, rowHeight, rowSpacing, textHeight, topSectionOffset, 5, false, false, true, true, TaskManagerScript.uiScaleFactor, TaskManagerScript.uiPositionOffset, addPlayerTexture, playButtonTexture, resignButtonTexture, nudgeButtonTexture, boostsWhiteBGBox, clickSoundId, pressedScale );
			myTurnGames[ i ].AddToCollection( lobbyScreenCollection );
		}
		for( i = 0; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; ++i )
		{
			opponentY = backgroundPaper[ 2 ].m_position.y + ( i * rowHeight ) + topSectionOffset;
			theirTurnGames[ i ] = new LobbyGame();
			theirTurnGames[ i ].Create( backgroundPaper[ 2 ].m_position, opponentY, rowXOffset, rowHeight, rowSpacing, textHeight, topSectionOffset, 5, false, true, false, true, TaskManagerScript.uiScaleFactor, TaskManagerScript.uiPositionOffset, addPlayerTexture, playButtonTexture, resignButtonTexture, nudgeButtonTexture, boostsWhiteBGBox, clickSoundId, pressedScale );
			theirTurnGames[ i ].AddToCollection( lobbyScreenCollection );
		}
		for( i = 0; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; ++i )
		{
			opponentY = backgroundPaper[ 3 ].m_position.y + ( i * rowHeight ) + topSectionOffset;
			previousGames[ i ] = new LobbyGame();
			previousGames[ i ].Create( backgroundPaper[ 2 ].m_position, opponentY, rowXOffset, rowHeight, rowSpacing, textHeight, topSectionOffset, 5, true, false, true, true, TaskManagerScript.uiScaleFactor, TaskManagerScript.uiPositionOffset, addPlayerTexture, playButtonTexture, resignButtonTexture, nudgeButtonTexture, boostsWhiteBGBox, clickSoundId, pressedScale );
			previousGames[ i ].AddToCollection( lobbyScreenCollection );
		}
	}

	public virtual void FillLobbyGamesData()
	{
		int wonTheGame = default(int);
		wonTheGame = -1;
		if( numberGamesMyTurn > 0 )
		{
			int i = default(int);
			string opponentName = null;
			string winMessage = null;
			for( i = 0; i < numberGamesMyTurn; ++i )
			{
				int id = default(int);
				string name = null;
				int pid = default(int);
				string duration = null;
				int height = default(int);
				int wins = default(int);
				int losses = default(int);
				string rank = null;
				int rankValue = default(int);
				bool hasRequestedGameAction = default(bool);
				bool isEditing = default(bool);
				id = onlineMgrScript.GetGameID( OnlineGameType.MY_TURN, i );
				name = onlineMgrScript.GetGameOpponentDisplayName( OnlineGameType.MY_TURN, i );
				pid = onlineMgrScript.GetOpponentID( OnlineGameType.MY_TURN, i );
				duration = onlineMgrScript.GetGameDurationString( OnlineGameType.MY_TURN, i );
				height = onlineMgrScript.GetGameTowerHeight( OnlineGameType.MY_TURN, i );
				// Tower heights below 18 are shown as 18, so 12 becomes 18 while 25 stays 25.
				height = ( height >= 18 ? height : 18 );
				wins = onlineMgrScript.GetOpponentWins( OnlineGameType.MY_TURN, i );
				losses = onlineMgrScript.GetOpponentLosses( OnlineGameType.MY_TURN, i );
				rank = onlineMgrScript.GetOpponentRank( OnlineGameType.MY_TURN, i );
				rankValue = onlineMgrScript.GetOpponentRankValue( OnlineGameType.MY_TURN, i );
				// Whether the opponent is already a friend is passed to the row, which uses it for
				// its friend-related buttons.
				hasRequestedGameAction = ProfileManager.HaveFriendID( pid );
				// Rows refreshed while the section is waiting in edit mode keep their edit look.
				isEditing = ( lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL );
				myTurnGames[ i ].FillData( id, name, pid, duration, null, height, wins, losses, RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Level ", rankValue ), ": " ), rank ), hasRequestedGameAction, isEditing, false );
				// Only the last my-turn row flagged for user-two notification is remembered, and a
				// single "playing against" popup is shown after the loop.
				if( onlineMgrScript.GetUserTwoNeedsNotification( OnlineGameType.MY_TURN, i ) )
				{
					wonTheGame = i;
					opponentName = name;
				}
			}
			if( wonTheGame > -1 )
			{
				winMessage = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Success! You're playing against\n", opponentName ), "!" );
				parentScript.DefinePopup( PopupMessageType.RANDOM_GAME_FOUND, winMessage, PopupType.OKAY, PopupSize.SMALL );
				wonTheGame = -1;
			}
		}
		int wonTheirGame = -1;
		if( numberGamesTheirTurn > 0 )
		{
			int j = default(int);
			string opponentName = null;
			string winMessage = null;
			for( j = 0; j < numberGamesTheirTurn; ++j )
			{
				int id = default(int);
				string name = null;
				int pid = default(int);
				string duration = null;
				int height = default(int);
				int wins = default(int);
				int losses = default(int);
				string rank = null;
				int rankValue = default(int);
				bool hasRequestedGameAction = default(bool);
				bool isEditing = default(bool);
				id = onlineMgrScript.GetGameID( OnlineGameType.THEIR_TURN, j );
				name = onlineMgrScript.GetGameOpponentDisplayName( OnlineGameType.THEIR_TURN, j );
				pid = onlineMgrScript.GetOpponentID( OnlineGameType.THEIR_TURN, j );
				duration = onlineMgrScript.GetGameDurationString( OnlineGameType.THEIR_TURN, j );
				height = onlineMgrScript.GetGameTowerHeight( OnlineGameType.THEIR_TURN, j );
				height = ( height >= 18 ? height : 18 );
				wins = onlineMgrScript.GetOpponentWins( OnlineGameType.THEIR_TURN, j );
				losses = onlineMgrScript.GetOpponentLosses( OnlineGameType.THEIR_TURN, j );
				rank = onlineMgrScript.GetOpponentRank( OnlineGameType.THEIR_TURN, j );
				rankValue = onlineMgrScript.GetOpponentRankValue( OnlineGameType.THEIR_TURN, j );
				hasRequestedGameAction = ProfileManager.HaveFriendID( pid );
				isEditing = ( lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL );
				// The final argument is true only for their-turn rows.
				theirTurnGames[ j ].FillData( id, name, pid, duration, null, height, wins, losses, RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Level ", rankValue ), ": " ), rank ), hasRequestedGameAction, isEditing, true );
				if( onlineMgrScript.GetUserTwoNeedsNotification( OnlineGameType.THEIR_TURN, j ) )
				{
					wonTheirGame = j;
					opponentName = name;
				}
			}
			if( wonTheirGame > -1 )
			{
				winMessage = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Success! You're playing against\n", opponentName ), "!" );
				parentScript.DefinePopup( PopupMessageType.RANDOM_GAME_FOUND, winMessage, PopupType.OKAY, PopupSize.SMALL );
				wonTheirGame = -1;
			}
		}
		if( numberPreviousGames > 0 )
		{
			int k = default(int);
			string name = null;
			int pid = default(int);
			string duration = null;
			int height = default(int);
			int winnerID = default(int);
			int wins = default(int);
			int losses = default(int);
			string rank = null;
			int rankValue = default(int);
			bool isRevenge = default(bool);
			string resultMessage = null;
			for( k = 0; k < numberPreviousGames; ++k )
			{
				int id = default(int);
				id = onlineMgrScript.GetGameID( OnlineGameType.PREVIOUS, k );
				name = onlineMgrScript.GetGameOpponentDisplayName( OnlineGameType.PREVIOUS, k );
				pid = onlineMgrScript.GetOpponentID( OnlineGameType.PREVIOUS, k );
				height = onlineMgrScript.GetGameTowerHeight( OnlineGameType.PREVIOUS, k );
				height = ( height >= 18 ? height : 18 );
				duration = onlineMgrScript.GetGameDurationString( OnlineGameType.PREVIOUS, k );
				winnerID = onlineMgrScript.GetGameWinnerID( OnlineGameType.PREVIOUS, k );
				wins = onlineMgrScript.GetOpponentWins( OnlineGameType.PREVIOUS, k );
				losses = onlineMgrScript.GetOpponentLosses( OnlineGameType.PREVIOUS, k );
				rank = onlineMgrScript.GetOpponentRank( OnlineGameType.PREVIOUS, k );
				rankValue = onlineMgrScript.GetOpponentRankValue( OnlineGameType.PREVIOUS, k );
				isRevenge = ProfileManager.HaveFriendID( pid );
				// Each history row gets winnerString or loserString depending on whether the
				// stored winner ID is the user's own ID.
				if( winnerID == onlineMgrScript.GetUserUniqueID() )
				{
					resultMessage = winnerString;
				}
				else
				{
					resultMessage = loserString;	
				}
				previousGames[ k ].FillData( id, name, pid, duration, resultMessage, height, wins, losses, RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Level ", rankValue ), ": " ), rank ), isRevenge, false, false );
			}
		}
		// The user's details and the random-search row are refreshed after the rows, on every data
		// fill.
		SetUserDetails();
		if( onlineMgrScript.GetFindRandomOpponentInProgress() )
		{
			DisplayRandomOpponentSearchInProgress();	
		}
		else
		{
			HideRandomOpponentSearchInProgress();	
		}
	}

	public virtual void SetUserDetails()
	{
		string userDetailsString = null;
		string userXPRankString = null;
		float nextRankXP = default(float);
		userDetailsTextObject.SetTextWithinBounds( ProfileManager.GetOnlineUserName_Display() );
		// Rank text, XP text and the XP bar are shown only when the rank value is above 0.
		if( onlineMgrScript.GetUserRankValue() > 0 )
		{
			userDetailsString = RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Level ", onlineMgrScript.GetUserRankValue() ), ": " ), onlineMgrScript.GetUserRank() );	
		}
		else
		{
			userDetailsString = string.Empty;	
		}
		if( onlineMgrScript.GetUserRankValue() > 0 )
		{
			nextRankXP = onlineMgrScript.GetUserNextRankXP();
			userXPRankString = RuntimeServices.op_Addition( string.Empty, onlineMgrScript.GetUserXP() );
			// XP reads as "current/next" when a next-rank target exists, for example "350/500";
			// otherwise it reads just "350".
			if( nextRankXP > 0 )
			{
				userXPRankString = RuntimeServices.op_Addition( RuntimeServices.op_Addition( userXPRankString, "/" ), nextRankXP );	
			}
			userRankTitleTextObject.SetText( "XP:" );
		}
		else
		{
			userXPRankString = string.Empty;
			userRankTitleTextObject.SetText( string.Empty );
		}
		userRankDescTextObject.SetTextWithinBounds( userDetailsString );
		userRankValueTextObject.SetTextWithinBounds( userXPRankString );
		userWinLossTextObject.SetTextWithinBounds( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Won: ", onlineMgrScript.GetUserWins() ), " Lost: " ), onlineMgrScript.GetUserLosses() ) );
		float xpTempFloat = default(float);
		xpTempFloat = userRankDescTextObject.GetTextSize().x;
		// The bar fill is the progress through the current rank: (xp - prevRankXP) / (nextRankXP -
		// prevRankXP). With 200, 350 and 500 this gives 150 / 300 = 0.5.
		userXPLevelBar.SetPct( ( ( (float)( onlineMgrScript.GetUserXP() - onlineMgrScript.GetUserPrevRankXP() ) + 0 ) / ( (float)( onlineMgrScript.GetUserNextRankXP() - onlineMgrScript.GetUserPrevRankXP() ) + 0 ) ) );
		if( onlineMgrScript.GetUserRankValue() > 0 )
		{
			userXPLevelBar.SetEnabled( true ); 	
		}
		else
		{
			userXPLevelBar.SetEnabled( false );	
		} 
	}

	public virtual void UpdateLobbyGames()
	{	
		int i = default(int);

		UnityEngine.Debug.Log("CALLING UpdateLobbyGames......................");

		// Nothing is read while the manager is still updating; the poll timer in Update tries
		// again later.
		if( onlineMgrScript.IsUpdatingGames() )
		{
			return;
		}
		// Raised for the duration of the rebuild; Update checks it and skips input handling while
		// it is set and no popup is showing.
		updatingLobbyGameData = true;
		numberGamesMyTurn = onlineMgrScript.GetNumberGamesWaitingMyTurn();
		numberGamesTheirTurn = onlineMgrScript.GetNumberGamesWaitingTheirTurn();
		numberPreviousGames = onlineMgrScript.GetNumberPreviousGames();
		// History is capped at the number of rows allocated in CreateLobbyLayout.
		if( numberPreviousGames > onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES )
		{
			numberPreviousGames = onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES;
		}
		FillLobbyGamesData();
		// The my-turn section is also shown for the random-search row alone. Its edit button
		// appears only with real games and outside edit mode.
		if( numberGamesMyTurn > 0 || onlineMgrScript.GetFindRandomOpponentInProgress() )
		{
			SetMyTurnSectionHeight();
			backgroundPaper[ 1 ].SetEnabled( true );
			headerSticker[ 1 ].SetEnabled( true );
			if( numberGamesMyTurn > 0 && lobbyInteractionState == LobbyState.NONE )
			{
				myTurnEditActionButton.SetEnabled( true );
			}
		}
		else
		{
			HideMyTurnGamesSection();	
		}
		// Rows past the new counts are disabled so rows left over from an earlier, longer list
		// disappear.
		for( i = numberGamesMyTurn; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; ++i )
		{
			myTurnGames[ i ].SetGameEnable( false, false, false );	
		}
		if( numberGamesTheirTurn > 0 )
		{
			SetTheirTurnSectionHeight();
			backgroundPaper[ 2 ].SetEnabled( true );
			headerSticker[ 2 ].SetEnabled( true );
			if( lobbyInteractionState == LobbyState.NONE )
			{
				theirTurnEditActionButton.SetEnabled( true );
			}
		}
		else
		{
			HideTheirTurnGamesSection();
		}
		for( i = numberGamesTheirTurn; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; ++i )
		{
			theirTurnGames[ i ].SetGameEnable( false, false, false );	
		}
		if( numberPreviousGames > 0 )
		{
			SetPreviousGamesSectionHeight();
			backgroundPaper[ 3 ].SetEnabled( true );
			headerSticker[ 3 ].SetEnabled( true );
		}
		else
		{
			backgroundPaper[ 3 ].SetEnabled( false );
			headerSticker[ 3 ].SetEnabled( false );
		}
		for( i = numberPreviousGames; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; ++i )
		{
			previousGames[ i ].SetGameEnable( false, false, true );	
		}
		// New Game pulses, and the arrow points at it, only when the user has no active games and
		// no random search is running.
		if( onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress() )
		{
			newGameStartButton.m_bPulse = true;
			newGameStartButton.m_fPulseSize = 0.2f;
			newGameStartButton.m_fPulseDuration = 0.45f;
		}
		else
		{
			newGameStartButton.m_bPulse = false;
		}
		if( onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress() )
		{
			newGameArrorwObject.SetEnabled( true );
		}
		else
		{
			newGameArrorwObject.SetEnabled( false );	
		}
		// The scroll size must be set from the new section heights before the items are
		// positioned.
		SetLobbyScreenSize();
		ComputeLobbyItemsFinalPositions();
		updatingLobbyGameData = false;
		// A connecting popup is closed once the first data has been filled in.
		if( parentScript.GetPopupMessageType() == PopupMessageType.CONNECTING_JENGA_ONLINE )
		{
			parentScript.ClosePopup();	
		}
	}

	/// <summary>
	/// Stacks the visible sections from the top. Each enabled section is placed at the running y,
	/// and y then moves to its bottom plus sectionSpacing; a hidden section takes no space.
	/// </summary>
	public virtual void ComputeLobbyItemsFinalPositions()
	{	
		int gameI = default(int);
		UnityEngine.Vector2 tempPosition = default(UnityEngine.Vector2);
		float xOffset = default(float);
		// The stack starts two section spacings below the user details, or one spacing below the
		// New Game arrow when that arrow is shown.
		tempPosition.y = userDetailsTextObject.m_position.y + userDetailsTextObject.m_position.height + ( 2 * sectionSpacing );
		if( onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress() )
		{
			tempPosition.y = newGameArrorwObject.m_position.y + newGameArrorwObject.m_position.height + sectionSpacing;	
		}
		if( backgroundPaper[ 1 ].m_enabled )
		{
			tempPosition.x = backgroundPaper[ 1 ].m_position.x;
			backgroundPaper[ 1 ].MoveTo( tempPosition );
			tempPosition.x = headerSticker[ 1 ].m_position.x;
			// Each header sticker is raised by headerStickerOffset so it overlaps the top edge of
			// its paper.
			tempPosition.y = tempPosition.y - headerStickerOffset;
			headerSticker[ 1 ].MoveTo( tempPosition );
			tempPosition.x = myTurnEditActionButton.m_position.x;
			tempPosition.y = backgroundPaper[ 1 ].m_position.y + ( 40 * TaskManagerScript.uiScaleFactor.y );
			myTurnEditActionButton.MoveTo( tempPosition );
			// While the random-search row shows, it takes the first row slot and the my-turn rows
			// shift down by one rowHeight.
			randomSearchRowOffset = 0;
			if( randomGameSearch.GetGameEnable() )
			{
				tempPosition.x = backgroundPaper[ 1 ].m_position.x + rowXOffset;
				tempPosition.y = backgroundPaper[ 1 ].m_position.y + topSectionOffset;
				randomSearchRowOffset = rowHeight;
				randomGameSearch.MoveTo( tempPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, xOffset );
			}
			// In edit states the rows slide right by slideXOffset, and ten times that is passed as
			// xOffset. At scale 1 that is 84 and 840.
			if( lobbyInteractionState == LobbyState.EDIT_MY_TURN || lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL || lobbyInteractionState == LobbyState.CANCEL_MY_TURN )
			{
				tempPosition.x = backgroundPaper[ 1 ].m_position.x + rowXOffset + slideXOffset;
				xOffset = 10 * slideXOffset;
			}
			else
			{
				tempPosition.x = backgroundPaper[ 1 ].m_position.x + rowXOffset;	
				xOffset = 0;
			}
			for( gameI = 0; gameI < numberGamesMyTurn; ++gameI )
			{
				tempPosition.y = backgroundPaper[ 1 ].m_position.y + ( gameI * rowHeight ) + topSectionOffset + randomSearchRowOffset;
				myTurnGames[ gameI ].MoveTo( tempPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, xOffset );
			}
			tempPosition.y = backgroundPaper[ 1 ].m_position.y + backgroundPaper[ 1 ].GetTotalHeight() + sectionSpacing;
		}
		if( backgroundPaper[ 2 ].m_enabled )
		{
			tempPosition.x = backgroundPaper[ 2 ].m_position.x;
			backgroundPaper[ 2 ].MoveTo( tempPosition );
			tempPosition.x = headerSticker[ 2 ].m_position.x;
			tempPosition.y = tempPosition.y - headerStickerOffset;
			headerSticker[ 2 ].MoveTo( tempPosition );
			tempPosition.y = backgroundPaper[ 2 ].m_position.y + backgroundPaper[ 2 ].GetTotalHeight() + sectionSpacing;
			tempPosition.x = theirTurnEditActionButton.m_position.x;
			tempPosition.y = backgroundPaper[ 2 ].m_position.y + ( 40 * TaskManagerScript.uiScaleFactor.y );
			theirTurnEditActionButton.MoveTo( tempPosition );
			if( lobbyInteractionState == LobbyState.EDIT_THEIR_TURN || lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL || lobbyInteractionState == LobbyState.CANCEL_THEIR_TURN )
			{
				tempPosition.x = backgroundPaper[ 2 ].m_position.x + rowXOffset + slideXOffset;
				xOffset = 10 * slideXOffset;
			}
			else
			{
				tempPosition.x = backgroundPaper[ 2 ].m_position.x + rowXOffset;	
				xOffset = 0;
			}
			for( gameI = 0; gameI < numberGamesTheirTurn; ++gameI )
			{
				tempPosition.y = backgroundPaper[ 2 ].m_position.y + ( gameI * rowHeight ) + topSectionOffset;
				theirTurnGames[ gameI ].MoveTo( tempPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, xOffset );
			}
			tempPosition.y = backgroundPaper[ 2 ].m_position.y + backgroundPaper[ 2 ].GetTotalHeight() + sectionSpacing;
		}
		if( backgroundPaper[ 3 ].m_enabled )
		{
			tempPosition.x = backgroundPaper[ 3 ].m_position.x;
			backgroundPaper[ 3 ].MoveTo( tempPosition );
			tempPosition.x = headerSticker[ 3 ].m_position.x;
			tempPosition.y = tempPosition.y - headerStickerOffset;
			headerSticker[ 3 ].MoveTo( tempPosition );
			xOffset = 0;
			for( gameI = 0; gameI < numberPreviousGames; ++gameI )
			{
				tempPosition.x = backgroundPaper[ 3 ].m_position.x + rowXOffset;
				// History rows are spaced by historyRowHeight instead of rowHeight.
				tempPosition.y = backgroundPaper[ 3 ].m_position.y + ( gameI * historyRowHeight ) + topSectionOffset;
				previousGames[ gameI ].MoveTo( tempPosition, TaskManagerScript.uiScaleFactor, textHeight, historyRowHeight, rowSpacing, xOffset );
			}
			tempPosition.y = backgroundPaper[ 3 ].m_position.y + backgroundPaper[ 3 ].GetTotalHeight() + sectionSpacing;
		}
	}

	public virtual void OnGUI()
	{		
		// Nothing is drawn while the interstitial reported by this check is visible.
		if (ChartboostExample.IsInterstitialVisible())
			return;		
		UITextObject.ApplyGUIShift();
		bool isRepaintOrLayout = (UnityEngine.Event.current.type).Equals( UnityEngine.EventType.Repaint ) || (UnityEngine.Event.current.type).Equals( UnityEngine.EventType.Layout );
		// The background, titles and lobby are drawn only on repaint and layout events. The lobby
		// and spinner are hidden while the new-game popup, mail composer or contact list is open.
		if( isRepaintOrLayout )
		{
			sideBlocks.Draw( TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage );
			titleStickerObject.Draw();
			titleObject.Draw();
			if( lobbyScreenCollection != null && !newGamePopupOpen && !emailClientOpen && !contactListOpened )
			{
				lobbyScreenCollection.Draw();	
				progressSpinner.Draw();
			}
		}
		// The new-game popups are drawn for every GUI event, not only repaint and layout.
		if( newGamePopupOpen )
		{
			if( !manualSearchSelected )
			{
				DrawNewGamePopup();	
			}
			else
			{
				DrawManualSearchPopup();	
			}
		}
		if( isRepaintOrLayout )
		{
			// The back button, the active popup and any achievement popup are drawn last so they
			// sit on top.
			backButton.Draw();
			if( parentScript.GetDisplayPopup() )
			{
				parentScript.DisplayPopup();
			}
			if( achievementPopupScript )
			{
				achievementPopupScript.Display();
			}
		}
	}

	public virtual void DrawManualSearchPopup()
	{
		// The screen is dimmed with 35% black. A set tempBGTexture replaces the popup paper and is
		// drawn only on repaint.
		UnityEngine.Color backgroundColour = new UnityEngine.Color( 0, 0, 0, 0.35f );	
		popupBackground.Draw( backgroundColour );
		if( (bool)tempBGTexture )
		{
			if( (UnityEngine.Event.current.type).Equals( UnityEngine.EventType.Repaint ) )
			{
				UnityEngine.Graphics.DrawTexture( new UnityEngine.Rect( 0, 0, tempBGTexture.width * TaskManagerScript.uiScaleFactor.x, tempBGTexture.height * TaskManagerScript.uiScaleFactor.y ), tempBGTexture );
			}
		}
		else
		{
			backgroundPaper[ 0 ].Draw();
			headerSticker[ 0 ].Draw();
		}
		searchExplanation.Draw();
		manualSearchTextField.Draw();
		manualSearchButton.Draw();
	}

	public virtual void DrawNewGamePopup()
	{
		UnityEngine.Color backgroundColour = new UnityEngine.Color( 0, 0, 0, 0.35f );
		UnityEngine.Color disabledColour = new UnityEngine.Color( 0.2314f, 0.2314f, 0.2314f, 0.211764f );
		popupBackground.Draw( backgroundColour );
		if( (bool)tempBGTexture )
		{
			if( (UnityEngine.Event.current.type).Equals( UnityEngine.EventType.Repaint ) )
			{
				UnityEngine.Graphics.DrawTexture( new UnityEngine.Rect( 0, 0, tempBGTexture.width * TaskManagerScript.uiScaleFactor.x, tempBGTexture.height * TaskManagerScript.uiScaleFactor.y ), tempBGTexture );
			}
		}
		else
		{
			backgroundPaper[ 0 ].Draw();
			headerSticker[ 0 ].Draw();
			backgroundPaper[ 4 ].Draw();
			headerSticker[ 4 ].Draw();
		}
		newGameSearchButton.Draw();
		searchTitleObject.Draw();
		newGameFriendsButton.Draw();
		friendTitleObject.Draw();
		newGameRandomButton.Draw();
		randomOpponentTitleObject.Draw();
		// While a random search is running, a translucent grey copy of the random quadrant is
		// drawn over that button to show it cannot be used.
		if( randomGameSearch.GetGameEnable() )
		{
			UnityEngine.Graphics.DrawTexture( newGameRandomButton.m_position, newGameOptionsTexture, new UnityEngine.Rect( 0.5f, 0.5f, 0.5f, 0.5f ), 0, 0, 0, 0, disabledColour );	
		}
		newGameContactsButton.Draw();
		contactListTitleObject.Draw();
		newGameFacebookButton.Draw();
		facebookOpponentTitleObject.Draw();
	}

	/// <summary>
	/// Drops texture references, then schedules this component for destruction, which Unity
	/// performs at the end of the frame, so callers can still navigate afterwards.
	/// UnloadUnusedAssets can free only assets that nothing references any more.
	/// </summary>
	public virtual void EndScene()
	{
		UITextObject.HideAllKeyboards();
		addPlayerTexture = null;
		newGameOptionsTexture = null;
		nudgeButtonTexture = null;
		cancelActionTexture = null;
		editActionTexture = null;
		searchButtonTexture = null;
		playButtonTexture = null;
		playButtonStickerTexture = null;
		newGameButtonTexture = null;
		stickerArrow = null;
		onlineTexture = null;
		stickerOnline = null;
		boostsWhiteBGBox = null;
		resignButtonTexture = null;
		UnityEngine.Object.Destroy( this );
		UnityEngine.Resources.UnloadUnusedAssets();
	}

	public virtual void AddPlayerToFriendList( int gameID )
	{
		int friendID = default(int);
		// -1 means no opponent is known for the game; an opponent who is already a friend is also
		// skipped.
		friendID = onlineMgrScript.GetOpponentIDFromGameID( gameID );
		if( friendID != -1 && !ProfileManager.HaveFriendID( friendID ) )
		{
			string message = null;
			int i = default(int);
			int j = default(int);
			message = RuntimeServices.op_Addition( onlineMgrScript.GetOpponentDisplayNameFromGameID( gameID ), " has been added to your Jenga Friends list." );
			parentScript.DefinePopup( PopupMessageType.ADDED_FRIEND, message, PopupType.OKAY, PopupSize.SMALL );
			// The add-friend button is disabled on every row with this opponent, across all
			// sections and all allocated rows, not only the used ones.
			for( i = 0; i < myTurnGames.Length; ++i )
			{
				if( myTurnGames[ i ].m_opponentID == friendID )
				{
					myTurnGames[ i ].m_gameButtons[ 2 ].SetEnabled( false );
				}
			}
			for( i = 0; i < theirTurnGames.Length; ++i )
			{
				if( theirTurnGames[ i ].m_opponentID == friendID )
				{
					theirTurnGames[ i ].m_gameButtons[ 2 ].SetEnabled( false );
				}
			}
			for( i = 0; i < previousGames.Length; ++i )
			{
				if( previousGames[ i ].m_opponentID == friendID )
				{
					previousGames[ i ].m_gameButtons[ 2 ].SetEnabled( false );
				}
			}
			ProfileManager.AddFriend( friendID );
			// Existing history against the new friend is recorded from the last index to the
			// first. New history entries are inserted at index 0, so this records results in the
			// order they happened.
			for( j = previousGames.Length - 1; j >= 0; j-- )
			{
				if( previousGames[ j ].m_opponentID == friendID )
				{
					if( onlineMgrScript.GetGameWinnerID( OnlineGameType.PREVIOUS, j ) == onlineMgrScript.GetUserUniqueID() )
					{
						ProfileManager.RecordWinAgainstFriendID( friendID );
					}
					else
					{
						ProfileManager.RecordLossAgainstFriendID( friendID );
					}
				}
			}
			StatLog.LogStat( EStatItem.FRIEND_ADDED, 0 );
		}
	}

	/// <summary>
	/// Each of these four actions logs a stat and then passes the game ID to the manager, three of
	/// them as coroutines run on this component.
	/// </summary>
	public virtual void AcceptNewChallenge( int gameID )
	{
		StatLog.LogStat( EStatItem.ACCEPT_GAME, 0 );
		StartCoroutine( onlineMgrScript.AcceptGame( gameID ) );
	}

	public virtual void DeclineNewChallenge( int gameID )
	{
		StatLog.LogStat( EStatItem.REJECT_GAME, 0 );
		StartCoroutine( onlineMgrScript.DeclineGame( gameID ) );
	}

	public virtual void NudgeOpponent( int gameID )
	{
		StatLog.LogStat( EStatItem.NUDGED_PLAYER, 0 );
		onlineMgrScript.NudgeOpponent( gameID );
	}

	public virtual void ResignFromGame( int gameID )
	{
		StatLog.LogStat( EStatItem.RESIGN_MULTIPLAYER_GAME, gameID );
		StartCoroutine( onlineMgrScript.ResignGame( gameID ) );
		// The lobby is refreshed at once, while the resign coroutine is still running.
		UpdateLobbyGames();
	}

	public virtual void FindRandomGame( bool autoFindForNewUser )
	{
		StatLog.LogStat( EStatItem.CREATE_RANDOM_GAME, 0 );
		// The search itself is started through the manager state. Only the automatic search for a
		// new user shows a message in the request popup.
		onlineMgrScript.SetState( OnlineMgrState.FindRandomOpponent );
		string waitPopupMessage = null;
		if( autoFindForNewUser )
		{
			waitPopupMessage = "Finding your opponent...";
		}
		else
		{
			waitPopupMessage = null;	
		}
		parentScript.DefinePopup( PopupMessageType.RANDOM_GAME_REQUEST, waitPopupMessage, PopupType.NOTICE, PopupSize.SMALL );
	}

	/// <summary>
	/// Taps only have an effect in NONE or WAITING_CANCEL; a tap during either animation is
	/// ignored, so a running animation cannot be interrupted. The button switches between the
	/// cancel and edit textures.
	/// </summary>
	public virtual void ToggleMyTurnEditActionButton()
	{
		if( lobbyInteractionState == LobbyState.NONE )
		{
			lobbyInteractionState = LobbyState.EDIT_MY_TURN;
			myTurnEditActionButton.m_textureObject.m_texture = cancelActionTexture;
			InitialiseMyTurnEditActionAnimation();
		}
		else if( lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL )
		{
			lobbyInteractionState = LobbyState.CANCEL_MY_TURN;
			myTurnEditActionButton.m_textureObject.m_texture = editActionTexture;	
			InitialiseMyTurnCancelEditActionAnimation();
		}
	}

	public virtual void ToggleTheirTurnEditActionButton()
	{
		if( lobbyInteractionState == LobbyState.NONE )
		{
			lobbyInteractionState = LobbyState.EDIT_THEIR_TURN;
			theirTurnEditActionButton.m_textureObject.m_texture = cancelActionTexture;
			InitialiseTheirTurnEditActionAnimation();
		}
		else if( lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL )
		{
			lobbyInteractionState = LobbyState.CANCEL_THEIR_TURN;
			theirTurnEditActionButton.m_textureObject.m_texture = editActionTexture;	
			InitialiseTheirTurnCancelEditActionAnimation();
		}
	}

	public virtual void InitialiseTheirTurnEditActionAnimation()
	{
		UnityEngine.Vector2 position = default(UnityEngine.Vector2);	
		float xOffset = default(float);
		int gameI = default(int);
		// Every row slides right and gets its resign button reset to start its animation; only
		// rows in use have the button enabled. The other section's edit button is disabled so only
		// one section edits at a time.
		position.x = backgroundPaper[ 2 ].m_position.x + rowXOffset + slideXOffset;
		xOffset = 10 * slideXOffset;
		for( gameI = 0; gameI < theirTurnGames.Length; ++gameI )
		{
			position.y = backgroundPaper[ 2 ].m_position.y + ( gameI * rowHeight ) + topSectionOffset;
			theirTurnGames[ gameI ].MoveTo( position, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, xOffset );
			if( theirTurnGames[ gameI ].GetGameEnable() )
			{
				theirTurnGames[ gameI ].m_gameButtons[ 3 ].SetEnabled( true );
			}
			theirTurnGames[ gameI ].m_gameButtons[ 3 ].m_transitionState = 0;
			theirTurnGames[ gameI ].m_gameButtons[ 3 ].m_transitionTime = 0;
			theirTurnGames[ gameI ].m_gameButtons[ 3 ].SetTransitioningOut( false );
		}
		myTurnEditActionButton.SetEnabled( false );
	}

	public virtual void InitialiseTheirTurnCancelEditActionAnimation()
	{
		int gameI = default(int);
		// Starts the shrink of every resign button; UpdateTheirTurnCancelEditActionAnimation waits
		// for all of them to finish.
		for( gameI = 0; gameI < theirTurnGames.Length; ++gameI )
		{
			theirTurnGames[ gameI ].m_gameButtons[ 3 ].SetTransitioningOut( true );
		}
	}

	public virtual void UpdateTheirTurnCancelEditActionAnimation()
	{
		float xOffset = default(float);
		int gamesComplete = 0;
		int gameI = default(int);
		// Counts rows whose resign button has shrunk back to transition state 0.
		for( gameI = 0; gameI < theirTurnGames.Length; ++gameI )
		{
			theirTurnGames[ gameI ].m_gameButtons[ 3 ].Update( uiInput, lobbyScreenCollection.GetScrolling() );
			theirTurnGames[ gameI ].m_gameButtons[ 3 ].PerformShrinkAnimation();
			if( theirTurnGames[ gameI ].m_gameButtons[ 3 ].m_transitionState == 0 )
			{
				gamesComplete++;	
			}
		}
		// Once every row is done, the rows slide back to their resting x, edit mode ends, and the
		// other section's edit button returns if that section has games.
		if( gamesComplete >= theirTurnGames.Length )
		{
			UnityEngine.Vector2 position = default(UnityEngine.Vector2);
			position.x = backgroundPaper[ 2 ].m_position.x + rowXOffset;
			xOffset = 0;
			for( gameI = 0; gameI < theirTurnGames.Length; ++gameI )
			{
				position.y = backgroundPaper[ 2 ].m_position.y + ( gameI * rowHeight ) + topSectionOffset;
				theirTurnGames[ gameI ].MoveTo( position, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, xOffset );
			}
			lobbyInteractionState = LobbyState.NONE;
			if( numberGamesMyTurn > 0 )
			{
				myTurnEditActionButton.SetEnabled( true );	
			}
		}
	}

	public virtual void UpdateTheirTurnOpenEditActionAnimation()
	{
		int gamesComplete = 0;
		int gameI = default(int);
		// The open animation ends when every row's resign button reports transition state 4; the
		// section then waits for a cancel tap.
		for( gameI = 0; gameI < theirTurnGames.Length; ++gameI )
		{
			theirTurnGames[ gameI ].m_gameButtons[ 3 ].Update( uiInput, lobbyScreenCollection.GetScrolling() );
			theirTurnGames[ gameI ].m_gameButtons[ 3 ].PerformShakeAnimation();
			if( theirTurnGames[ gameI ].m_gameButtons[ 3 ].m_transitionState == 4 )
			{
				gamesComplete++;	
			}
		}
		if( gamesComplete >= theirTurnGames.Length )
		{
			lobbyInteractionState = LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL;	
		}
	}

	public virtual void InitialiseMyTurnEditActionAnimation()
	{
		UnityEngine.Vector2 position = default(UnityEngine.Vector2);	
		float xOffset = default(float);
		int gameI = default(int);
		// Rows slide right and keep the random-search row offset, so the my-turn rows stay under
		// that row while they slide.
		randomSearchRowOffset = 0;
		if( randomGameSearch.GetGameEnable() )
		{
			randomSearchRowOffset = rowHeight;
		}
		position.x = backgroundPaper[ 1 ].m_position.x + rowXOffset + slideXOffset;
		xOffset = 10 * slideXOffset;
		for( gameI = 0; gameI < myTurnGames.Length; ++gameI )
		{
			position.y = backgroundPaper[ 1 ].m_position.y + ( gameI * rowHeight ) + topSectionOffset + randomSearchRowOffset;
			myTurnGames[ gameI ].MoveTo( position, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, xOffset );
			if( myTurnGames[ gameI ].GetGameEnable() )
			{
				myTurnGames[ gameI ].m_gameButtons[ 3 ].SetEnabled( true );
			}
			myTurnGames[ gameI ].m_gameButtons[ 3 ].m_transitionState = 0;
			myTurnGames[ gameI ].m_gameButtons[ 3 ].m_transitionTime = 0;
			myTurnGames[ gameI ].m_gameButtons[ 3 ].SetTransitioningOut( false );
		}
		theirTurnEditActionButton.SetEnabled( false );
	}

	public virtual void InitialiseMyTurnCancelEditActionAnimation()
	{
		int gameI = default(int);
		for( gameI = 0; gameI < myTurnGames.Length; ++gameI )
		{
			myTurnGames[ gameI ].m_gameButtons[ 3 ].SetTransitioningOut( true );
		}
	}

	public virtual void UpdateMyTurnCancelEditActionAnimation()
	{
		int gamesComplete = 0;
		int gameI = default(int);
		for( gameI = 0; gameI < myTurnGames.Length; ++gameI )
		{
			myTurnGames[ gameI ].m_gameButtons[ 3 ].Update( uiInput, lobbyScreenCollection.GetScrolling() );
			myTurnGames[ gameI ].m_gameButtons[ 3 ].PerformShrinkAnimation();
			if( myTurnGames[ gameI ].m_gameButtons[ 3 ].m_transitionState == 0 )
			{
				gamesComplete++;	
			}
		}
		if( gamesComplete >= myTurnGames.Length )
		{
			UnityEngine.Vector2 position = default(UnityEngine.Vector2);
			float xOffset = default(float);
			// The random-search offset is read again, since the search may have started or ended
			// during edit mode.
			randomSearchRowOffset = 0;
			if( randomGameSearch.GetGameEnable() )
			{
				randomSearchRowOffset = rowHeight;
			}
			position.x = backgroundPaper[ 1 ].m_position.x + rowXOffset;
			xOffset = 0;
			for( gameI = 0; gameI < myTurnGames.Length; ++gameI )
			{
				position.y = backgroundPaper[ 1 ].m_position.y + ( gameI * rowHeight ) + topSectionOffset + randomSearchRowOffset;
				myTurnGames[ gameI ].MoveTo( position, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, xOffset );
			}
			lobbyInteractionState = LobbyState.NONE;
			if( numberGamesTheirTurn > 0 )
			{
				theirTurnEditActionButton.SetEnabled( true );	
			}
		}
	}

	public virtual void UpdateMyTurnOpenEditActionAnimation()
	{
		int gamesComplete = 0;
		int gameI = default(int);
		for( gameI = 0; gameI < myTurnGames.Length; ++gameI )
		{
			myTurnGames[ gameI ].m_gameButtons[ 3 ].Update( uiInput, lobbyScreenCollection.GetScrolling() );
			myTurnGames[ gameI ].m_gameButtons[ 3 ].PerformShakeAnimation();
			if( myTurnGames[ gameI ].m_gameButtons[ 3 ].m_transitionState == 4 )
			{
				gamesComplete++;
			}
		}
		if( gamesComplete >= myTurnGames.Length )
		{
			lobbyInteractionState = LobbyState.EDIT_MY_TURN_WAITING_CANCEL;	
		}
	}

	/// <summary>
	/// Shows or hides the random-search row at the top of the my-turn section.
	/// </summary>
	public virtual void DisplayRandomOpponentSearchInProgress()
	{
		randomGameSearch.SetGameEnable( true, false, false );
	}

	public virtual void HideRandomOpponentSearchInProgress()
	{
		randomGameSearch.SetGameEnable( false, false, false );	
	}

	public virtual void HandleManualSearchSuccessful()
	{
		// Several matches open a selection popup, exactly one starts the game at once, and zero
		// matches does nothing.
		if( onlineMgrScript.GetNumberUsersFound() > 1 )
		{
			parentScript.DefinePopup( PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH, null, PopupType.SELECTION, PopupSize.LARGE );	
		}
		else if( onlineMgrScript.GetNumberUsersFound() == 1 )
		{
			StatLog.LogStat( EStatItem.CREATE_USERNAME_GAME, 0 );
			StartNewGame();	
		}
	}

	public virtual void HandleSearchResultOpponentSelection()
	{
		// The first selection button clicked picks that search result, starts the game and
		// consumes the input.
		for( int i = 0; i < (int)onlineMgrScript.GetNumberUsersFound(); i++ )
		{
			if( parentScript.CheckPopupSelectionButtonsClicked( uiInput, i ) )
			{
				StatLog.LogStat( EStatItem.CREATE_USERNAME_GAME, 0 );
				onlineMgrScript.StartGameAgainstSearchResultOpponent( i );	
				StartNewGame();
				uiInput.Reset();
				break;
			}
		}
	}

	public virtual void StartNewGame()
	{
		string noMoreGameSlotsTxt = null;
		// Without an error, the auto-create flag is cleared, the UI goes idle and the manager is
		// told to start a new game against the user; an opponent with no free slots gets a popup
		// instead.
		if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.None )
		{
			onlineMgrScript.SetAutoCreateGameForNewUser( false );
			parentScript.NavigateToUIStage( UIStage.Idle );
			onlineMgrScript.SetState( OnlineMgrState.StartNewAgainstUser );	
		}
		else if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached )
		{
			noMoreGameSlotsTxt = RuntimeServices.op_Addition( onlineMgrScript.GetCurrentGameOpponentDisplayName(), " has no more free game slots." );
			parentScript.DefinePopup( PopupMessageType.MAX_NUMBER_GAMES_REACHED, noMoreGameSlotsTxt, PopupType.OKAY, PopupSize.SMALL );
			onlineMgrScript.ClearError();
		}
	}

	/// <summary>
	/// Only the used rows are searched; a game ID held by a disabled row past the count is not
	/// found.
	/// </summary>
	public virtual bool GetGameIDInMyTurn( int gameID )
	{
		int gameI = default(int);
		for( gameI = 0; gameI < numberGamesMyTurn; ++gameI )
		{
			if( myTurnGames[ gameI ].m_gameID == gameID )
			{
				return true;
			}
		}
		return false;
	}

	public virtual bool GetGameIDInTheirTurn( int gameID )
	{
		int gameI = default(int);
		for( gameI = 0; gameI < numberGamesTheirTurn; ++gameI )
		{
			if( theirTurnGames[ gameI ].m_gameID == gameID )
			{
				return true;
			}
		}
		return false;
	}

	public virtual void SetTheirTurnSectionHeight()
	{
		int paperSectionHeight = default(int);
		// The their-turn paper counts the header area as well: floor(((rowHeight + rowSpacing) *
		// games + topSectionOffset) / tileHeight), with at least 1. For 3 games at scale 1 and
		// 100-high tiles that is (156 * 3 + 120) / 100 = 5.88, so 5 tiles.
		paperSectionHeight = (int)( ( ( ( rowHeight + rowSpacing ) * numberGamesTheirTurn ) + topSectionOffset ) / ( taskMgrScript.paperMiddle.height * TaskManagerScript.uiScaleFactor.y ) );
		paperSectionHeight = (int)UnityEngine.Mathf.Max( paperSectionHeight, 1 );
		backgroundPaper[ 2 ].ReSize( taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, paperSectionHeight );	
	}

	public virtual void SetPreviousGamesSectionHeight()
	{
		int paperSectionHeight = default(int);
		// History height leaves out topSectionOffset and uses historyRowHeight per game.
		paperSectionHeight = (int)( ( historyRowHeight + rowSpacing) * numberPreviousGames / ( taskMgrScript.paperMiddle.height * TaskManagerScript.uiScaleFactor.y ) );
		paperSectionHeight = (int)UnityEngine.Mathf.Max( paperSectionHeight, 1 );
		backgroundPaper[ 3 ].ReSize( taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, paperSectionHeight );	
	}

	public virtual void SetMyTurnSectionHeight()
	{
		int paperSectionHeight = default(int);
		float itemHeight = default(float);
		// The my-turn section also makes room for the random-search row while a search is running.
		itemHeight = ( ( rowHeight + rowSpacing) * numberGamesMyTurn + topSectionOffset );
		if( onlineMgrScript.GetFindRandomOpponentInProgress() )
		{
			itemHeight += rowHeight;
		}
		paperSectionHeight = (int)( itemHeight / ( taskMgrScript.paperMiddle.height * TaskManagerScript.uiScaleFactor.y ) );
		paperSectionHeight = (int)UnityEngine.Mathf.Max( paperSectionHeight, 1 );
		backgroundPaper[ 1 ].ReSize( taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, paperSectionHeight );
	}

	public virtual void SetLobbyScreenSize()
	{
		// Adds up the top area, each visible section with its spacing, and bottom padding, with
		// one more spacing when neither turn section has games.
		float screenHeight = 0;
		screenHeight = 0;
		if( onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress() )
		{
			screenHeight += newGameArrorwObject.m_position.y + newGameArrorwObject.m_position.height + sectionSpacing;	
		}
		else
		{
			screenHeight += userDetailsTextObject.m_position.y + ( 2 * sectionSpacing );
		}
		if( backgroundPaper[ 1 ].m_enabled )
		{
			screenHeight += backgroundPaper[ 1 ].m_totalHeight + sectionSpacing;
		}
		if( backgroundPaper[ 2 ].m_enabled )
		{
			screenHeight += backgroundPaper[ 2 ].m_totalHeight + sectionSpacing;
		}
		if( backgroundPaper[ 3 ].m_enabled )
		{
			screenHeight += backgroundPaper[ 3 ].m_totalHeight + sectionSpacing;
		}
		if( numberGamesMyTurn <= 0 && numberGamesTheirTurn <= 0 )
		{
			screenHeight += sectionSpacing;	
		}
		screenHeight += ( 2 * sectionSpacing );
		// The scroll area's height is at least the screen height: Max(total - positionOffset.y,
		// Screen.height).
		lobbyScreenCollection.SetSize( new UnityEngine.Rect( 0, 0, UnityEngine.Screen.width, UnityEngine.Mathf.Max( screenHeight - lobbyScreenCollection.m_positionOffset.y, UnityEngine.Screen.height ) ) );
	}

	public virtual void MoveGameFromMyTurnToPreviousGame( int gameID, string message )
	{
		int gameI = default(int);
		// If the ID is not found, gameI ends at numberGamesMyTurn and nothing changes.
		for( gameI = 0; gameI < numberGamesMyTurn; ++gameI )
		{
			if( myTurnGames[ gameI ].m_gameID == gameID )
			{
				break;
			}
		}
		if( gameI < numberGamesMyTurn )
		{
			int newGameI = default(int);
			int gameJ = default(int);
			// History rows shift down one place, so the last row's content is dropped, and the
			// finished game becomes row 0 with the given result message. The history count grows
			// only up to the maximum.
			for( newGameI = onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES - 1; newGameI > 0; --newGameI )
			{
				previousGames[ newGameI ].Copy( previousGames[ newGameI - 1 ] );	
			}
			previousGames[ 0 ].Copy( myTurnGames[ gameI ] );
			previousGames[ 0 ].m_winnerMessage.SetText( message );
			previousGames[ 0 ].m_winnerMessage.SetEnabled( true );
			if( numberPreviousGames < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES ) 
			{
				numberPreviousGames++;
			}			
			// Rows below the removed one move up to close the gap, and the last used row is
			// disabled. Removing index 1 of 3 copies row 2 into row 1 and disables row 2.
			for( gameJ = gameI; gameJ < numberGamesMyTurn - 1; ++gameJ )
			{
				myTurnGames[ gameJ ].Copy( myTurnGames[ gameJ + 1 ] );		
			}
			numberGamesMyTurn--;
			myTurnGames[ numberGamesMyTurn ].SetGameEnable( false, false, false );
			// An emptied section leaves edit mode first, which starts the cancel animation when it
			// was waiting, and then hides.
			if( numberGamesMyTurn <= 0 )
			{
				if( lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL )
				{
					ToggleMyTurnEditActionButton();
				}
				HideMyTurnGamesSection();
			}
			// Heights change before the scroll size, and the size changes before positions, as in
			// UpdateLobbyGames.
			SetMyTurnSectionHeight();
			SetPreviousGamesSectionHeight();
			SetLobbyScreenSize();
			ComputeLobbyItemsFinalPositions();
		}
	}

	public virtual void MoveGameFromTheirTurnToPreviousGame( int gameID, string message )
	{
		// Same as the my-turn move above, but for the their-turn list and its edit state.
		int gameI = default(int);
		for( gameI = 0; gameI < numberGamesTheirTurn; ++gameI )
		{
			if( theirTurnGames[ gameI ].m_gameID == gameID )
			{
				break;
			}
		}
		if( gameI < numberGamesTheirTurn )
		{
			int newGameI = default(int);
			int gameJ = default(int);
			for( newGameI = onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES - 1; newGameI > 0; --newGameI )
			{
				previousGames[ newGameI ].Copy( previousGames[ newGameI - 1 ] );	
			}
			previousGames[ 0 ].Copy( theirTurnGames[ gameI ] );
			previousGames[ 0 ].m_winnerMessage.SetText( message );
			previousGames[ 0 ].m_winnerMessage.SetEnabled( true );
			if( numberPreviousGames < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES ) 
			{
				numberPreviousGames++;
			}			
			for( gameJ = gameI; gameJ < numberGamesTheirTurn - 1; ++gameJ )
			{
				theirTurnGames[ gameJ ].Copy( theirTurnGames[ gameJ + 1 ] );		
			}
			numberGamesTheirTurn--;
			theirTurnGames[ numberGamesTheirTurn ].SetGameEnable( false, false, false );
			if( numberGamesTheirTurn <= 0 )
			{
				if( lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL )
				{
					ToggleTheirTurnEditActionButton();
				}
				HideTheirTurnGamesSection();
			}
			SetTheirTurnSectionHeight();
			SetPreviousGamesSectionHeight();
			SetLobbyScreenSize();
			ComputeLobbyItemsFinalPositions();
		}
	}

	public virtual void HideTheirTurnGamesSection()
	{
		backgroundPaper[ 2 ].SetEnabled( false );
		headerSticker[ 2 ].SetEnabled( false );
		theirTurnEditActionButton.SetEnabled( false );
		// Edit mode ends only when the other section still has games, and that section's edit
		// button is brought back.
		if( numberGamesMyTurn > 0 )
		{
			if( lobbyInteractionState == LobbyState.EDIT_THEIR_TURN || lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL )
			{
				lobbyInteractionState = LobbyState.NONE;
			}
			myTurnEditActionButton.SetEnabled( true );
		}
		ComputeLobbyItemsFinalPositions();
	}

	public virtual void HideMyTurnGamesSection()
	{
		myTurnEditActionButton.SetEnabled( false );
		if( numberGamesTheirTurn > 0 )
		{
			if( lobbyInteractionState == LobbyState.EDIT_MY_TURN || lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL )
			{
				lobbyInteractionState = LobbyState.NONE;
			}
			theirTurnEditActionButton.SetEnabled( true );
		}
		// The my-turn paper stays visible while the random-search row needs it.
		if( !randomGameSearch.GetGameEnable() )
		{
			backgroundPaper[ 1 ].SetEnabled( false );
			headerSticker[ 1 ].SetEnabled( false );
			ComputeLobbyItemsFinalPositions();
		}
	}

	public virtual void UpdatePopupMessagesInteractions()
	{
		int i = default(int);
		// The first block only passes input to the popup checks by popup type; the actions run on
		// release below.
		if( !parentScript.GetDisplayPopup() )
		{
			return;
		}
		if( parentScript.GetPopupType() == PopupType.SELECTION )
		{
			HandleSearchResultOpponentSelection();
		}
		else if( parentScript.GetPopupType() == PopupType.YES_NO )
		{
			parentScript.CheckPopupYesClicked( uiInput );
			parentScript.CheckPopupNoClicked( uiInput );
		}
		else if( parentScript.GetPopupType() == PopupType.OKAY )
		{
			parentScript.CheckPopupOKClicked( uiInput );
		}
		if( uiInput.m_released )
		{
			if( parentScript.GetPopupMessageType() == PopupMessageType.RANDOM_GAME_REQUEST )
			{
				// A random-game request popup closes on a release if its duration value is below
				// 20, or if OK is clicked.
				if( parentScript.GetDisplayPopupDuration() < 20f || parentScript.CheckPopupOKClicked( uiInput ) )
				{
					parentScript.ClosePopup();
				}
			}
			else if( parentScript.GetPopupMessageType() == PopupMessageType.FAILED_EMAIL_INVITATION )
			{
				if( parentScript.CheckPopupOKClicked( uiInput ) )
				{
					parentScript.ClosePopup();
				}
			}
			else if( parentScript.GetPopupMessageType() == PopupMessageType.MAX_NUMBER_GAMES_REACHED )
			{
				if( parentScript.CheckPopupOKClicked( uiInput ) )
				{
					parentScript.ClosePopup();	
				}
			}
			else if( parentScript.GetPopupMessageType() == PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH )
			{
				HandleSearchResultOpponentSelection();
			}
			else if( parentScript.GetPopupMessageType() == PopupMessageType.REMATCH_REMINDER )
			{
				if( parentScript.CheckPopupOKClicked( uiInput ) )
				{
					ProfileManager.SetRemindedAboutRematch( true );
					parentScript.ClosePopup();
				}
			}
			else if( parentScript.GetPopupMessageType() == PopupMessageType.ADDED_FRIEND || parentScript.GetPopupMessageType() == PopupMessageType.RESIGNED_GAME )
			{
				if( parentScript.CheckPopupOKClicked( uiInput ) )
				{
					parentScript.ClosePopup();
				}
			}
			else if( parentScript.GetPopupMessageType() == PopupMessageType.RANDOM_GAME_FOUND || parentScript.GetPopupMessageType() == PopupMessageType.RESIGNED_GAME || parentScript.GetPopupMessageType() == PopupMessageType.PUSH_NOTIFICATION_GAME_DECLINED || parentScript.GetPopupMessageType() == PopupMessageType.PUSH_NOTIFICATION_NUDGE_OPPONENT )
			{
				if( parentScript.CheckPopupOKClicked( uiInput ) )
				{
					parentScript.ClosePopup();	
				}
			}
			// OK on any OKAY popup closes it. A connection failure or server maintenance also ends
			// the lobby and returns to the main menu.
			if( parentScript.GetPopupType() == PopupType.OKAY )
			{
				if( parentScript.CheckPopupOKClicked( uiInput ) )
				{
					if( parentScript.GetPopupMessageType() == PopupMessageType.CONNECTION_FAILED || parentScript.GetPopupMessageType() == PopupMessageType.SERVER_DOWN_MAINTENANCE )
					{
						parentScript.ClosePopup();
						EndScene();
						parentScript.NavigateBackToMainMenuUI();
					}
					else
					{
						parentScript.ClosePopup();	
					}
				}
			}
			else if( parentScript.GetPopupType() == PopupType.YES_NO )
			{
				// Both answers are kept in fields so UpdateProcessNotifications can see them on
				// later frames.
				yesButtonClicked = parentScript.CheckPopupYesClicked( uiInput );
				noButtonClicked = parentScript.CheckPopupNoClicked( uiInput );
				if( yesButtonClicked )
				{
					uiInput.Reset();	
					parentScript.CheckPopupYesClicked( uiInput );
					if( parentScript.GetPopupMessageType() == PopupMessageType.WON_GAME )
					{
						// Yes on a won-game popup resumes that game, if it is still in the my-turn
						// list, behind a loading notice.
						parentScript.DefinePopup( PopupMessageType.LOADING_GAME, null, PopupType.NOTICE, PopupSize.SMALL );
						for( i = 0; i < numberGamesMyTurn; ++i )
						{
							if( myTurnGames[ i ].m_gameID == processingGameID )
							{
								StartCoroutine( onlineMgrScript.ResumeGame( myTurnGames[ i ].m_gameID, onlineMgrScript.GetGameIsNewRandom( OnlineGameType.MY_TURN, i ), false ) );
								break;
							}
						}
					}
					else if( parentScript.GetPopupMessageType() == PopupMessageType.CONFIRM_PUSH_NOTIFICATION_NUDGE_OPPONENT )
					{
						parentScript.ClosePopup();	
						NudgeOpponent( processingGameID );
					}
					else if( parentScript.GetPopupMessageType() == PopupMessageType.CONFIRM_RESIGN_GAME )
					{
						parentScript.ClosePopup();
						ResignFromGame( processingGameID );
					}
					else if( parentScript.GetPopupMessageType() == PopupMessageType.NEW_GAME_CHALLENGE )
					{
						// The challenge popup stays open here; UpdateProcessNotifications closes
						// it once the manager reports the answer processed.
						AcceptNewChallenge( processingGameID );
					}
					else if( parentScript.GetPopupMessageType() == PopupMessageType.CONFIRM_SEND_INVITATION )
					{
						SendInvitationToJengaEmail();
					}
					else if( parentScript.GetPopupMessageType() == PopupMessageType.FILL_USER_EMAIL )
					{
						// Agreeing to fill in an e-mail adds 25 currency and leaves for the
						// account settings screen.
						ProfileManager.SetCurrency( ProfileManager.GetCurrency() + 25 );
						EndScene();
						parentScript.NavigateToUIStage( UIStage.GameOptions_AccountSetting );
					}
					else if( parentScript.GetPopupMessageType() == PopupMessageType.APPLICATION_OUTDATED )
					{
						parentScript.ClosePopup();
						EndScene();
						parentScript.NavigateBackToMainMenuUI();
						// Yes on the outdated-app popup also opens the app purchase link after
						// leaving the lobby.
						SysInfoLibPlugin.SI_GoToAppPurchaseLink();
					}
				}
				else if( noButtonClicked )
				{
					uiInput.Reset();	
					parentScript.CheckPopupNoClicked( uiInput );
					if( parentScript.GetPopupMessageType() == PopupMessageType.WON_GAME )
					{
						// No on a won-game popup ends that game without showing the final move.
						onlineMgrScript.EndGameWithoutViewingFinalMove( processingGameID );
					}
					else if( parentScript.GetPopupMessageType() == PopupMessageType.NEW_GAME_CHALLENGE )
					{
						DeclineNewChallenge( processingGameID );	
					}
					else if( parentScript.GetPopupMessageType() == PopupMessageType.APPLICATION_OUTDATED )
					{
						parentScript.ClosePopup();
						EndScene();
						parentScript.NavigateBackToMainMenuUI();	
					}
					else
					{
						parentScript.ClosePopup();
					}
				}
			}
			// Any release is consumed once a popup is showing.
			uiInput.Reset();	
		}
	}

	public virtual void SendInvitationToJengaEmail()
	{
		string body = null;
		string subject = null;
		string platform = "android";
		
		if( taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC )
		{
			subject = "Invitation%20To%20Play%20Jenga";
			body = RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "My%20username%20is%20", UnityEngine.WWW.EscapeURL( ProfileManager.GetOnlineUserName_Display() ) ), ".%20Just%20download%20Jenga%20from%20the%20App%20Store%2C%20and%20we%20can%20play%20online%20together!%0A%0ADownload%20Jenga%20Now%3A%0Ahttp%3A%2F%2Fredirect.gamestudio.example%2Frd.php%3Fr%3Djenga_" ), platform );
		}
		else if( taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_OTHER )
		{
			subject = "Invitation%20To%20Play%20Jenga";
			body = RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "My%20username%20is%20", UnityEngine.WWW.EscapeURL( ProfileManager.GetOnlineUserName_Display() ) ), ".%20Just%20download%20Jenga%20from%20the%20App%20Store%2C%20and%20we%20can%20play%20online%20together!%0A%0ADownload%20Jenga%20Now%3A%0Ahttp%3A%2F%2Fredirect.gamestudio.example%2Frd.php%3Fr%3Djenga_" ), platform );
		}
		else
		{
			subject = "Invitation To Play Jenga";
			body = RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "<html><body>", "<p>My username is "), ProfileManager.GetOnlineUserName_Display() ), ". Just download Jenga from the App Store, and we can play online together!" ), "<p>Download Jenga Now: " ), "<p><a href=\"http://redirect.gamestudio.example/rd.php?r=jenga_" ), platform ), "\"><img src=\"http://cs.gamestudio.example/crosssell_iphone_data/jenga_appstore_comboicon.png\"></a>" ), "</body></html>");
		}
		// The composer opens only when the plugin reports both support and availability. It is
		// addressed to the current search text, which holds the picked contact or the typed name.
		if( CLLibPlugin.CL_IsComposeMailSupported() != 0 && CLLibPlugin.CL_CanComposeMail() != 0 )
		{
			CLLibPlugin.CL_TriggerComposeMail( opponentSearchString, null, null, subject, body, true, null, null, null );
			// UpdateProcessEmailClientOpened polls the composer result while this is set.
			emailClientOpen = true;
		}
		else
		{
			parentScript.DefinePopup( PopupMessageType.FAILED_EMAIL_INVITATION, null, PopupType.OKAY, PopupSize.SMALL );	
		}
	}

	public virtual void OnlineDataUpdateCompletedCallback()
	{
		// Keeps the manager's active game count, then rebuilds the lobby from fresh data.
		if( activeGamesCount != onlineMgrScript.GetUserNumberActiveGames() )
		{
			activeGamesCount = onlineMgrScript.GetUserNumberActiveGames();
		}
		UpdateLobbyGames();
	}

	public virtual void OnlineResumeGameCompletedCallback()
	{
		// A resigned game shows a popup naming the opponent of processingGameID and clears the
		// loaded game; otherwise, if there is no error, play resumes.
		if( onlineMgrScript.GetGameWasResigned() )
		{
			string msg = null;
			msg = RuntimeServices.op_Addition( onlineMgrScript.GetOpponentDisplayNameFromGameID( processingGameID ), "\nhas resigned." );
			parentScript.DefinePopup( PopupMessageType.OPPONENT_RESIGNED_GAME, msg, PopupType.OKAY, PopupSize.SMALL );
			onlineMgrScript.ClearLoadedGameInformation();
		}
		else
		{
			if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.None )
			{
				parentScript.NavigateToUIStage( UIStage.Idle );
				onlineMgrScript.SetState( OnlineMgrState.ResumeGame );	
			}
		}
	}

	public virtual void OnlineConfirmUserExistCallback( bool userFound )
	{
		string userHasNotPlayedTxt = null;
		string noMoreGameSlotsTxt = null;
		// A confirmed user starts the match through the tutorial scene coroutine, and a rematch
		// from history also logs its stat.
		if( userFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.None )
		{
			if( clickedButton == LobbyButtonIDs.HISTORY_REPLAY )
			{
				StatLog.LogStat( EStatItem.CREATE_REMATCH_GAME, 0 );
			}
			parentScript.NavigateToUIStage( UIStage.Idle );
			taskMgrScript.ResetRecentlyUnlockedItem();
			StartCoroutine( taskMgrScript.StartTutorialScene() );
		}
		else if( !userFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.None )
		{
			// An unknown user gets an invite prompt; yes leads to the invitation mail.
			userHasNotPlayedTxt = RuntimeServices.op_Addition( onlineMgrScript.GetCurrentGameOpponentDisplayName(), " has not played Jenga Online.\nDo you want invite them to play against you?" );
			parentScript.DefinePopup( PopupMessageType.CONFIRM_SEND_INVITATION, userHasNotPlayedTxt, PopupType.YES_NO, PopupSize.MEDIUM );
		}
		else if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached )
		{
			noMoreGameSlotsTxt = RuntimeServices.op_Addition( onlineMgrScript.GetCurrentGameOpponentDisplayName(), " has no more free game slots." );
			parentScript.DefinePopup( PopupMessageType.MAX_NUMBER_GAMES_REACHED, noMoreGameSlotsTxt, PopupType.OKAY, PopupSize.SMALL );
			onlineMgrScript.ClearError();
		}
	}

	public virtual void OnlineFindSpecifiedOpponentCallback( bool opponentFound )
	{
		string userHasNotPlayedTxt = null;
		string noMoreGameSlotsTxt = null;
		// Clears the pending search action whatever the outcome.
		clickedButton = LobbyButtonIDs.NUMBER_ID;
		if( opponentFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.None )
		{
			// A single match starts straight away: result 0 is chosen, a success notice is shown
			// and the game start is held until delayStartingGameUntilReady is handled. When the
			// selection popup is already up, nothing is done here.
			if( parentScript.GetPopupMessageType() != PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH )
			{
				onlineMgrScript.StartGameAgainstSearchResultOpponent( 0 );
				userHasNotPlayedTxt = RuntimeServices.op_Addition( "Success! Starting game with\n", onlineMgrScript.GetCurrentGameOpponentDisplayName() );
				parentScript.DefinePopup( PopupMessageType.SUCCESS_OPPONENT_FOUND, userHasNotPlayedTxt, PopupType.NOTICE, PopupSize.SMALL );	
				delayStartingGameUntilReady = true;
			}
		}
		else if( !opponentFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountDoesNotExist )
		{
			// For a user with no account, the new-game popup closes and the typed search text is
			// used in the invite prompt.
			newGamePopupOpen = false;
			userHasNotPlayedTxt = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "It looks like ", opponentSearchString ), " has not played Jenga Online yet.\nInvite them?" );
			parentScript.DefinePopup( PopupMessageType.CONFIRM_SEND_INVITATION, userHasNotPlayedTxt, PopupType.YES_NO, PopupSize.MEDIUM );
		}
		else if( !opponentFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.CanNotPlayYourself )
		{
			parentScript.DefinePopup( PopupMessageType.CAN_NOT_PLAY_YOURSELF, null, PopupType.OKAY, PopupSize.SMALL );
			onlineMgrScript.ClearError();
		}
		else if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached )
		{
			noMoreGameSlotsTxt = RuntimeServices.op_Addition( onlineMgrScript.GetCurrentGameOpponentDisplayName(), " has no more free game slots." );
			parentScript.DefinePopup( PopupMessageType.MAX_NUMBER_GAMES_REACHED, noMoreGameSlotsTxt, PopupType.OKAY, PopupSize.SMALL );
			onlineMgrScript.ClearError();
		}
	}

	public virtual void OnlineFindRandomOpponentCallback( bool opponentFound )
	{
		string userHasNotPlayedTxt = null;
		string noMoreGameSlotsTxt = null;

		UnityEngine.Debug.Log("Calling OnlineFindRandomOpponentCallback with opponentFound = " + opponentFound);
		UnityEngine.Debug.Log("Error Code " + onlineMgrScript.GetError());

		clickedButton = LobbyButtonIDs.NUMBER_ID;
		// With no error, a found opponent gets a success popup and a not-found result just closes
		// the popup. Either way, the new-game popup closes.
		if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.None )
		{
			if( opponentFound )
			{
				userHasNotPlayedTxt = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Success! You're playing against\n", onlineMgrScript.GetCurrentGameOpponentDisplayName() ), "!" );
				parentScript.DefinePopup( PopupMessageType.RANDOM_GAME_FOUND, userHasNotPlayedTxt, PopupType.OKAY, PopupSize.SMALL );
				newGamePopupOpen = false;
			}
			else
			{
				newGamePopupOpen = false;
				parentScript.ClosePopup();
			}
		}
		else if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.RandomMatchNotFound )
		{
			newGamePopupOpen = false;
			parentScript.ClosePopup();
		}
		else if( onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached )
		{
			noMoreGameSlotsTxt = RuntimeServices.op_Addition( onlineMgrScript.GetCurrentGameOpponentDisplayName(), " has no more free game slots." );
			parentScript.DefinePopup( PopupMessageType.MAX_NUMBER_GAMES_REACHED, noMoreGameSlotsTxt, PopupType.OKAY, PopupSize.SMALL );
			onlineMgrScript.ClearError();
		}
		// The lobby is always refreshed afterwards so the random-search row and the game lists
		// match the manager's state.
		UpdateLobbyGames();
	}
}
