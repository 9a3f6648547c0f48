/*
 * Polls a game server in stages to refresh the signed-in user's online games, the opponents'
 * statistics and the user's own statistics. Progress is kept in onlineCurrentGameUpdateState, so
 * HandleGameUpdates must be called repeatedly, and each call checks the one pending WWW request
 * held in pGameUpdateWWW. From IDLE, once gameRefreshTimer reaches gameRefreshAfterValue, it asks
 * for the user's game ids, then details for those games, then statistics for every player
 * collected along the way, and last copies the result into userOnlineGames. Results build up in
 * tempOnlineGamesInformation, updateGameIDs and requestedUsersIDString, and only the
 * FINALISEGAMEINFO step copies them into userOnlineGames, so a cycle that fails leaves the live
 * game lists unchanged. The states are tested by separate if blocks in order, so a call that
 * finishes one stage falls straight into the next and can send that stage's request in the same
 * call.
 */
using System;
using System.Globalization;
using UnityEngine;

public partial class OnlineMultiplayerManagerScript : MonoBehaviour {
    /// <summary>
    /// Returns early without advancing anything while the user has no unique id. Otherwise each
    /// call runs through every stage whose state matches in turn and never waits on the network.
    /// Any transport error, empty reply or rejected protocol header sends the machine back to IDLE
    /// to wait for the next refresh.
    /// </summary>
    public virtual void HandleGameUpdates() {
        WWWForm pForm=null;
        string[] pSplitString=null;
        string strTempURL=null;
        int i=0;
        int numberGames;
        float refreshAfterVal;
        string gamesString=null;
        string pPackedForm;

        // The hardware id, user name, encrypted id and secret key are read, and the hash is built,
        // on every call, including calls that only poll or that return at the unique id check
        // below.
        string pHardwareID=SysInfoLibPlugin.SI_GetHardwareID();
        string pUserName=ProfileManager.GetOnlineUserName();
        string pEncypt=EncryptString(pHardwareID);
        string pSecretKey=ProfileManager.GetSecretKey();
        // The numeric id, user name, encrypted hardware id and secret key are joined with no
        // separator before going through EncryptString; the result is sent as the hash field of
        // all three requests.
        string pCombinedString=((userOnlineGames.m_uniqueUserID+pUserName+pEncypt+pSecretKey));
        string pHashedStr=EncryptString(pCombinedString);

        // must  have unique id else exit out
        if(userOnlineGames.m_uniqueUserID<0)
            return;

        // what to do if idle
        if(onlineCurrentGameUpdateState==OnlineMgrGameUpdateState.IDLE) {
            // The timer uses real-time delta and only grows while IDLE, so the interval is
            // measured from the end of the previous cycle, where the timer is reset during
            // finalising.
            gameRefreshTimer+=taskMgrScript.RealTimerDelta();
            // While gameRefreshAfterValue is zero or negative, no refresh is started from IDLE.
            // Resetting the timer here, before the request is sent, means a cycle that fails later
            // waits a full interval before retrying.
            if(gameRefreshAfterValue>0 && gameRefreshTimer>=gameRefreshAfterValue) {
                gameRefreshTimer=0;

                // generate the url and form for requesting game ids
                strTempURL=SysInfoLibPlugin.SI_GetAsynchHostRoot(0)+"requestGamesID.php";
                // First request: asks for the list of game ids; the reply also carries the next
                // refresh interval.
                pForm=new WWWForm();
                pForm.AddField("protocolVersion",SysInfoLibPlugin.SI_GetNetworkProtocolVersion());
                pForm.AddField("uniqueUserID",userOnlineGames.m_uniqueUserID);
                pForm.AddField("userName",pUserName);
                pForm.AddField("encyptID",pEncypt);
                pForm.AddField("hash",pHashedStr);

                #region debug
                pPackedForm=string.Empty;
                pPackedForm+= strTempURL;
                pPackedForm+= "?"+"protocolVersion="+SysInfoLibPlugin.SI_GetNetworkProtocolVersion();
                pPackedForm+= "&"+"uniqueUserID="+userOnlineGames.m_uniqueUserID;
                pPackedForm+= "&"+"userName="+pUserName;
                pPackedForm+= "&"+"encyptID="+pEncypt;
                pPackedForm+= "&"+"hash="+pHashedStr;
                #endregion

                // send the request to the server
                pGameUpdateWWW=null;
                // The WWW starts on construction; from here later calls, and the block just below
                // in this same call, poll its error and isDone.
                pGameUpdateWWW=new WWW(strTempURL,pForm);
                onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.UPDATINGGAMEID;
            }
        }

        // waiting for game ids received
        if(onlineCurrentGameUpdateState==OnlineMgrGameUpdateState.UPDATINGGAMEID) {
            // A transport error abandons the cycle. Dropping the reference matters because the
            // later stages treat a null request as the signal to send a new one.
            if(pGameUpdateWWW.error != null)
            {
                onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.IDLE;
                pGameUpdateWWW=null;
                return;
            }
            if(pGameUpdateWWW.isDone==true) {
                // Checked only once isDone is true; an empty body or a failed protocol header
                // check ends the cycle with nothing stored.
                if(string.IsNullOrEmpty(pGameUpdateWWW.text)==true || CheckValidReturnedProtocolHeader(pGameUpdateWWW.text)==false) {
                    onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.IDLE;
                    pGameUpdateWWW=null;
                    return;
                }

                // test: split by comma for return
                pSplitString=pGameUpdateWWW.text.Split(',');
                // Field 0 is a status value and only 1 counts as success; field 1 is the refresh
                // interval in seconds and field 2 the slash-separated game ids.
                numberGames=int.Parse(pSplitString[0]);
                if(numberGames==1) { // server okay
                    // Invariant culture keeps '.' as the decimal point whatever the device locale.
                    // Example: a reply of 30 stays 30 normally but becomes max(120, 300) = 300 in
                    // push-only mode, and 100 becomes max(400, 300) = 400; a value of 0 or below
                    // keeps the previous interval.
                    refreshAfterVal=float.Parse(pSplitString[1],CultureInfo.InvariantCulture);
                    if(refreshAfterVal>0) {
                        if(ShouldRefreshOnlyOnPush()) // refresh abit slower to reduce connections and speed up
                            gameRefreshAfterValue=Mathf.Max((refreshAfterVal*4),300f);
                        else
                            gameRefreshAfterValue=refreshAfterVal;
                    }
                    // This field may be empty, which is taken below to mean the user has no games.
                    gamesString=pSplitString[2]; // ensure to split by delimiting '/' for the rest of the games

                    // The statistics list always starts with the user's own id, so the user's
                    // wins, rank and XP are refreshed even with no games. Opponents are appended
                    // with '|' while game info is parsed, e.g. 42, then 42|17|23.
                    requestedUsersIDString=string.Empty+userOnlineGames.m_uniqueUserID; // add this user's IDs to string
                    pSplitString=null;
                    if(string.IsNullOrEmpty(gamesString)==true)
                        tempOnlineGamesInformation.m_totalNumberGames=0;
                    else {
                        // Each slash-separated piece is one game id, so 101/102/105 gives three
                        // games. updateGameIDs only grows, so it may be longer than the current
                        // count and hold stale ids past it.
                        pSplitString=gamesString.Split('/');
                        tempOnlineGamesInformation.m_totalNumberGames=pSplitString.Length;
                        if(tempOnlineGamesInformation.m_totalNumberGames>updateGameIDs.Length)
                            updateGameIDs=(new int[tempOnlineGamesInformation.m_totalNumberGames]);
                    }

                    // The per-bucket counters are reset before parsing; they double as the next
                    // free slot index in each bucket of tempOnlineGamesInformation.
                    tempOnlineGamesInformation.m_numberGames[0]=0;
                    tempOnlineGamesInformation.m_numberGames[1]=0;
                    tempOnlineGamesInformation.m_numberGames[2]=0;
                    if(tempOnlineGamesInformation.m_totalNumberGames>0) {
                        {for(i=0;i<tempOnlineGamesInformation.m_totalNumberGames;++i) {
                            // Parsed ids are kept in reply order; the game-info reply is read in
                            // that same order, so record i takes its game id from
                            // updateGameIDs[i].
                            if(i<updateGameIDs.Length)
                                updateGameIDs[i]=int.Parse(pSplitString[i]);
                        }}
                        // Clearing the request before the state change lets the game-info block
                        // below see null and send its request in this same call.
                        pGameUpdateWWW=null;
                        onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.UPDATINGGAMEINFO;
                    }
                    else { // no games just proceed to player info
                        // With no games the game-info request is skipped, and the statistics
                        // request, carrying only the user's own id, is sent in this same call.
                        pGameUpdateWWW=null;
                        onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.UPDATINGPLAYERSINFO;
                    }
                }
                else { // server error
                    // Any status other than 1 ends the cycle; the timer was already reset, so the
                    // next attempt waits a full interval.
                    onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.IDLE;
                    pGameUpdateWWW=null;
                }
            }
        } // eof waiting for game ids received

        // waiting for game info
        if(onlineCurrentGameUpdateState==OnlineMgrGameUpdateState.UPDATINGGAMEINFO) {
            // A null request means this stage has not sent anything yet; otherwise the branch
            // below polls the one already in flight.
            if(pGameUpdateWWW==null) {
                strTempURL=SysInfoLibPlugin.SI_GetAsynchHostRoot(0)+"gamesInformation.php";
                pForm=new WWWForm();
                pForm.AddField("protocolVersion",SysInfoLibPlugin.SI_GetNetworkProtocolVersion());
                pForm.AddField("uniqueUserID",userOnlineGames.m_uniqueUserID);
                // gamesString is a local and is only filled when the ids reply was parsed earlier
                // in this call. That holds on entry to this stage, because the ids block falls
                // through into this one.
                pForm.AddField("requestedGamesID",gamesString);
                pForm.AddField("userName",pUserName);
                pForm.AddField("encyptID",pEncypt);
                pForm.AddField("hash",pHashedStr);

                #region debug
                pPackedForm=string.Empty;
                pPackedForm+= "protocolVersion="+SysInfoLibPlugin.SI_GetNetworkProtocolVersion();
                pPackedForm+= "&"+"uniqueUserID="+userOnlineGames.m_uniqueUserID;
                pPackedForm+= "&"+"requestedGamesID="+gamesString;
                pPackedForm+= "&"+"userName="+pUserName;
                pPackedForm+= "&"+"encyptID="+pEncypt;
                pPackedForm+= "&"+"hash="+pHashedStr;
                // The query string of the game-info request is also kept in PlayerPrefs under
                // offlineRequestParameters and written out at once.
                PlayerPrefs.SetString("offlineRequestParameters",pPackedForm);
                PlayerPrefs.Save();
                #endregion

                pGameUpdateWWW=null;
                pGameUpdateWWW=new WWW(strTempURL,pForm);
            }
            else {
                if(pGameUpdateWWW.error != null)
                {
                    onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.IDLE;
                    pGameUpdateWWW=null;
                    return;
                }
                // Parsing starts only once the whole reply has arrived.
                if(pGameUpdateWWW.isDone==true) {
                    // declare vars for processing
                    int pGameValid;
                    int gameServerID;
                    int secsSinceLastPlayed;
                    string pOpponentDateCreated=null;
                    string pOpponentDateLastMoved=null;
                    int pPlayerOneID;
                    int pOpponentPlayerID;
                    int pNewChallengeGame;
                    int gameWinnerID;
                    int gameTowerHeight;
                    int pGotRandomOpponent;
                    int pUserTwoNeedsNotification;
                    int pTowerCollapsed;
                    string pTempOpponentNameStr=null;
                    string pTempOpponentDisplayNameStr=null;

                    if(string.IsNullOrEmpty(pGameUpdateWWW.text)==true || CheckValidReturnedProtocolHeader(pGameUpdateWWW.text)==false) {
                        onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.IDLE;
                        pGameUpdateWWW=null;
                        return;
                    }

                    // The reply is a flat comma list with one record per requested game, in id
                    // order. A valid record (flag 1) takes 14 fields and any other flag takes 2.
                    // So if the first game is valid and the second is not, the second record
                    // starts at index 14 and the third at 16.
                    pSplitString=pGameUpdateWWW.text.Split(',');
                    int pCurrentIndex=0;

                    {for(i=0;i<tempOnlineGamesInformation.m_totalNumberGames;++i) {
                        pGameValid=int.Parse(pSplitString[pCurrentIndex+0]);
                        if(pGameValid==1) {
                            // set these vars
                            pOpponentDateCreated=pSplitString[pCurrentIndex+1];
                            pOpponentDateLastMoved=pSplitString[pCurrentIndex+2];
                            pPlayerOneID=int.Parse(pSplitString[pCurrentIndex+3]);
                            pOpponentPlayerID=int.Parse(pSplitString[pCurrentIndex+4]);
                            gameServerID=int.Parse(pSplitString[pCurrentIndex+5]);
                            pNewChallengeGame=int.Parse(pSplitString[pCurrentIndex+6]);
                            gameWinnerID=int.Parse(pSplitString[pCurrentIndex+7]);
                            gameTowerHeight=int.Parse(pSplitString[pCurrentIndex+8]);
                            pTempOpponentNameStr=pSplitString[pCurrentIndex+9];
                            pGotRandomOpponent=int.Parse(pSplitString[pCurrentIndex+10]);
                            pUserTwoNeedsNotification=int.Parse(pSplitString[pCurrentIndex+11]);
                            secsSinceLastPlayed=int.Parse(pSplitString[pCurrentIndex+12]);
                            pTowerCollapsed=int.Parse(pSplitString[pCurrentIndex+13]);

                            // go get any cleaned usernames
                            if(GetUserNameHasGameCentre(pTempOpponentNameStr)==true)
                                pTempOpponentDisplayNameStr=GetCleanedGCUserName(pTempOpponentNameStr);
                            else
                                pTempOpponentDisplayNameStr=pTempOpponentNameStr;

                            // collect the other player of each game for the statistics request
                            string pTmpUserIDString=null;
                            // The other player is player one unless the user is player one, in
                            // which case it is player two.
                            if(pPlayerOneID!=userOnlineGames.m_uniqueUserID)
                                pTmpUserIDString=string.Empty+pPlayerOneID;
                            else
                                pTmpUserIDString=string.Empty+pOpponentPlayerID;
                            // Splitting the list on '|' and searching it keeps each id once: with
                            // 42|17, another 17 is skipped and 23 makes it 42|17|23. This runs
                            // before the bucket choice, so the other player of every valid game is
                            // requested.
                            if(Array.IndexOf(requestedUsersIDString.Split('|'),pTmpUserIDString)<0) // require only one include per user
                                requestedUsersIDString+="|"+pTmpUserIDString;

                            // Bucket 0 takes games whose server id is the user's own, whatever the
                            // winner. Bucket 1 takes games with another player's server id and no
                            // winner. Bucket 2 takes games with server id -1 or a winner other
                            // than the user. A game with another player's server id that the user
                            // won matches none of these, so it is stored in no bucket but still
                            // counts in m_totalNumberGames.
                            if(gameServerID==userOnlineGames.m_uniqueUserID) { // my game
                                // The slot index is the bucket's current count, and a fresh
                                // OnlineGame replaces whatever was there. Only this bucket records
                                // the new-challenge flag.
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]]=(new OnlineGame());
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_gameID=updateGameIDs[i]; // game ID on server
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_dateCreated=pOpponentDateCreated;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_dateLastMove=pOpponentDateLastMoved;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_playerOneID=pPlayerOneID;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_playerTwoID=pOpponentPlayerID;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_winnerID=gameWinnerID;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_towerHeight=gameTowerHeight;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_opponentName=pTempOpponentNameStr;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_opponentDisplayName=pTempOpponentDisplayNameStr;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_secsSinceLastPlayed=secsSinceLastPlayed;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_towerCollapsed=(pTowerCollapsed==1)? true : false;
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_newChallengeGame=(pNewChallengeGame==1)? true : false;
                                // The notification flag counts only when the user is player two.
                                // Seeing it also ends the user's search for a random opponent, and
                                // the other two buckets repeat the same rule.
                                if(pUserTwoNeedsNotification==1 && userOnlineGames.m_uniqueUserID==pOpponentPlayerID) {
                                    tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_userTwoNeedsNotification=true;
                                    userOnlineGames.m_searchingForRandomOpponent=false;
                                }
                                else
                                    tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_userTwoNeedsNotification=false;
                                // Here a random-opponent game is new only to player one; bucket 1
                                // applies the flag to player two, and bucket 2 never sets it.
                                tempOnlineGamesInformation.m_gamesList[0].m_games[tempOnlineGamesInformation.m_numberGames[0]].m_newRandomGame=(pGotRandomOpponent>=1 && userOnlineGames.m_uniqueUserID==pPlayerOneID)? true : false;
                                // A win notice is queued once per game id: the id is recorded
                                // right after queueing, so later refreshes that see the same
                                // winner skip it.
                                if(gameWinnerID==userOnlineGames.m_uniqueUserID && GetGameAlreadyNotifiedOfWin(updateGameIDs[i])==false) {
                                    string pWonMessageStr="You have won the game against "+pTempOpponentDisplayNameStr+"!";
                                    PushPendingNoticeStack(PushNotificationType.WON_GAME,pWonMessageStr,updateGameIDs[i]);
                                    AddGameToAlreadyNotifiedOfWin(updateGameIDs[i]);
                                }
                                // Every game in this bucket has any nudge tag removed, whether or
                                // not it was tagged.
                                RemoveGameFromAlreadyNudged(updateGameIDs[i]); // remove any nudge tags, just in case
                                // The bucket count stops growing at MAX_ACTIVE_ONLINE_GAMES.
                                if(tempOnlineGamesInformation.m_numberGames[0]<MAX_ACTIVE_ONLINE_GAMES)
                                    tempOnlineGamesInformation.m_numberGames[0]=tempOnlineGamesInformation.m_numberGames[0]+1;
                            } // eof my game
                            else if(gameServerID!=-1 && gameServerID!=userOnlineGames.m_uniqueUserID && gameWinnerID==0) {
                                // Same fields as bucket 0, but with no new-challenge flag and no
                                // win notice.
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]]=(new OnlineGame());
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_gameID=updateGameIDs[i]; // game ID on server
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_dateCreated=pOpponentDateCreated;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_dateLastMove=pOpponentDateLastMoved;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_playerOneID=pPlayerOneID;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_playerTwoID=pOpponentPlayerID;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_winnerID=gameWinnerID;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_towerHeight=gameTowerHeight;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_opponentName=pTempOpponentNameStr;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_opponentDisplayName=pTempOpponentDisplayNameStr;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_secsSinceLastPlayed=secsSinceLastPlayed;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_towerCollapsed=(pTowerCollapsed==1)? true : false;
                                if(pUserTwoNeedsNotification==1 && userOnlineGames.m_uniqueUserID==pOpponentPlayerID) {
                                    tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_userTwoNeedsNotification=true;
                                    userOnlineGames.m_searchingForRandomOpponent=false;
                                }
                                else
                                    tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_userTwoNeedsNotification=false;
                                tempOnlineGamesInformation.m_gamesList[1].m_games[tempOnlineGamesInformation.m_numberGames[1]].m_newRandomGame=(pGotRandomOpponent>=1 && userOnlineGames.m_uniqueUserID==pOpponentPlayerID)? true : false;
                                if(tempOnlineGamesInformation.m_numberGames[1]<MAX_ACTIVE_ONLINE_GAMES)
                                    tempOnlineGamesInformation.m_numberGames[1]=tempOnlineGamesInformation.m_numberGames[1]+1;
                            }  // eof their game
                            else if(gameServerID==-1 || (gameWinnerID!=0 && gameWinnerID!=userOnlineGames.m_uniqueUserID)) { // yet to accept or last winner
                                // Games with server id -1, or won by someone other than the user,
                                // land here; this bucket has no win notice and no random-game
                                // flag.
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]]=(new OnlineGame());
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_gameID=updateGameIDs[i]; // game ID on server
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_dateCreated=pOpponentDateCreated;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_dateLastMove=pOpponentDateLastMoved;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_playerOneID=pPlayerOneID;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_playerTwoID=pOpponentPlayerID;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_winnerID=gameWinnerID;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_towerHeight=gameTowerHeight;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_opponentName=pTempOpponentNameStr;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_opponentDisplayName=pTempOpponentDisplayNameStr;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_secsSinceLastPlayed=secsSinceLastPlayed;
                                tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_towerCollapsed=(pTowerCollapsed==1)? true : false;
                                if(pUserTwoNeedsNotification==1 && userOnlineGames.m_uniqueUserID==pOpponentPlayerID) {
                                    tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_userTwoNeedsNotification=true;
                                    userOnlineGames.m_searchingForRandomOpponent=false;
                                }
                                else
                                    tempOnlineGamesInformation.m_gamesList[2].m_games[tempOnlineGamesInformation.m_numberGames[2]].m_userTwoNeedsNotification=false;
                                if(tempOnlineGamesInformation.m_numberGames[2]<MAX_ACTIVE_ONLINE_GAMES)
                                    tempOnlineGamesInformation.m_numberGames[2]=tempOnlineGamesInformation.m_numberGames[2]+1;
                            }
                            // Skips past the 14 fields of a valid record.
                            pCurrentIndex+=14;
                        }
                        else { // not valid
                            // An invalid record takes 2 fields. Its entry in updateGameIDs is
                            // passed over as well, because i still advances.
                            pCurrentIndex+=2;
                        }
                    }} // eof temp tot number games


                    // go get the users statistics now
                    pGameUpdateWWW=null;
                    // Falls through to the statistics block in this same call, which sends its
                    // request because pGameUpdateWWW was just cleared.
                    onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.UPDATINGPLAYERSINFO;
                }
            } // don't bother if waiting for first request to results back
        } // eof waiting for game info

        // waiting for players info
        if(onlineCurrentGameUpdateState==OnlineMgrGameUpdateState.UPDATINGPLAYERSINFO) {
            if(pGameUpdateWWW==null) {
                strTempURL=SysInfoLibPlugin.SI_GetAsynchHostRoot(0)+"getUsersStatisticsNewFormat.php";
                pForm=new WWWForm();
                pForm.AddField("protocolVersion",SysInfoLibPlugin.SI_GetNetworkProtocolVersion());
                pForm.AddField("uniqueUserID",userOnlineGames.m_uniqueUserID);
                // Pipe-separated ids: the user first, then each distinct other player from the
                // valid games.
                pForm.AddField("requestedUsersID",requestedUsersIDString);
                pForm.AddField("userName",pUserName);
                pForm.AddField("encyptID",pEncypt);
                pForm.AddField("hash",pHashedStr);

                pGameUpdateWWW=null;
                pGameUpdateWWW=new WWW(strTempURL,pForm);
            }
            else {
                if(pGameUpdateWWW.error != null)
                {
                    onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.IDLE;
                    pGameUpdateWWW=null;
                    return;
                }
                if(pGameUpdateWWW.isDone==true) {
                    if(string.IsNullOrEmpty(pGameUpdateWWW.text)==true || CheckValidReturnedProtocolHeader(pGameUpdateWWW.text)==false) {
                        onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.IDLE;
                        pGameUpdateWWW=null;
                        return;
                    }

                    // FORMAT=check|USERID=x|WINS=x|LOSSES=x|RANK=x|RANKVALUE=x|USERXP=x|PREVXP=x|NEXTXP=x|LEVELLED_UP=x , loop for length of this stat split
                    // declare temp vars
                    int pTempOpponentNumberWins;
                    int pTempOpponentNumberLosses;
                    string pTempOpponentRankName=null;
                    int pTempOpponentRankValue;
                    float pTempOpponentUserXP;
                    float pTempOpponentPrevUserXP;
                    float pTempOpponentNextUserXP;
                    int pTempOpponentJustLevelledUp;
                    int pCheckCw;
                    int pRequestedPlayerID;

                    // Each comma record is pipe-separated: a leading check value, then KEY=value
                    // pairs as in the format line above. Records whose check parses to 0 are
                    // dropped.
                    pSplitString=pGameUpdateWWW.text.Split(',');
                    {for(i=0;i<pSplitString.Length;++i) {
                        // Empty records, such as the one after a trailing comma, are ignored.
                        if(string.IsNullOrEmpty(pSplitString[i])==false) {
                            string[] pSplitInner=pSplitString[i].Split('|');
                            #region hash check
                            pCheckCw=int.Parse(pSplitInner[0]);
                            if(pCheckCw==0) {
                                continue;
                            }
                            #endregion
                            // Defaults are reset for each record, so a record missing a key gets 0
                            // or empty rather than the previous player's value; -1 marks that no
                            // USERID was seen.
                            pRequestedPlayerID=-1;
                            pTempOpponentNumberWins=0;
                            pTempOpponentNumberLosses=0;
                            pTempOpponentUserXP=0f;
                            pTempOpponentPrevUserXP=0f;
                            pTempOpponentNextUserXP=0f;
                            pTempOpponentRankName=string.Empty;
                            pTempOpponentRankValue=0;
                            pTempOpponentJustLevelledUp=0;
                            for(int j=0;j<pSplitInner.Length;++j) {
                                // Keys are matched by substring and the first matching test wins;
                                // none of the nine key strings contains another. Example:
                                // 1|USERID=17|WINS=5|LOSSES=3 yields id 17, 5 wins, 3 losses and
                                // defaults for the rest, and unknown pairs are ignored.
                                if(pSplitInner[j].Contains("USERID=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("USERID=",string.Empty);
                                    pRequestedPlayerID=int.Parse(pSplitInner[j]);
                                }
                                else if(pSplitInner[j].Contains("WINS=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("WINS=",string.Empty);
                                    pTempOpponentNumberWins=int.Parse(pSplitInner[j]);
                                }
                                else if(pSplitInner[j].Contains("LOSSES=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("LOSSES=",string.Empty);
                                    pTempOpponentNumberLosses=int.Parse(pSplitInner[j]);
                                }
                                else if(pSplitInner[j].Contains("RANK=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("RANK=",string.Empty);
                                    pTempOpponentRankName=pSplitInner[j];
                                }
                                else if(pSplitInner[j].Contains("RANKVALUE=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("RANKVALUE=",string.Empty);
                                    pTempOpponentRankValue=int.Parse(pSplitInner[j]);
                                }
                                else if(pSplitInner[j].Contains("USERXP=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("USERXP=",string.Empty);
                                    pTempOpponentUserXP=float.Parse(pSplitInner[j],CultureInfo.InvariantCulture);
                                }
                                else if(pSplitInner[j].Contains("PREVXP=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("PREVXP=",string.Empty);
                                    pTempOpponentPrevUserXP=float.Parse(pSplitInner[j],CultureInfo.InvariantCulture);
                                }
                                else if(pSplitInner[j].Contains("NEXTXP=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("NEXTXP=",string.Empty);
                                    pTempOpponentNextUserXP=float.Parse(pSplitInner[j],CultureInfo.InvariantCulture);
                                }
                                else if(pSplitInner[j].Contains("LEVELLED_UP=")) {
                                    pSplitInner[j]=pSplitInner[j].Replace("LEVELLED_UP=",string.Empty);
                                    pTempOpponentJustLevelledUp=int.Parse(pSplitInner[j]);
                                }
                            } // eof looping through for game IDs and stats

                            #region hash check
                            // A record without a USERID pair is not applied anywhere.
                            if(pRequestedPlayerID==-1) {
                                continue;
                            }
                            #endregion

                            // USER STATS: this has to be done even if the player is not in the list of game ids, because they may have just won a game and we need this information
                            if(pRequestedPlayerID==userOnlineGames.m_uniqueUserID) {
                                userOnlineGames.m_userWins=pTempOpponentNumberWins;
                                userOnlineGames.m_userLosses=pTempOpponentNumberLosses;
                                userOnlineGames.m_userRank=pTempOpponentRankName;
                                userOnlineGames.m_userRankValue=pTempOpponentRankValue;
                                userOnlineGames.m_userXP=pTempOpponentUserXP;
                                userOnlineGames.m_userPrevRankXp=pTempOpponentPrevUserXP;
                                userOnlineGames.m_userNextRankXp=pTempOpponentNextUserXP;
                                userOnlineGames.m_userJustLevelledUp=pTempOpponentJustLevelledUp;

                                ProcessRankProgression(0); // 0=server
                            }

                            // MY GAMES OPPONENTS
                            {for(int j=0;j<tempOnlineGamesInformation.m_numberGames[0];++j) {
                                // The opponent is player one when the user is not player one, and
                                // player two otherwise. Every game in the bucket against the
                                // requested player takes that player's wins, losses, rank and rank
                                // value, so one record can fill several games.
                                if(tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_playerOneID!=userOnlineGames.m_uniqueUserID) { // my games
                                    if(pRequestedPlayerID==tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_playerOneID) {
                                        tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_opponentWins=pTempOpponentNumberWins;
                                        tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_opponentLosses=pTempOpponentNumberLosses;
                                        tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_opponentRank=pTempOpponentRankName;
                                        tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_opponentRankValue=pTempOpponentRankValue;
                                    }
                                }
                                else { // their opponent games
                                    if(pRequestedPlayerID==tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_playerTwoID) {
                                        tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_opponentWins=pTempOpponentNumberWins;
                                        tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_opponentLosses=pTempOpponentNumberLosses;
                                        tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_opponentRank=pTempOpponentRankName;
                                        tempOnlineGamesInformation.m_gamesList[0].m_games[j].m_opponentRankValue=pTempOpponentRankValue;
                                    }
                                }
                            }} // eof my games opponents

                            // THEIR GAMES OPPONENTS
                            {for(int j=0;j<tempOnlineGamesInformation.m_numberGames[1];++j) {
                                // Same opponent rule, applied to bucket 1.
                                if(tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_playerOneID!=userOnlineGames.m_uniqueUserID) { // their games
                                    if(pRequestedPlayerID==tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_playerOneID) {
                                        tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_opponentWins=pTempOpponentNumberWins;
                                        tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_opponentLosses=pTempOpponentNumberLosses;
                                        tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_opponentRank=pTempOpponentRankName;
                                        tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_opponentRankValue=pTempOpponentRankValue;
                                    }
                                }
                                else { // my opponents games
                                    if(pRequestedPlayerID==tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_playerTwoID) {
                                        tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_opponentWins=pTempOpponentNumberWins;
                                        tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_opponentLosses=pTempOpponentNumberLosses;
                                        tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_opponentRank=pTempOpponentRankName;
                                        tempOnlineGamesInformation.m_gamesList[1].m_games[j].m_opponentRankValue=pTempOpponentRankValue;
                                    }
                                }
                            }} // eof their games opponents

                            // UNSTARTED GAMES OPPONENTS OR LAST WINNERS
                            {for(int j=0;j<tempOnlineGamesInformation.m_numberGames[2];++j) {
                                // Same opponent rule, applied to bucket 2.
                                if(tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_playerOneID!=userOnlineGames.m_uniqueUserID) { // games to start or last winner
                                    if(pRequestedPlayerID==tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_playerOneID) {
                                        tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_opponentWins=pTempOpponentNumberWins;
                                        tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_opponentLosses=pTempOpponentNumberLosses;
                                        tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_opponentRank=pTempOpponentRankName;
                                        tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_opponentRankValue=pTempOpponentRankValue;
                                    }
                                }
                                else { // not possible as my games would normally have been started
                                    if(pRequestedPlayerID==tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_playerTwoID) {
                                        tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_opponentWins=pTempOpponentNumberWins;
                                        tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_opponentLosses=pTempOpponentNumberLosses;
                                        tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_opponentRank=pTempOpponentRankName;
                                        tempOnlineGamesInformation.m_gamesList[2].m_games[j].m_opponentRankValue=pTempOpponentRankValue;
                                    }
                                }
                            }} // eof unstarted games opponents or last winners
                        } // eof split lengh check/septator split
                    }} // eof processed section length

                    pGameUpdateWWW=null;
                    // Falls through to finalising in this same call.
                    onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.FINALISEGAMEINFO;
                }
            } // no request yet in the pipeline
        } // eof waiting for players info

        // handle final store
        if(onlineCurrentGameUpdateState==OnlineMgrGameUpdateState.FINALISEGAMEINFO) {
            // Game data reaches userOnlineGames only here, after all three replies have been
            // accepted.
            userOnlineGames.m_totalNumberGames=tempOnlineGamesInformation.m_totalNumberGames;

            userOnlineGames.m_numberGames[0]=tempOnlineGamesInformation.m_numberGames[0];
            // Each bucket count is clamped to the live array length, and only that many OnlineGame
            // references are copied. Live slots past the count keep their old objects but lie
            // outside the count.
            if(userOnlineGames.m_numberGames[0]>userOnlineGames.m_gamesList[0].m_games.Length)
                userOnlineGames.m_numberGames[0]=userOnlineGames.m_gamesList[0].m_games.Length;
            {for(i=0;i<userOnlineGames.m_numberGames[0];++i)
                userOnlineGames.m_gamesList[0].m_games[i]=tempOnlineGamesInformation.m_gamesList[0].m_games[i];}

            userOnlineGames.m_numberGames[1]=tempOnlineGamesInformation.m_numberGames[1];
            if(userOnlineGames.m_numberGames[1]>userOnlineGames.m_gamesList[1].m_games.Length)
                userOnlineGames.m_numberGames[1]=userOnlineGames.m_gamesList[1].m_games.Length;
            {for(i=0;i<userOnlineGames.m_numberGames[1];++i)
                userOnlineGames.m_gamesList[1].m_games[i]=tempOnlineGamesInformation.m_gamesList[1].m_games[i];}

            userOnlineGames.m_numberGames[2]=tempOnlineGamesInformation.m_numberGames[2];
            if(userOnlineGames.m_numberGames[2]>userOnlineGames.m_gamesList[2].m_games.Length)
                userOnlineGames.m_numberGames[2]=userOnlineGames.m_gamesList[2].m_games.Length;
            {for(i=0;i<userOnlineGames.m_numberGames[2];++i)
                userOnlineGames.m_gamesList[2].m_games[i]=tempOnlineGamesInformation.m_gamesList[2].m_games[i];}

            // Back to IDLE with the timer at zero, so the next refresh starts a full interval
            // after this one completes.
            onlineCurrentGameUpdateState=OnlineMgrGameUpdateState.IDLE;
            gameRefreshTimer=0;

            // make sure all null (global list)
            {for(i=0;i<MAX_ACTIVE_ONLINE_GAMES;++i) {
                // OnlineGame is a reference type, so clearing the staging slots does not touch the
                // objects just handed to the live lists; the next cycle creates fresh ones.
                tempOnlineGamesInformation.m_gamesList[0].m_games[i]=null;
                tempOnlineGamesInformation.m_gamesList[1].m_games[i]=null;
                tempOnlineGamesInformation.m_gamesList[2].m_games[i]=null;
            }}
            tempOnlineGamesInformation.m_totalNumberGames=0;
            // Rebuilt from the user's own id when the next ids reply is parsed.
            requestedUsersIDString=null;

            // send message back to the game thats info has downloaded and stored
            if(clientGameObject)
                clientGameObject.SendMessage("OnlineDataUpdateCompletedCallback");

            #region we tell the UI to show the 'remember your online game' if the user initiates a random online match but has games in progress
            // The reminder flag is recomputed on every completed refresh from whether
            // GetUserNumberGames returns more than zero.
            ProfileManager.SetShouldShowMultiplayerReminderTip(GetUserNumberGames()>0);
            #endregion
        }
    }
}
