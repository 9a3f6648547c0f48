/*
 * Turns gameplay and menu events into analytics events, achievement unlocks and persistent profile
 * counters. LogStat is the single entry point: it finds the scene objects it needs, records the
 * event in a two-slot per-frame history, and then branches on the event kind to log metrics,
 * update tracker values and award achievements. Shared static state carries the current game mode,
 * the last score or height, and per-game counts between calls. Setup must run before any
 * STARTED_GAME event, and StartNewStatFrame is meant to be called once per frame so
 * StatOccurredOnFrame can query the current and previous frames.
 */
using System;
using UnityEngine;

[Serializable]
public class StatLog : MonoBehaviour {
  /// <summary>
  /// Last score or tower height seen, used to detect threshold crossings between calls.
  /// STARTED_GAME resets it to 0, GOT_LAYER stores the height and arcade GOT_SCORE stores the
  /// score, so both branches share this one value.
  /// </summary>
  private static int iLastScore;
  /// <summary>
  /// Cached across calls and looked up by name only when it compares equal to null; LogStat needs
  /// an object called ApplicationController in the scene before the component lookups that follow
  /// it.
  /// </summary>
  private static GameObject tAppController;
  private static TaskManagerScript tTaskMgrScript;
  private static OnlineMultiplayerManagerScript tOnlineMgrScript;
  /// <summary>
  /// Mode of the game in progress. It starts as the front-end mode, so FINISHED_GAME does nothing
  /// until a STARTED_GAME has changed it.
  /// </summary>
  private static EStatGameMode eStateGameMode = EStatGameMode.MODE_FE;
  private static string sStateGameModeText = string.Empty;
  /// <summary>
  /// Holds the mode text that was current before the most recent mode change. Friend challenges and
  /// Facebook posts report this value rather than the current mode.
  /// </summary>
  private static string sStateLastGameModeText = string.Empty;
  private static string sStateGameModeTitleText = string.Empty;
  /// <summary>
  /// Per-game counters indexed by enum value. The array is null outside a game: SetupInGame
  /// allocates it and FreeInGame drops it, so reading it between games throws.
  /// </summary>
  private static int[] iInGameCountList;
  private static string sLastMoveText = string.Empty;
  /// <summary>
  /// Two ring slots of event ids, one for the frame being recorded and one for the previous frame.
  /// Setup must allocate these before the first game starts.
  /// </summary>
  private static TFrameEvents[] aFrameEvents;
  /// <summary>
  /// Index, 0 or 1, of the slot that receives new events; the other slot holds the previous frame.
  /// </summary>
  private static int iEventRecordFrame = 0;
  /// <summary>
  /// Capacity of each frame slot. AddStatToFrameEvents silently drops any events beyond this many
  /// in a single frame.
  /// </summary>
  private static int iMaxEventsPerFrame = 7;
        
  /// <summary>
  /// Sends an analytics event only when the profile allows stat reporting; iTimed of 1 starts a
  /// timed event that a MetricLogEnd call with the same name closes later.
  /// </summary>
  public static void MetricLog(string sName, string sParameters = "", int iTimed = 0) {
    if(ProfileManager.GetReportStats() == true) {
      MetricsPlugin.MP_LogEvent(sName, sParameters, iTimed);
      Debug.Log("Flurry Log Event, Name:["+sName+"] Params: ["+sParameters+"] Timed: "+iTimed);
    }
  }
  
  /// <summary>
  /// Closes a timed event started by MetricLog, for example Played_Game or In_FrontEnd, under the
  /// same reporting check.
  /// </summary>
  public static void MetricLogEnd(string sName, string sParameters) {
    if(ProfileManager.GetReportStats() == true) {
      MetricsPlugin.MP_EndTimedLogEvent(sName, sParameters);
      Debug.Log("Flurry End Event, Name: ["+sName+"] Params: ["+sParameters+"]");
    }
  }
  
  /// <summary>
  /// Zeroes every per-game counter and marks every slot in both frame buffers as empty (-1), then
  /// restarts recording in slot 0. LogStat records STARTED_GAME before calling this, so that entry
  /// is cleared as well.
  /// </summary>
  private static void ResetGameCountStatsForNewGame() {    
    int i;
    
    for(i = 0; i < (int)EStatGameCounts.GAMECOUNT_MAX; i++) {
      iInGameCountList[i] = 0;
    }
    
    // Both slots are cleared here, not just the active one, so StatOccurredOnFrame with bPrevFrame
    // set cannot return events from the previous game.
    for(i = 0; i < iMaxEventsPerFrame; i++) {
      aFrameEvents[0].iEvents[i] = -1;
      aFrameEvents[1].iEvents[i] = -1;
    }
    iEventRecordFrame = 0;
  }

  /// <summary>
  /// Indexes the per-game array directly, so it throws between FreeInGame and the next SetupInGame,
  /// when the array is null.
  /// </summary>
  public static int GetCurrentGameStatCount(EStatCountItem stat) {
    return(iInGameCountList[(int)stat]);
  }  
  
  /// <summary>
  /// Progress 1 is the completed value; every caller checks for progress not equal to 1 first, so
  /// an achievement is triggered at most once. The popup is suppressed in demo builds, but the
  /// progress is still saved.
  /// </summary>
  public static void TriggerGotAchievement(EProfileAchievement eAchievement) {
    ProfileManager.SetAchievementProgress(eAchievement, 1);
    if(SysInfoLibPlugin.SI_AppIsDemo() == false) {
      AchievementPopup.CreateNew((int)eAchievement);
    }
  }
  
  /// <summary>
  /// Dispatches one stat event. iValue is read only by the kinds that need a number: rating,
  /// achievement id, environment, or game id for resign. Branches that read tTowerSetUp or
  /// tGameScript assume a GameControlObj with those components is in the scene.
  /// </summary>
  public static void LogStat(EStatItem eStat, int iValue = 0) {
    bool GO = true;
    GameObject tGameControlObj;
    ArcadeScript tGameScript;
    TowerSetUp tTowerSetUp;
    
    if(tAppController == null) {
      tAppController = GameObject.Find("ApplicationController");
    }    
    
    if(tTaskMgrScript == null) {
      tTaskMgrScript = (TaskManagerScript)tAppController.GetComponent(typeof(TaskManagerScript));
    }
    
    // Looked up on every call rather than cached, because the game-control object exists only
    // while a game scene is loaded; when it is absent both components stay null.
    tGameControlObj = GameObject.Find("GameControlObj");
    if(tGameControlObj != null) {
      tGameScript = (ArcadeScript)tGameControlObj.GetComponent(typeof(ArcadeScript));
      tTowerSetUp = (TowerSetUp)tGameControlObj.GetComponent(typeof(TowerSetUp));
    }
    else {
      tGameScript = null;
      tTowerSetUp = null;
    }

    if(tOnlineMgrScript == null) {
      tOnlineMgrScript = (OnlineMultiplayerManagerScript)tAppController.GetComponent(typeof(OnlineMultiplayerManagerScript));
    }
        
    // Recorded before the switch, so every event kind is visible to StatOccurredOnFrame, including
    // kinds the switch ignores.
    AddStatToFrameEvents(eStat);
    
    switch(eStat) {
      case EStatItem.STARTED_GAME:
        // Allocation must come before the reset, since ResetGameCountStatsForNewGame writes into
        // iInGameCountList.
        SetupInGame();
        ResetGameCountStatsForNewGame();
        
        // Checks run in a fixed order and the first mode that matches wins. If none match, the
        // mode fields keep their old values and Played_Game is logged with the previous mode text.
        if(tTaskMgrScript.GetGameModeArcade() == GO) {
          eStateGameMode = EStatGameMode.MODE_ARCADE;
          sStateLastGameModeText = sStateGameModeText;
          sStateGameModeText = "Arcade";
          sStateGameModeTitleText = "Arcade_Mode";
        }
        else if(tTaskMgrScript.GetGameModeClassic() == GO) {
          eStateGameMode = EStatGameMode.MODE_CLASSIC;
          sStateLastGameModeText = sStateGameModeText;
          sStateGameModeText = "Classic";
          sStateGameModeTitleText = "Classic_Mode";
        }
        else if(tTaskMgrScript.GetGameModePassNPlay() == GO) {
          eStateGameMode = EStatGameMode.MODE_PNP;
          sStateLastGameModeText = sStateGameModeText;
          sStateGameModeText = "PnP";
          sStateGameModeTitleText = "PnP_Mode";
        }
        else if(tTaskMgrScript.GetGameModeOnlineMultiplayer() == GO) {
          eStateGameMode = EStatGameMode.MODE_MULTI;
          sStateLastGameModeText = sStateGameModeText;
          sStateGameModeText = "Multi";
          sStateGameModeTitleText = "Multi_Mode";
        }
          
        // Starts the timed Played_Game event; FINISHED_GAME ends it with the same mode parameter.
        MetricLog("Played_Game", "Mode|"+sStateGameModeText, 1);
        
        iLastScore = 0;
        break;
      case EStatItem.FINISHED_GAME:
        // This guard skips games that were never started, because only STARTED_GAME moves the mode
        // away from the front end.
        if(eStateGameMode != EStatGameMode.MODE_FE) {
          MetricLogEnd("Played_Game", "Mode|"+sStateGameModeText);
          // After this call GetCurrentGameStatCount and the PLACED_BLOCK counter would throw until
          // the next STARTED_GAME.
          FreeInGame();
        }
        break;
      case EStatItem.PLACED_BLOCK:
        iInGameCountList[(int)EStatCountItem.TOTAL_PLACED_BLOCKS] += 1;

        // In Classic mode the pivot count from the tower decides these two awards: 5 or more for
        // one and 10 or more for the other. Both can be awarded on the same block.
        if(eStateGameMode == EStatGameMode.MODE_CLASSIC && ProfileManager.GetAchievementProgress(EProfileAchievement.TWENTY1_LAYERS) != 1 && tTowerSetUp.Tower_FindPivotCount() >= 5) {
          TriggerGotAchievement(EProfileAchievement.TWENTY1_LAYERS);
        }
        if(eStateGameMode == EStatGameMode.MODE_CLASSIC && ProfileManager.GetAchievementProgress(EProfileAchievement.TWENTY4_LAYERS) != 1 && tTowerSetUp.Tower_FindPivotCount() >= 10) {
          TriggerGotAchievement(EProfileAchievement.TWENTY4_LAYERS);
        }
        if(eStateGameMode == EStatGameMode.MODE_ARCADE && tGameScript.layerColourMatchedBonusCount >= 3 && ProfileManager.GetAchievementProgress(EProfileAchievement.FIFTYK_POINTS) != 1) {
          TriggerGotAchievement(EProfileAchievement.FIFTYK_POINTS);
        }
        // Checked on every placed block in any mode. It reads the timer from GameControlObj and
        // awards when the timer's minutes are not below 10.
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.TEN_MINS_OR_LESS) != 1) {
          GameTimer tGameTimer;
          tGameTimer = (GameTimer)GameObject.Find("GameControlObj").GetComponent(typeof(GameTimer));
          if(!(tGameTimer.GetFloatMinutes() < 10)) {
            TriggerGotAchievement(EProfileAchievement.TEN_MINS_OR_LESS);
          }
        }
        break;
      case EStatItem.GOT_LAYER:
        // Read before the mode check, so GOT_LAYER needs tTowerSetUp in every mode.
        int iHeight = tTowerSetUp.height;
        if(eStateGameMode == EStatGameMode.MODE_CLASSIC) {
          // At height 24 Classic mode unlocks the background item once, marks it as recently
          // unlocked, plays sound effect 8 and shows a custom popup. Arcade score and the total
          // game count can unlock the same item.
          if(iHeight >= 24 && ProfileManager.IsItemUnlocked(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA) == false) {
            ProfileManager.SetItemUnlocked(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA, true);
            tTaskMgrScript.SetRecentlyUnlockedItem(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA);
            AudioManager.Play(AudioTag.SOUNDFX, 8, 1f, 1f);
            AchievementPopup.CreateNewCustom((int)EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA);
          }            
          // Only the tallest unmet climber award is granted per layer. For example, at height 41
          // with the first one already earned, the chain falls through to the height-31 check and
          // awards that one instead.
          if(iHeight >= 40 && ProfileManager.GetAchievementProgress(EProfileAchievement.EMPIRESTATE_CLIMBER) != 1) {
            TriggerGotAchievement(EProfileAchievement.EMPIRESTATE_CLIMBER);
          }
          else if(iHeight >= 31 && ProfileManager.GetAchievementProgress(EProfileAchievement.EIFFEL_TOWER_CLIMBER) != 1) {
            TriggerGotAchievement(EProfileAchievement.EIFFEL_TOWER_CLIMBER);
          }
          else if(iHeight >= 24 && ProfileManager.GetAchievementProgress(EProfileAchievement.TOWER_OF_LONDON_CLIMBER) != 1) {
            TriggerGotAchievement(EProfileAchievement.TOWER_OF_LONDON_CLIMBER);
          }
          else if(iHeight >= 21 && ProfileManager.GetAchievementProgress(EProfileAchievement.BIG_BEN_CLIMBER) != 1) {
            TriggerGotAchievement(EProfileAchievement.BIG_BEN_CLIMBER);
          }
        }
        else if(eStateGameMode == EStatGameMode.MODE_MULTI) {
          if(iHeight >= 22 && ProfileManager.GetAchievementProgress(EProfileAchievement.TWENTYF_BLOCK_VICTORY) != 1) {
            TriggerGotAchievement(EProfileAchievement.TWENTYF_BLOCK_VICTORY);
          }
       }
        
       // Overwrites the shared last value with the height in every mode, including Arcade.
       iLastScore = iHeight;
       break;
      case EStatItem.GOT_SCORE:
       if(eStateGameMode == EStatGameMode.MODE_ARCADE) {
          int iScore;
          iScore = tGameScript.GetPlayerScore();
          // Each threshold is logged once, when the score moves from below it to at or above it.
          // For example, a last value of 2500 and a new score of 5200 logs both 3000 and 5000 in
          // one call.
          if(iLastScore < 1000 && iScore >= 1000) { 
              MetricLog("Got_Score", sStateGameModeTitleText+"|"+"1000", 0);
          }
          if(iLastScore < 3000 && iScore >= 3000) { 
                MetricLog("Got_Score", sStateGameModeTitleText+"|"+"3000", 0);
          }
          if(iLastScore < 5000 && iScore >= 5000) { 
              MetricLog("Got_Score", sStateGameModeTitleText+"|"+"5000", 0);
          }
          if(iLastScore < 10000 && iScore >= 10000) {
             MetricLog("Got_Score", sStateGameModeTitleText+"|"+"10000", 0);
          }
          if(iLastScore < 15000 && iScore >= 15000) {
             MetricLog("Got_Score", sStateGameModeTitleText+"|"+"15000", 0);
          }
          if(iLastScore < 20000 && iScore >= 20000) {
             MetricLog("Got_Score", sStateGameModeTitleText+"|"+"20000", 0);
          }
          if(iLastScore < 25000 && iScore >= 25000) {
             MetricLog("Got_Score", sStateGameModeTitleText+"|"+"25000", 0);
          }
          if(iLastScore < 50000 && iScore >= 50000) {
             MetricLog("Got_Score", sStateGameModeTitleText+"|"+"50000", 0);
          }
          if(iLastScore < 100000 && iScore >= 100000) {
             MetricLog("Got_Score", sStateGameModeTitleText+"|"+"100000", 0);
          }
          // Unlike the threshold logs, this checks only the current score, and the unlocked flag
          // keeps it from repeating.
          if(iScore >= 5000 && ProfileManager.IsItemUnlocked(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA) == false) {
            ProfileManager.SetItemUnlocked(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA, true);
            tTaskMgrScript.SetRecentlyUnlockedItem(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA);
            AudioManager.Play(AudioTag.SOUNDFX, 8, 1f, 1f); 
            AchievementPopup.CreateNewCustom((int)EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA);
          }
          // The else-if chain grants at most one of these three awards per score update, trying
          // the highest crossing first. For example, a jump from 9000 to 120000 awards only the
          // 100000 one.
          if(iLastScore < 100000 && iScore >= 100000 && ProfileManager.GetAchievementProgress(EProfileAchievement.TWOK5_BONUS_POINTS) != 1) {
            TriggerGotAchievement(EProfileAchievement.TWOK5_BONUS_POINTS);
          }
          else if(iLastScore < 40000 && iScore >= 40000 && ProfileManager.GetAchievementProgress(EProfileAchievement.TEN_THOUSAND_BONUS_POINTS) != 1) {
            TriggerGotAchievement(EProfileAchievement.TEN_THOUSAND_BONUS_POINTS);
          }
          else if(iLastScore < 10000 && iScore >= 10000 && ProfileManager.GetAchievementProgress(EProfileAchievement.THOUSAND_BONUS_POINTS) != 1) {
            TriggerGotAchievement(EProfileAchievement.THOUSAND_BONUS_POINTS);
          }
            
          // Stored only in Arcade mode, so the next GOT_SCORE measures crossings from this score.
          iLastScore = iScore;
       }
       break;
      case EStatItem.GOT_RATING:
        MetricLog("Got_Rating", sStateGameModeTitleText+"|"+iValue, 0);
        break;
      case EStatItem.GOT_ACHIEVEMENT:
        MetricLog("Unlocked_Achievement", sStateGameModeTitleText+"|"+ProfileManager.GetAchievementTitle((EProfileAchievement)iValue, true), 0);
        break;
      case EStatItem.SENT_FRIEND_CHALLENGE:
        MetricLog("Sent_Friend_Challenge_Email", "Mode|"+ sStateLastGameModeText, 0);
        break;
      case EStatItem.POSTED_TO_FACEBOOK:
        MetricLog("Posted_Score_to_Facebook", "Mode|"+ sStateLastGameModeText, 0);
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.SOCIALITE) != 1) {
          TriggerGotAchievement(EProfileAchievement.SOCIALITE);
        }
        break;
      case EStatItem.INVITED_PLAYER:
        MetricLog("Sent_Invite_To_Player", null, 0);
        // The persistent invite counter is bumped before the check, so the fifth invite is the one
        // that awards.
        ProfileManager.SetTrackerValue(EProfileTrackers.SENT_INVITES, ProfileManager.GetTrackerValue(EProfileTrackers.SENT_INVITES)+1);
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.INVITER) != 1 && ProfileManager.GetTrackerValue(EProfileTrackers.SENT_INVITES) >= 5) {
          TriggerGotAchievement(EProfileAchievement.INVITER);
        }
        break;
      case EStatItem.FRIEND_ADDED:
        // Friend-count metrics fire only when the count equals exactly 1, 5 or 10 at the time of
        // the event, so a count that jumps past one of these values logs nothing for it.
        if(ProfileManager.GetFriendCount() == 1) {
          MetricLog("Got_1_Friend", null, 0);
        }
        else if(ProfileManager.GetFriendCount() == 5) {
          MetricLog("Got_5_Friends", null, 0);
        }
        else if(ProfileManager.GetFriendCount() == 10) {
          MetricLog("Got_10_Friends", null, 0);
        }
        
        if(ProfileManager.GetFriendCount() >= 5 && ProfileManager.GetAchievementProgress(EProfileAchievement.FRIENDLY) != 1) {
          TriggerGotAchievement(EProfileAchievement.FRIENDLY);
        }
        break;
      case EStatItem.CREATE_FRIEND_GAME:
        MetricLog("Created_Online_Game", "From|Friend_List", 0);
        break;
      case EStatItem.CREATE_USERNAME_GAME:
        MetricLog("Created_Online_Game", "From|Username", 0);
        break;
      case EStatItem.CREATE_RANDOM_GAME:
        MetricLog("Created_Online_Game", "From|Random", 0);
        break;
      case EStatItem.CREATE_REMATCH_GAME:
        MetricLog("Created_Online_Game", "From|Rematch", 0);
        break;
      case EStatItem.STARTED_ONLINE_TURN:
        // Only multiplayer turns count a move. A tower of height 22 or more at turn start gives
        // the same award GOT_LAYER grants in multiplayer.
        if(eStateGameMode == EStatGameMode.MODE_MULTI) {
          ProfileManager.SetTrackerValue(EProfileTrackers.OA_PLAYED_MOVES, ProfileManager.GetTrackerValue(EProfileTrackers.OA_PLAYED_MOVES)+1);
          if(tTowerSetUp.height >= 22 && ProfileManager.GetAchievementProgress(EProfileAchievement.TWENTYF_BLOCK_VICTORY) != 1 ) {
            TriggerGotAchievement(EProfileAchievement.TWENTYF_BLOCK_VICTORY);
          }
        }
        break;
      case EStatItem.START_FE:
        // Switching to front end makes a later FINISHED_GAME do nothing and saves the game mode
        // text as the last-mode text for social events.
        eStateGameMode = EStatGameMode.MODE_FE;
        sStateLastGameModeText = sStateGameModeText;
        sStateGameModeText = "FrontEnd";
        sStateGameModeTitleText = "FrontEnd_Mode";
        MetricLog("In_FrontEnd", null, 1);
        break;
      case EStatItem.END_FE:
        MetricLogEnd("In_FrontEnd", null);
        break;
      case EStatItem.ENV_USED:
        MetricLog("Used_Environment", sStateGameModeTitleText+"|"+iValue, 0);
        break;
      case EStatItem.COLLAPSED_TOWER:
        MetricLog("Finished_Game", "Mode|"+sStateGameModeText, 0);
        
        int iClassicScore;
        float fClassicScore;
        int iClassicScoreGroup;
        
        int iArcadeCount;
        float fArcadeScore;
        int iArcadeScoreGroup;
        
        // The SCORE_AVERAGE tracker actually holds a running total of heights. When it is zero it
        // is seeded with height times the new count, which on the first game is just the height;
        // after that each height is added.
        if(eStateGameMode == EStatGameMode.MODE_CLASSIC) {
          ProfileManager.SetTrackerValue(EProfileTrackers.CLASSIC_COUNT, ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_COUNT)+1);
          if(ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_SCORE_AVERAGE) == 0) {
            ProfileManager.SetTrackerValue(EProfileTrackers.CLASSIC_SCORE_AVERAGE, tTowerSetUp.height*ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_COUNT));
          }
          else {
            ProfileManager.SetTrackerValue(EProfileTrackers.CLASSIC_SCORE_AVERAGE, ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_SCORE_AVERAGE)+tTowerSetUp.height);
          }
          
          // Despite its name, this variable holds the number of Classic games played, not a score.
          iClassicScore = ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_COUNT);
          if(iClassicScore <= 5  || iClassicScore == 10 || iClassicScore == 25 || iClassicScore == 50) {
            // The division is integer division, done before the result is converted to float. The
            // mean is then rounded down to a multiple of 3. For example, a total of 20 over 3
            // games gives 6, then 6/3 = 2, then 2*3 = 6.
            fClassicScore = ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_SCORE_AVERAGE) / ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_COUNT);
            iClassicScoreGroup = (int)(fClassicScore/3);
            iClassicScoreGroup = (iClassicScoreGroup*3);
            if(iClassicScore == 1) MetricLog("1st_Classic_Game", "Score|"+iClassicScoreGroup, 0);
            else if(iClassicScore == 2) MetricLog("2nd_Classic_Game", "Score|"+iClassicScoreGroup, 0);
            else if(iClassicScore == 3) MetricLog("3rd_Classic_Game", "Score|"+iClassicScoreGroup, 0);
            else if(iClassicScore == 4) MetricLog("4th_Classic_Game", "Score|"+iClassicScoreGroup, 0);
            else if(iClassicScore == 5) MetricLog("5th_Classic_Game", "Score|"+iClassicScoreGroup, 0);
            else if(iClassicScore == 10) MetricLog("10th_Classic_Game", "Score|"+iClassicScoreGroup, 0);
            else if(iClassicScore == 25) MetricLog("25th_Classic_Game", "Score|"+iClassicScoreGroup, 0);
            else if(iClassicScore == 50) MetricLog("50th_Classic_Game", "Score|"+iClassicScoreGroup, 0);
          }
          
          // Awarded when the game count reaches 50; the progress check keeps it from repeating.
          if(ProfileManager.GetAchievementProgress(EProfileAchievement.FIFTY_TIME_CLASSIC) != 1 && ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_COUNT) >= 50) {
            TriggerGotAchievement(EProfileAchievement.FIFTY_TIME_CLASSIC);
          }
        }
        else if(eStateGameMode == EStatGameMode.MODE_ARCADE) {
          // This works like the Classic branch, but the running total comes from the player score
          // and the mean is bucketed to multiples of 50000. For example, a total of 130000 over 2
          // games gives 65000, which groups to 50000.
          ProfileManager.SetTrackerValue(EProfileTrackers.ARCADE_COUNT, ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_COUNT)+1);
          if(ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_SCORE_AVERAGE) == 0) {
            ProfileManager.SetTrackerValue(EProfileTrackers.ARCADE_SCORE_AVERAGE, tGameScript.GetPlayerScore()*ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_COUNT));
          }
          else {
            ProfileManager.SetTrackerValue(EProfileTrackers.ARCADE_SCORE_AVERAGE, ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_SCORE_AVERAGE)+tGameScript.GetPlayerScore());
          }
          
          iArcadeCount = ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_COUNT);
          if(iArcadeCount <= 5  || iArcadeCount == 10 || iArcadeCount == 25 || iArcadeCount == 50) {
            fArcadeScore = ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_SCORE_AVERAGE) / ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_COUNT);
            iArcadeScoreGroup = (int)(fArcadeScore/50000);
            iArcadeScoreGroup = (iArcadeScoreGroup*50000);
            if(iArcadeCount == 1) MetricLog("1st_Arcade_Game", "Score|"+iArcadeScoreGroup, 0);
            else if(iArcadeCount == 2) MetricLog("2nd_Arcade_Game", "Score|"+iArcadeScoreGroup, 0);
            else if(iArcadeCount == 3) MetricLog("3rd_Arcade_Game", "Score|"+iArcadeScoreGroup, 0);
            else if(iArcadeCount == 4) MetricLog("4th_Arcade_Game", "Score|"+iArcadeScoreGroup, 0);
            else if(iArcadeCount == 5) MetricLog("5th_Arcade_Game", "Score|"+iArcadeScoreGroup, 0);
            else if(iArcadeCount == 10) MetricLog("10th_Arcade_Game", "Score|"+iArcadeScoreGroup, 0);
            else if(iArcadeCount == 25) MetricLog("25th_Arcade_Game", "Score|"+iArcadeScoreGroup, 0);
            else if(iArcadeCount == 50) MetricLog("50th_Arcade_Game", "Score|"+iArcadeScoreGroup, 0);
          }
          
          if(ProfileManager.GetAchievementProgress(EProfileAchievement.FIFTY_TIME_ARCADE) != 1 && ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_COUNT) >= 50) {
            TriggerGotAchievement(EProfileAchievement.FIFTY_TIME_ARCADE);
          }
        }
        else if(eStateGameMode == EStatGameMode.MODE_PNP) {
          ProfileManager.SetTrackerValue(EProfileTrackers.PNP_COUNT, ProfileManager.GetTrackerValue(EProfileTrackers.PNP_COUNT)+1);
        }
        
        int iGameCount;
        // The total across all three local modes decides the milestone event, and its name embeds
        // the current mode text. For example, the fourth game overall, played in PnP mode, logs
        // "4th_Game_was_PnP".
        iGameCount = ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_COUNT) + ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_COUNT) + ProfileManager.GetTrackerValue(EProfileTrackers.PNP_COUNT);
        if(iGameCount <= 5  || iGameCount == 10 || iGameCount == 25 || iGameCount == 50) {
          if(iGameCount == 1) MetricLog("1st_Game_was_"+sStateGameModeText, null, 0);
          else if(iGameCount == 2) MetricLog("2nd_Game_was_"+sStateGameModeText, null, 0);
          else if(iGameCount == 3) MetricLog("3rd_Game_was_"+sStateGameModeText, null, 0);
          else if(iGameCount == 4) MetricLog("4th_Game_was_"+sStateGameModeText, null, 0);
          else if(iGameCount == 5) MetricLog("5th_Game_was_"+sStateGameModeText, null, 0);
          else if(iGameCount == 10) MetricLog("10th_Game_was_"+sStateGameModeText, null, 0);
          else if(iGameCount == 25) MetricLog("25th_Game_was_"+sStateGameModeText, null, 0);
          else if(iGameCount == 50) MetricLog("50th_Game_was_"+sStateGameModeText, null, 0);
        }
        
        // Needs the per-game array, so COLLAPSED_TOWER must come after STARTED_GAME and before
        // FINISHED_GAME.
        MetricLog("Collapsed_the_Tower", "Total_Move_Count|"+iInGameCountList[(int)EStatCountItem.TOTAL_PLACED_BLOCKS], 0);

        // The persistent collapse count is bumped on every collapse in any mode. Its named metrics
        // fire only at 1 to 5, 10, 25 and 50.
        ProfileManager.SetTrackerValue(EProfileTrackers.TOWERS_COLLAPSED, ProfileManager.GetTrackerValue(EProfileTrackers.TOWERS_COLLAPSED)+1);
        int iCollapsedTotal;
        iCollapsedTotal = ProfileManager.GetTrackerValue(EProfileTrackers.TOWERS_COLLAPSED);
        if(iCollapsedTotal == 1) MetricLog("Collapsed_1_Tower", "Mode|"+sStateGameModeText, 0);
        else if(iCollapsedTotal == 2) MetricLog("Collapsed_2_Towers", "Mode|"+sStateGameModeText, 0);
        else if(iCollapsedTotal == 3) MetricLog("Collapsed_3_Towers", "Mode|"+sStateGameModeText, 0);
        else if(iCollapsedTotal == 4) MetricLog("Collapsed_4_Towers", "Mode|"+sStateGameModeText, 0);
        else if(iCollapsedTotal == 5) MetricLog("Collapsed_5_Towers", "Mode|"+sStateGameModeText, 0);
        else if(iCollapsedTotal == 10) MetricLog("Collapsed_10_Towers", "Mode|"+sStateGameModeText, 0);
        else if(iCollapsedTotal == 25) MetricLog("Collapsed_25_Towers", "Mode|"+sStateGameModeText, 0);
        else if(iCollapsedTotal == 50) MetricLog("Collapsed_50_Towers", "Mode|"+sStateGameModeText, 0);
        
        // Writes the running collapse count at error level on every collapse.
        Debug.LogError("DEMOLITION MAN + "+ProfileManager.GetTrackerValue(EProfileTrackers.TOWERS_COLLAPSED));
        
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.DEMOLITION_MAN) != 1 && ProfileManager.GetTrackerValue(EProfileTrackers.TOWERS_COLLAPSED) >= 15) {
          TriggerGotAchievement(EProfileAchievement.DEMOLITION_MAN);
        }
        
        // Ten local games in total unlock the same background item as the height and score paths;
        // the unlocked flag stops it from being granted twice.
        if(ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_COUNT) + ProfileManager.GetTrackerValue(EProfileTrackers.ARCADE_COUNT) + ProfileManager.GetTrackerValue(EProfileTrackers.PNP_COUNT) >= 10) {
          if(ProfileManager.IsItemUnlocked(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA) == false) {
            ProfileManager.SetItemUnlocked(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA, true);
            tTaskMgrScript.SetRecentlyUnlockedItem(EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA);
            AudioManager.Play(AudioTag.SOUNDFX, 8, 1f, 1f);   
            AchievementPopup.CreateNewCustom((int)EProfileUnlockable.CLASSIC_MODE_BG_TOWERPISA);
          }
        }
        
        break;
      case EStatItem.WIN_MULTIPLAYER_GAME:
        // Both wins and losses add to the online game count, so the tenth finished game of either
        // kind awards this achievement.
        ProfileManager.SetTrackerValue(EProfileTrackers.OA_GAME_COUNT, ProfileManager.GetTrackerValue(EProfileTrackers.OA_GAME_COUNT)+1);
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.SPORTSMAN) != 1 && ProfileManager.GetTrackerValue(EProfileTrackers.OA_GAME_COUNT) >= 10) {
          TriggerGotAchievement(EProfileAchievement.SPORTSMAN);
        }
        
        
        ProfileManager.SetTrackerValue(EProfileTrackers.OA_WINS, ProfileManager.GetTrackerValue(EProfileTrackers.OA_WINS)+1);
        // OA_WINRATE acts as a signed streak: positive values count consecutive wins and negative
        // values count consecutive losses. A win first lifts a losing streak to 0 and then adds 1.
        // For example, -3 becomes 0 and then 1, so LEADSLIKBOSS needs five wins in a row.
        if(ProfileManager.GetTrackerValue(EProfileTrackers.OA_WINRATE) < 0) {
          ProfileManager.SetTrackerValue(EProfileTrackers.OA_WINRATE, 0);
        }
        ProfileManager.SetTrackerValue(EProfileTrackers.OA_WINRATE, ProfileManager.GetTrackerValue(EProfileTrackers.OA_WINRATE)+1);
        
        // Head-to-head records are kept only for opponents in the friend list. The award needs
        // five or more combined games against that same friend, counting the one just recorded.
        if(ProfileManager.HaveFriendID(tOnlineMgrScript.userOnlineGames.m_currentGameOpponentID) == true) {
          ProfileManager.RecordWinAgainstFriendID(tOnlineMgrScript.userOnlineGames.m_currentGameOpponentID);
            
          if(ProfileManager.GetAchievementProgress(EProfileAchievement.NEMESIS) != 1) {
            if(ProfileManager.GetRecordedWinsAgainstFriendID(tOnlineMgrScript.userOnlineGames.m_currentGameOpponentID) + ProfileManager.GetRecordedLossesAgainstFriendID(tOnlineMgrScript.userOnlineGames.m_currentGameOpponentID) >= 5) {
              TriggerGotAchievement(EProfileAchievement.NEMESIS);
            }
          }
        }
        
        if(ProfileManager.GetTrackerValue(EProfileTrackers.OA_WINRATE) >= 5 && ProfileManager.GetAchievementProgress(EProfileAchievement.LEADSLIKBOSS) != 1) {
          TriggerGotAchievement(EProfileAchievement.LEADSLIKBOSS);
        }
        // Awarded on any win, since the only condition is that it has not been earned yet.
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.WINLIKBOSS) != 1) {
          TriggerGotAchievement(EProfileAchievement.WINLIKBOSS);
        }
        break;
      case EStatItem.LOSE_MULTIPLAYER_GAME:
        ProfileManager.SetTrackerValue(EProfileTrackers.OA_GAME_COUNT, ProfileManager.GetTrackerValue(EProfileTrackers.OA_GAME_COUNT)+1);
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.SPORTSMAN) != 1 && ProfileManager.GetTrackerValue(EProfileTrackers.OA_GAME_COUNT) >= 10) {
          TriggerGotAchievement(EProfileAchievement.SPORTSMAN);
        }
        
        ProfileManager.SetTrackerValue(EProfileTrackers.OA_LOSSES, ProfileManager.GetTrackerValue(EProfileTrackers.OA_LOSSES)+1);
        // This mirrors the win branch: a winning streak drops to 0 first, then 1 is subtracted, so
        // any loss leaves the streak at -1 or lower.
        if(ProfileManager.GetTrackerValue(EProfileTrackers.OA_WINRATE) > 0) {
          ProfileManager.SetTrackerValue(EProfileTrackers.OA_WINRATE, 0);
        }
        ProfileManager.SetTrackerValue(EProfileTrackers.OA_WINRATE, ProfileManager.GetTrackerValue(EProfileTrackers.OA_WINRATE)-1);
        
        if(ProfileManager.HaveFriendID(tOnlineMgrScript.userOnlineGames.m_currentGameOpponentID) == true) {
          ProfileManager.RecordLossAgainstFriendID(tOnlineMgrScript.userOnlineGames.m_currentGameOpponentID);
          if(ProfileManager.GetAchievementProgress(EProfileAchievement.NEMESIS) != 1) {
            if(ProfileManager.GetRecordedWinsAgainstFriendID(tOnlineMgrScript.userOnlineGames.m_currentGameOpponentID) + ProfileManager.GetRecordedLossesAgainstFriendID(tOnlineMgrScript.userOnlineGames.m_currentGameOpponentID) >= 5) {
              TriggerGotAchievement(EProfileAchievement.NEMESIS);
            }
          }
        }
        break;
      case EStatItem.RESIGN_MULTIPLAYER_GAME:
        int iGameID;
        int iOpponentID;
        // iValue carries the game id here, and the opponent is looked up from it rather than from
        // the current game. Only the loss counters, the streak and the friend record are updated;
        // the online game count is left unchanged.
        iGameID = iValue;
        iOpponentID = tOnlineMgrScript.GetOpponentIDFromGameID(iGameID);
        
        MetricLog("Resign_a_Multiplayer_Game", null, 0);
        ProfileManager.SetTrackerValue(EProfileTrackers.OA_LOSSES, ProfileManager.GetTrackerValue(EProfileTrackers.OA_LOSSES)+1);
        if(ProfileManager.GetTrackerValue(EProfileTrackers.OA_WINRATE) > 0) {
          ProfileManager.SetTrackerValue(EProfileTrackers.OA_WINRATE, 0);
        }
        ProfileManager.SetTrackerValue(EProfileTrackers.OA_WINRATE, ProfileManager.GetTrackerValue(EProfileTrackers.OA_WINRATE)-1);
        if(ProfileManager.HaveFriendID(iOpponentID) == true) {
          ProfileManager.RecordLossAgainstFriendID(iOpponentID);
        }
        break;
      case EStatItem.GOT_LOCAL_LEADERBOARD_ENTRY:
        // An entry counts as set when it differs from its default: on the sphere board either the
        // score or the time must differ, while the arcade board compares the score only. This
        // award needs at least one set entry on each board.
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.BESTICKER) != 1) {
          int i;
          bool bFoundInSphereModeBoard;
          bool bFoundInArcadeModeBoard;
          
          bFoundInSphereModeBoard = false;
          bFoundInArcadeModeBoard = false;
          for(i = 0; i < ProfileManager.GetLocalLeaderboardEntryCount(); i++) {
            if(bFoundInSphereModeBoard == false) {
              if(ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.SPHERE_MODE, i) != ProfileManager.GetDefaultLocalLeaderboardEntryScore(EProfileLeaderboard.SPHERE_MODE, i) ||
                ProfileManager.GetLocalLeaderboardItemTime(EProfileLeaderboard.SPHERE_MODE, i) != ProfileManager.GetDefaultLocalLeaderboardEntryTime(EProfileLeaderboard.SPHERE_MODE, i)) {
                bFoundInSphereModeBoard = true;
              }
            }
            if(bFoundInArcadeModeBoard == false) {
              if(ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.ARCADE_MODE, i) != ProfileManager.GetDefaultLocalLeaderboardEntryScore(EProfileLeaderboard.ARCADE_MODE, i)) {
                bFoundInArcadeModeBoard = true;
              }
            }
          }
          
          if(bFoundInSphereModeBoard == true) {
            if(bFoundInArcadeModeBoard == true) {
              TriggerGotAchievement(EProfileAchievement.BESTICKER);
            }
          }
        }
        // Only entry 0 of each board is examined here. Both boards must have their top entry
        // changed from its default for the award.
        if(ProfileManager.GetAchievementProgress(EProfileAchievement.CRUSHED_BY_TOWER) != 1) {
          if(ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.SPHERE_MODE, 0) != ProfileManager.GetDefaultLocalLeaderboardEntryScore(EProfileLeaderboard.SPHERE_MODE, 0) ||
              ProfileManager.GetLocalLeaderboardItemTime(EProfileLeaderboard.SPHERE_MODE, 0) != ProfileManager.GetDefaultLocalLeaderboardEntryTime(EProfileLeaderboard.SPHERE_MODE, 0)) {
            if(ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.ARCADE_MODE, 0) != ProfileManager.GetDefaultLocalLeaderboardEntryScore(EProfileLeaderboard.ARCADE_MODE, 0)) {
              TriggerGotAchievement(EProfileAchievement.CRUSHED_BY_TOWER);
            }
          }
        }
        break;
      case EStatItem.SEND_MESSAGE:
        MetricLog("Sent_Message", "Type|Text", 0);
        break;        
      case EStatItem.SEND_SMILEY:
        MetricLog("Sent_Message", "Type|Smiley", 0);
        break;
      default:
        break;
    }
  }
  
  /// <summary>
  /// Flips the active slot and empties it, so the slot just filled becomes the previous frame.
  /// Before Setup this does nothing, because aFrameEvents is null.
  /// </summary>
  public static void StartNewStatFrame() {
    int i;

    if(aFrameEvents != null) {
      // The 1 - x toggle alternates between 0 and 1. For example, 0 becomes 1 and 1 becomes 0.
      iEventRecordFrame = 1-iEventRecordFrame;
      for(i = 0; i < iMaxEventsPerFrame; i++) {
        aFrameEvents[iEventRecordFrame].iEvents[i] = -1;
      }
    }
  }
  
  /// <summary>
  /// Searches the active slot, or the other slot when bPrevFrame is true. The arrays must already
  /// be allocated, because unlike the writers this method does not check for null.
  /// </summary>
  public static bool StatOccurredOnFrame(EStatItem eStat, bool bPrevFrame) {
    int i;
    int iRecordFrame;
    int iStat;
    
    iStat = (int)eStat;
    if(bPrevFrame == false) {
      iRecordFrame = iEventRecordFrame;
    }
    else {
      iRecordFrame = 1-iEventRecordFrame;
    }
    
    for(i = 0; i < iMaxEventsPerFrame; i++) {
      if(aFrameEvents[iRecordFrame].iEvents[i] == iStat) {
        return(true);
      }
    }
    
    return(false);
  }

  private static void AddStatToFrameEvents(EStatItem eStat) {
    int i;
    if(aFrameEvents != null) {
      int iStat;
      iStat = (int)eStat;
      for(i = 0; i < iMaxEventsPerFrame; i++) {
        // Takes the first empty (-1) slot, so repeated events each use a slot. An event is dropped
        // once all slots of the frame are filled.
        if(aFrameEvents[iEventRecordFrame].iEvents[i] == -1) {
          aFrameEvents[iEventRecordFrame].iEvents[i] = iStat;
          break;
        }
      }
    }
  }
  
  /// <summary>
  /// Creates both frame slots with zeroed arrays. They hold 0 rather than the -1 empty marker until
  /// a reset or StartNewStatFrame clears them, and AddStatToFrameEvents writes only into -1 slots.
  /// </summary>
  public static void Setup() {
    aFrameEvents = new TFrameEvents[2];
    aFrameEvents[0] = new TFrameEvents();
    aFrameEvents[1] = new TFrameEvents();
    aFrameEvents[0].iEvents = new int[iMaxEventsPerFrame];
    aFrameEvents[1].iEvents = new int[iMaxEventsPerFrame];
  }
  
  public static void SetupInGame() {      
    // Keeps an existing array across games; ResetGameCountStatsForNewGame zeroes it instead.
    if(iInGameCountList == null) {
      iInGameCountList = new int[(int)EStatGameCounts.GAMECOUNT_MAX];
    }
  }
  
  public static void FreeInGame() {
    // Dropping the array marks that no game is active; the next SetupInGame allocates a fresh one.
    if(iInGameCountList != null) {
      iInGameCountList = null;
    }
  }
}
