using UnityEngine;

	public class GCLibPlugin : MonoBehaviour
	{
		//PLUGIN STUBS---------------------------------------------------------------------------------------------------------------
		
		//Init/Shutdown/CheckSupport
		public static void GCLib_Init(){}
		public static void GCLib_Shutdown(){}
		public static int GCLib_CheckSupported(){ return(0); }
		
		//authentication
		public static int GCLib_GetAuthenticationResult(){ return(0); }
		public static void GCLib_AuthenticateUser(){}
		public static int GCLib_IsAuthenticated(){ return(0); }
		public static string GCLib_GetLocalPlayerPlayerID(){ return(null); }
		public static int GCLib_IsLocalPlayerLoaded(){ return(0); }	//call this to see when this data is available (these are all async server calls); see also IsAllPlayerDataLoaded()
		public static string GCLib_GetLocalPlayerAlias(){ return(null); }
		public static int GCLib_GetLocalPlayerUnderAge(){ return(0); }
		
		//leaderboards
		public static void GCLib_SubmitScore(int iScore, int iLeaderboardIndex){}
		public static int GCLib_GetSubmitScoreResult(){ return(0); }
		public static void GCLib_AcknowledgeSubmitScoreResult(){}
		public static void GCLib_RequestLeaderboardItems(int iLeaderboardIndex, int iIndexFrom, int iCount, int eTimeScope, int ePlayerScope){}	//call GetRequestLeaderboardItemsResult to determine when data is ready (this is an async server call); see RequestScores.cs for example use; see also: IsAllPlayerDataLoaded()
		public static void GCLib_FreeRequestedLeaderboardItems(){}
		public static int GCLib_GetNumRequestedLeaderboardItems(){ return(0); }
		public static int GCLib_GetLeaderboardItemScore(int iItemIndex){ return(0); }
		public static int GCLib_GetLeaderboardItemRank(int iItemIndex){ return(0); }
		public static string GCLib_GetLeaderboardItemFormattedScore(int iItemIndex){ return(null); }
		public static string GCLib_GetLeaderboardItemPlayerID(int iItemIndex){ return(null); }	//call GetLeaderboardItemPlayerAlias to get friendly name; see also: IsAllPlayerDataLoaded()
		public static string GCLib_GetLeaderboardItemPlayerAlias(int iItemIndex){ return(null); }	//see also: IsAllPlayerDataLoaded()
		public static int GCLib_GetLeaderboardItemLocalPlayerScore(){ return(0); }
		public static int GCLib_GetLeaderboardItemLocalPlayerRank(){ return(0); }
		public static string GCLib_GetLeaderboardItemLocalPlayerFormattedScore(){ return(null); }
		public static int GCLib_GetRequestLeaderboardItemsResult(){ return(0); }
		public static void GCLib_AcknowledgeRequestLeaderboardResult(){}
		public static int GCLib_AddLeaderboardDefinition(string pLeaderboardID){ return(0); }	//note: these need to match in both size & order as the ELeaderboard enum on AppleGameCenterPlugin.mm
		public static int GCLib_GetLeaderboardDefinitionCount(){ return(0); }
		
		//achievements
		public static int GCLib_AddAchievementDefinition(string pAchievementID){ return(0); }	//note: needs to be called before the above two functions; note: these need to match in both size & order as the EAchievement enum on AppleGameCenterPlugin.mm
		public static int GCLib_GetAchievementDefinitionCount(){ return(0); }
		public static void GCLib_SubmitAchievement(int iAchievementIndex, float fProgress){}	//index is globally unique (eg: if you have two leaderboards with 100 achievements each, pressing index 150 will report achievement #50 on leaderboard #1 and what not)
		public static string GCLib_GetAchievementIdentifier(int iAchievementIndex){ return(null); }
		public static int GCLib_GetAchievementHidden(int iAchievementIndex){ return(0); }
		public static float GCLib_GetAchievementProgress(int iAchievementIndex){ return(0f); }
		public static void GCLib_ResetAllAchievements(){}
		public static int GCLib_GetSubmitAchievementResult(){ return(0); }
		public static void GCLib_AcknowledgeSubmitAchievementResult(){}
		public static int GCLib_GetResetAllAchievementsResult(){ return(0); }
		public static void GCLib_AcknowledgeResetAllAchievementsResult(){}
		
		//friends
		public static int GCLib_GetFriendCount(){ return(0); }
        public static string GCLib_GetFriendAlias(int iFriendIndex){ return(null); }
        public static string GCLib_GetFriendPlayerID(int iFriendIndex){ return(null); }

		//misc
		public static int GCLib_IsAllPlayerDataLoaded(){ return(0); }
		public static void GCLib_ShowLeaderboard(int iLeaderboardIndex){}		//displays the leaderboad on top of app

	}
