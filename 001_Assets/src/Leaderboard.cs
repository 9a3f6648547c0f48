/*
 * Shows a paged score table (global, weekly or local) as two stacked slots of 25 rows, each slot
 * made of a name, a rank and a score column, with medal icons over the first three ranks. Update
 * drives loading: after a one-second delay it fills the top slot and then the bottom slot, one
 * request at a time. CollectData either posts a web form and polls the reply each frame through
 * UpdateCollectingData, or reads the local table at once from ProfileManager. The fields
 * collectingData, collectedData, currentListIndex and numActiveItemsInList carry the progress
 * between frames. Changing the type or game mode wipes both slots and starts again, and a
 * 30-second timeout ends loading with an error.
 */
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class Leaderboard : UIObject {
    /// <summary>
    /// Each array holds two lists, slots 0 and 1, placed one above the other; topListIndex and
    /// bottomListIndex say which slot counts as the first page and which as the second.
    /// </summary>
    private VerticalScrollList[] leaderboardNameList;
    private VerticalScrollList[] leaderboardRankList;
    private VerticalScrollList[] leaderboardScoreList;
    private UITextureObject numberOneIcon;
    private UITextureObject numberTwoIcon;
    private UITextureObject numberThreeIcon;
    /// <summary>
    /// Starts as INVALID in the constructor so that the setter calls at its end always see a
    /// change.
    /// </summary>
    private LeaderboardType m_leaderboardType;
    private WWW m_globalLeaderboardWWW;
    private WWW m_weeklyLeaderboardWWW;
    private LeaderboardGameMode m_gameMode;
    /// <summary>
    /// Running total of rows filled in both slots since the last wipe; a total of zero after a
    /// fetch is reported as "Empty Scoreboard".
    /// </summary>
    private int numItems;
    /// <summary>
    /// Slot that the pending or most recent fetch writes into; every fill and failure path indexes
    /// the lists with it.
    /// </summary>
    private int currentListIndex;
    /// <summary>
    /// Page offset counted in whole slots; a row's rank is row + (listIndexOffset + 0 for the top
    /// slot or 1 for the bottom slot) * 25 + 1.
    /// </summary>
    private int listIndexOffset;
    private int topListIndex;
    private int bottomListIndex;
    private int maxItemsPerList;
    /// <summary>
    /// Rows each slot adds to the list height: 25 while loading, then the fetched count, or 0 when
    /// the slot is empty or disabled.
    /// </summary>
    private int[] numActiveItemsInList;
    private float itemHeight;
    private bool collectingData;
    /// <summary>
    /// Per slot, true once the slot has been filled, has failed, or lies past the end of the data;
    /// Update fetches only slots still false.
    /// </summary>
    private bool[] collectedData;
    private float yPositionOffset;
    private bool reachedEnd;
    /// <summary>
    /// Seconds spent while either slot is uncollected; the web fetches reset it when they send a
    /// request.
    /// </summary>
    private float timeoutCounter;
    private float maxTimeoutCounter;
    /// <summary>
    /// Per-slot countdown, reloaded to 0.3 s, that paces the dot animation on rows still loading.
    /// </summary>
    private float[] updateLoadingListTimer;
    /// <summary>
    /// Seconds since the last type or mode change; no fetch starts until it exceeds maxInputDelay.
    /// </summary>
    private float inputDelay;
    private float maxInputDelay;
    private string m_userName;
    private int m_userRank;
    private int m_userScore;
    private float m_userTime;
    /// <summary>
    /// Sets the starting state, builds both slots and the medal icons, then applies the mode and
    /// type through their setters so that the stat logging and the wipe run on construction.
    /// </summary>
    public Leaderboard(Rect position, LeaderboardGameMode gameMode, LeaderboardType leaderboardType, Texture2D numberOneTexture, Texture2D numberTwoTexture, Texture2D numberThreeTexture) {
        m_position = position;
        m_gameMode = LeaderboardGameMode.INVALID;
        m_leaderboardType = LeaderboardType.INVALID;
        numActiveItemsInList = new int[2];
        collectedData = new bool[2];
        yPositionOffset = 0;
        numItems = 0;
        currentListIndex = 0;
        listIndexOffset = 0;
        // Rows per slot; it also sizes the placeholder arrays, the list heights and the page math.
        maxItemsPerList = 25;
        topListIndex = 0;
        bottomListIndex = 1;
        numActiveItemsInList[0] = maxItemsPerList;
        numActiveItemsInList[1] = maxItemsPerList;
        collectedData[0] = false;
        collectedData[1] = false;
        collectingData = false;
        reachedEnd = false;
        maxInputDelay = 1.0f;
        inputDelay = maxInputDelay;
        maxTimeoutCounter = 30.0f;
        timeoutCounter = 0;
        updateLoadingListTimer = new float[2];
        updateLoadingListTimer[0] = 0;
        updateLoadingListTimer[1] = 0;
        string[] retrievingData = null;
        string[] indexText = null;
        string[] defaultScoreText = null;
        retrievingData = new string[maxItemsPerList];
        indexText = new string[maxItemsPerList];
        defaultScoreText = new string[maxItemsPerList];
        int i;
        for (i = 0; i < maxItemsPerList; i++) {
            retrievingData[i] = "Retrieving data";
            // Placeholder ranks run "0." to "24."; SetupListForLoading replaces them with 1-based
            // ranks during the wipe in the setters.
            indexText[i] = (i.ToString()) + ".";
            defaultScoreText[i] = "200000";
        }
        leaderboardNameList = new VerticalScrollList[2];
        leaderboardRankList = new VerticalScrollList[2];
        leaderboardScoreList = new VerticalScrollList[2];
        // The row height of 60 units is scaled by the vertical UI factor, and with zero padding
        // itemHeight equals the row height; at a factor of 1 a slot is 25 * 60 = 1500 units tall.
        float actualItemHeight = 60 * Controls.uiScaleFactor.y;
        float actualPadding = 0 * Controls.uiScaleFactor.y;
        itemHeight = actualItemHeight + actualPadding;
        int i_1;
        for (i_1 = 0; i_1 < 2; i_1++) {
            var startX = position.x;
            // Slot 1 starts one full slot height below slot 0 (itemHeight * 25 * 1), so the two
            // slots form one continuous column.
            var startY = position.y - Controls.positionOffset.y + itemHeight * maxItemsPerList * i_1;
            // List areas per column: name at x 100 with width 340, rank at x 10 with width 80,
            // score at x 350 with width 250, all shifted by the board position.
            var actualListArea = Controls.CreateRect(100, 0, 340, 0);
            actualListArea.height = itemHeight * maxItemsPerList;
            actualListArea.x += startX;
            actualListArea.y += startY;
            var actualListRank = Controls.CreateRect(10, 0, 80, 0);
            actualListArea.height = itemHeight * maxItemsPerList;
            actualListRank.x += startX;
            actualListRank.y += startY;
            var actualListScore = Controls.CreateRect(350, 0, 250, 0);
            actualListArea.height = itemHeight * maxItemsPerList;
            actualListScore.x += startX;
            actualListScore.y += startY;
            // Single-row templates with the same columns, each one row high, passed to the lists
            // as the item layout.
            var actualItemArea = Controls.CreateRect(100, 0, 340, 0);
            actualItemArea.height = actualItemHeight;
            actualItemArea.x += startX;
            actualItemArea.y += startY;
            var actualItemRank = Controls.CreateRect(10, 0, 80, 0);
            actualItemRank.height = actualItemHeight;
            actualItemRank.x += startX;
            actualItemRank.y += startY;
            var actualItemScore = Controls.CreateRect(350, 0, 250, 0);
            actualItemScore.height = actualItemHeight;
            actualItemScore.x += startX;
            actualItemScore.y += startY;
            leaderboardNameList[i_1] = new VerticalScrollList(actualListArea, retrievingData, TextStyle.BLACK, TextAnchor.MiddleLeft, actualItemArea, actualPadding);
            leaderboardRankList[i_1] = new VerticalScrollList(actualListRank, indexText, TextStyle.BLACK, TextAnchor.MiddleRight, actualItemRank, actualPadding);
            leaderboardScoreList[i_1] = new VerticalScrollList(actualListScore, defaultScoreText, TextStyle.BLACK, TextAnchor.MiddleRight, actualItemScore, actualPadding);
        }
        // The icon's x is 90 minus its width, so its right edge meets the right edge of the rank
        // column (10 + 80).
        var numberOnePosition = Controls.CreateRect(90 - numberOneTexture.width, 0, numberOneTexture);
        numberOnePosition = Controls.ConvertRectToScreenResolution(numberOnePosition);
        // Centers the icon in row 0 of slot 0: row y + (rowHeight - iconHeight) / 2; for example,
        // a 40-high icon in a 60-high row sits 10 below the row top.
        numberOnePosition.y = leaderboardRankList[0].items[0].m_position.y + (actualItemHeight - numberOnePosition.height) * 0.5f;
        numberOneIcon = new UITextureObject(numberOnePosition, numberOneTexture);
        numberOneIcon.m_position = numberOnePosition;
        // The same Rect value is reused with only y changed; Rect is a struct, so each icon keeps
        // its own copy.
        numberOnePosition.y = leaderboardRankList[0].items[1].m_position.y + (actualItemHeight - numberOnePosition.height) * 0.5f;
        numberTwoIcon = new UITextureObject(numberOnePosition, numberTwoTexture);
        numberTwoIcon.m_position = numberOnePosition;
        numberOnePosition.y = leaderboardRankList[0].items[2].m_position.y + (actualItemHeight - numberOnePosition.height) * 0.5f;
        numberThreeIcon = new UITextureObject(numberOnePosition, numberThreeTexture);
        numberThreeIcon.m_position = numberOnePosition;
        UpdatePositioning();
        // Mode is set first while the type is still INVALID, so its check against LOCAL resets
        // inputDelay and its stat switch matches nothing; the type call then logs the real stat
        // and wipes again.
        SetLeaderboardGameMode(gameMode);
        SetLeaderboardType(leaderboardType);
    }
    /// <summary>
    /// Adds the y shift to yPositionOffset so the visual top and bottom getters follow scrolling,
    /// and moves all six lists and the three icons by the same amount.
    /// </summary>
    public override void Move(Vector2 offset) {
        yPositionOffset += offset.y;
        for (int i = 0; i < 2; i++) {
            leaderboardNameList[i].Move(offset);
            leaderboardRankList[i].Move(offset);
            leaderboardScoreList[i].Move(offset);
        }
        numberOneIcon.Move(offset);
        numberTwoIcon.Move(offset);
        numberThreeIcon.Move(offset);
        UpdatePositioning();
    }
    public override void Draw() {
        // On the first page the rank text of rows 0–2 in slot 0 is hidden, and each medal is shown
        // only if slot 0 holds at least that many rows, so an icon takes the place of "1.", "2."
        // and "3.".
        if (listIndexOffset == 0) {
            leaderboardRankList[0].items[0].SetEnabled(false);
            leaderboardRankList[0].items[1].SetEnabled(false);
            leaderboardRankList[0].items[2].SetEnabled(false);
            numberOneIcon.SetEnabled(numActiveItemsInList[0] > 0);
            numberTwoIcon.SetEnabled(numActiveItemsInList[0] > 1);
            numberThreeIcon.SetEnabled(numActiveItemsInList[0] > 2);
        } else {
            numberOneIcon.SetEnabled(false);
            numberTwoIcon.SetEnabled(false);
            numberThreeIcon.SetEnabled(false);
        }
        for (int i = 0; i < 2; i++) {
            leaderboardNameList[i].Draw();
            leaderboardRankList[i].Draw();
            leaderboardScoreList[i].Draw();
        }
        numberOneIcon.Draw();
        numberTwoIcon.Draw();
        numberThreeIcon.Draw();
    }
    /// <summary>
    /// Each frame: advance the input delay, poll any pending web reply, start the next fetch if
    /// idle, animate unloaded slots and check the timeout.
    /// </summary>
    public override void Update(UIInputData inputData, bool scrolling) {
        inputDelay += Time.deltaTime;
        if (collectingData) {
            UpdateCollectingData();
        }
        // A new fetch starts only when no request is open and the delay has passed, and the top
        // slot is always filled before the bottom slot.
        if (!collectingData && inputDelay > maxInputDelay) {
            if (!collectedData[topListIndex]) {
                currentListIndex = topListIndex;
                CollectData();
            } else if (!collectedData[bottomListIndex]) {
                currentListIndex = bottomListIndex;
                CollectData();
            }
        }
        // The timeout advances while either slot is uncollected, including during the one-second
        // wait; FailedToCollectData marks the slots collected, which stops it.
        if (!collectedData[topListIndex] || !collectedData[bottomListIndex]) {
            timeoutCounter += Time.deltaTime;
            if (!collectedData[topListIndex]) {
                UpdateLoadingList(topListIndex);
            }
            if (!collectedData[bottomListIndex]) {
                UpdateLoadingList(bottomListIndex);
            }
            if (timeoutCounter > maxTimeoutCounter) {
                FailedToCollectData("Connection timed out");
            }
        }
        UpdatePositioning();
    }
    /// <summary>
    /// Showing a slot counts all 25 rows toward the height; hiding it counts none, and every row is
    /// toggled along with the list itself.
    /// </summary>
    private void EnableList(int listIndex, bool flag) {
        numActiveItemsInList[listIndex] = flag ? maxItemsPerList : 0;
        leaderboardNameList[listIndex].SetEnabled(flag);
        leaderboardRankList[listIndex].SetEnabled(flag);
        leaderboardScoreList[listIndex].SetEnabled(flag);
        for (int i = 0; i < maxItemsPerList; i++) {
            leaderboardNameList[listIndex].SetItemEnabled(i, flag);
            leaderboardRankList[listIndex].SetItemEnabled(i, flag);
            leaderboardScoreList[listIndex].SetItemEnabled(i, flag);
        }
    }
    public virtual float GetListActualTopY() {
        // Top edge of the current page in unscrolled space; with offset 0 it is the board's own y.
        return this.m_position.y + listIndexOffset * itemHeight * maxItemsPerList;
    }
    public virtual float GetListActualBottomY() {
        // Bottom edge is the top of the page plus the rows of both slots; for example, at offset 0
        // with 25 and 7 rows and itemHeight 60 it lies 32 * 60 = 1920 below the board y.
        return this.m_position.y + itemHeight * (listIndexOffset * maxItemsPerList + numActiveItemsInList[topListIndex] + numActiveItemsInList[bottomListIndex]);
    }
    public virtual float GetListVisualTopY() {
        return GetListActualTopY() + yPositionOffset;
    }
    public virtual float GetListVisualBottomY() {
        return GetListActualBottomY() + yPositionOffset;
    }
    public virtual void UpdatePositioning() {
        float listVisualTopY = GetListVisualTopY();
        float listVisualBottomY = GetListVisualBottomY();
    }
    /// <summary>
    /// Only a real change takes effect; switching to any type but LOCAL restarts the one-second
    /// wait before the first request.
    /// </summary>
    public virtual void SetLeaderboardType(LeaderboardType leaderboardType) {
        if (m_leaderboardType != leaderboardType) {
            if (leaderboardType != LeaderboardType.LOCAL) {
                inputDelay = 0;
            }
            m_leaderboardType = leaderboardType;
            SendViewingStats();
            WipeLeaderboard();
        }
    }
    public virtual void SetLeaderboardGameMode(LeaderboardGameMode gameMode) {
        if (m_gameMode != gameMode) {
            // This tests the current type, not the new mode, so a mode change while on LOCAL
            // starts fetching without the wait.
            if (m_leaderboardType != LeaderboardType.LOCAL) {
                inputDelay = 0;
            }
            m_gameMode = gameMode;
            SendViewingStats();
            WipeLeaderboard();
        }
    }
    public virtual LeaderboardType GetLeaderboardType() {
        return m_leaderboardType;
    }
    public virtual LeaderboardGameMode GetLeaderboardGameMode() {
        return m_gameMode;
    }
    public virtual void SendViewingStats() {
        // Logs one access stat for each of the six mode and type pairs; any other pair, such as
        // one with INVALID, logs nothing.
        if (m_gameMode == LeaderboardGameMode.ARCADE) {
            switch (m_leaderboardType) {
                case LeaderboardType.GLOBAL:
                    StatLog.LogStat(EStatItem.ACCESSED_ARCADE_GLOBAL_LEADERBOARD, 0);
                    break;
                case LeaderboardType.WEEKLY:
                    StatLog.LogStat(EStatItem.ACCESSED_ARCADE_WEEKLY_LEADERBOARD, 0);
                    break;
                case LeaderboardType.LOCAL:
                    StatLog.LogStat(EStatItem.ACCESSED_ARCADE_LOCAL_LEADERBOARD, 0);
                    break;
            }
        } else if (m_gameMode == LeaderboardGameMode.CLASSIC) {
            switch (m_leaderboardType) {
                case LeaderboardType.GLOBAL:
                    StatLog.LogStat(EStatItem.ACCESSED_CLASSIC_GLOBAL_LEADERBOARD, 0);
                    break;
                case LeaderboardType.WEEKLY:
                    StatLog.LogStat(EStatItem.ACCESSED_CLASSIC_WEEKLY_LEADERBOARD, 0);
                    break;
                case LeaderboardType.LOCAL:
                    StatLog.LogStat(EStatItem.ACCESSED_CLASSIC_LOCAL_LEADERBOARD, 0);
                    break;
            }
        }
    }
    /// <summary>
    /// Resets the shared state first, because SetupListForLoading computes ranks from topListIndex
    /// and listIndexOffset; the user title gets score 0, which turns on its dot animation in
    /// UpdateLoadingList.
    /// </summary>
    private void WipeLeaderboard() {
        int i = 0;
        ClearLeaderboardData();
        SetUserTitle("Retrieving data", i, i, 0);
        SetupListForLoading(0);
        SetupListForLoading(1);
    }
    private void SetupListForLoading(int listIndex) {
        // Re-enables all 25 rows and zeroes the timer so the first animation tick runs on the next
        // update.
        EnableList(listIndex, true);
        updateLoadingListTimer[listIndex] = 0;
        for (int i = 0; i < maxItemsPerList; i++) {
            leaderboardNameList[listIndex].SetItemText(i, "Retrieving data");
            // Rank labels for the page: at offset 0 the top slot shows 1–25 and the bottom slot
            // shows 26–50.
            leaderboardRankList[listIndex].SetItemText(i, (i + (listIndexOffset + GetVisualListIndexOffset(listIndex)) * maxItemsPerList + 1).ToString() + ".");
            leaderboardScoreList[listIndex].SetItemText(i, "");
        }
    }
    private void ClearLeaderboardData() {
        numItems = 0;
        currentListIndex = 0;
        listIndexOffset = 0;
        topListIndex = 0;
        bottomListIndex = 1;
        numActiveItemsInList[0] = maxItemsPerList;
        numActiveItemsInList[1] = maxItemsPerList;
        collectedData[0] = false;
        collectedData[1] = false;
        collectingData = false;
        reachedEnd = false;
        timeoutCounter = 0;
    }
    /// <summary>
    /// Converts a slot index into its page position: 0 for the top slot, 1 for the other.
    /// </summary>
    private int GetVisualListIndexOffset(int index) {
        return index == topListIndex ? 0 : 1;
    }
    private void CollectData() {
        // An INVALID type matches no case, so no fetch starts and the slots stay in the loading
        // state.
        switch (m_leaderboardType) {
            case LeaderboardType.GLOBAL:
                CollectGlobalLeaderboardData();
                break;
            case LeaderboardType.WEEKLY:
                CollectWeeklyLeaderboardData();
                break;
            case LeaderboardType.LOCAL:
                CollectLocalLeaderboardData();
                break;
        }
    }
    private EProfileLeaderboard GetEProfileLeaderboard() {
        // CLASSIC maps to the classic table; ARCADE and any other mode map to the arcade table.
        return m_gameMode == LeaderboardGameMode.ARCADE ? EProfileLeaderboard.ARCADE : m_gameMode == LeaderboardGameMode.CLASSIC ? EProfileLeaderboard.CLASSIC : EProfileLeaderboard.ARCADE;
    }
    /// <summary>
    /// Runs synchronously and fills the slot within this call, so collectingData is never set for
    /// LOCAL and nothing is polled later.
    /// </summary>
    private void CollectLocalLeaderboardData() {
        if (!collectingData) {
            // First table entry for this slot; for example, the bottom slot at offset 0 starts at
            // entry 25.
            int startIndex = (listIndexOffset + GetVisualListIndexOffset(currentListIndex)) * maxItemsPerList;
            int i = 0;
            string playerName = ProfileManager.GetBestNameForLeaderboard(GetEProfileLeaderboard());
            int playerScore = ProfileManager.GetBestScoreForLeaderboard(GetEProfileLeaderboard());
            float playerTime = ProfileManager.GetBestTimeForLeaderboard(GetEProfileLeaderboard());
            bool foundSelfScore = false;
            // Scans the whole local table for the entry that equals the player's best name, score
            // and time, and uses its position + 1 as the player's rank.
            for (int j = 0; j < ProfileManager.GetLocalLeaderboardEntryCount(); j++) {
                if (j < ProfileManager.GetLocalLeaderboardEntryCount()) {
                    var itemName = ProfileManager.GetLocalLeaderboardItemName(GetEProfileLeaderboard(), j);
                    var itemScore = ProfileManager.GetLocalLeaderboardItemScore(GetEProfileLeaderboard(), j);
                    var itemTime = ProfileManager.GetLocalLeaderboardItemTime(GetEProfileLeaderboard(), j);
                    if (itemName == playerName && itemScore == playerScore && itemTime == playerTime) {
                        SetUserTitle(itemName, j + 1, itemScore, itemTime);
                        foundSelfScore = true;
                        break;
                    }
                }
            }
            if (!foundSelfScore) {
                SetUserTitle("You haven't entered a score", 0, 0, 0);
            }
            // Fills up to 25 rows from startIndex; rows past the table end are hidden and
            // reachedEnd is set. For example, with 30 entries the bottom slot gets entries 25–29
            // in rows 0–4 and hides rows 5–24.
            for (int j2 = 0; j2 < maxItemsPerList; j2++) {
                int entryIndex = j2 + startIndex;
                if (entryIndex < ProfileManager.GetLocalLeaderboardEntryCount()) {
                    var itemName2 = ProfileManager.GetLocalLeaderboardItemName(GetEProfileLeaderboard(), entryIndex);
                    var itemScore2 = ProfileManager.GetLocalLeaderboardItemScore(GetEProfileLeaderboard(), entryIndex);
                    var itemTime2 = ProfileManager.GetLocalLeaderboardItemTime(GetEProfileLeaderboard(), entryIndex);
                    int rank = entryIndex + 1;
                    string scoreAndTimeInString = GetScoreAndTimeInString(itemScore2.ToString(), itemTime2.ToString());
                    leaderboardNameList[currentListIndex].SetItemEnabled(j2, true);
                    leaderboardRankList[currentListIndex].SetItemEnabled(j2, true);
                    leaderboardScoreList[currentListIndex].SetItemEnabled(j2, true);
                    leaderboardNameList[currentListIndex].SetItemText(j2, itemName2);
                    leaderboardRankList[currentListIndex].SetItemText(j2, rank.ToString() + ".");
                    leaderboardScoreList[currentListIndex].SetItemText(j2, scoreAndTimeInString);
                    i++;
                } else {
                    leaderboardNameList[currentListIndex].SetItemEnabled(j2, false);
                    leaderboardRankList[currentListIndex].SetItemEnabled(j2, false);
                    leaderboardScoreList[currentListIndex].SetItemEnabled(j2, false);
                    reachedEnd = true;
                }
            }
            numItems += i;
            // numItems counts both slots, so it is zero only when the first slot filled found
            // nothing; that case shows the empty message and hides the other slot.
            if (numItems == 0) {
                FailedToCollectData("Empty Scoreboard");
                ReachedListEnd();
            } else {
                collectedData[currentListIndex] = true;
                numActiveItemsInList[currentListIndex] = i;
                collectingData = false;
            }
        }
    }
    /// <summary>
    /// Posts a form with the game type ("arcade" for any non-classic mode), the encrypted hardware
    /// ID, the first row index and a row count of 25 sent in the field named "endIndex". It then
    /// marks a request open and restarts the timeout; UpdateCollectingData_Global reads the reply.
    /// </summary>
    private void CollectGlobalLeaderboardData() {
        if (!collectingData) {
            var form = new WWWForm();
            var uniqueIdentification = SysInfoLibPlugin.SI_GetHardwareID();
            var encrypted = OnlineMultiplayerManagerScript.EncryptString(uniqueIdentification);
            var url = SysInfoLibPlugin.SI_GetLeaderboardHostRoot(0) + "getJengaLeaderboard.php";
            form.AddField("type", m_gameMode != LeaderboardGameMode.CLASSIC ? "arcade" : "classic");
            form.AddField("deviceID", encrypted);
            form.AddField("startIndex", (listIndexOffset + GetVisualListIndexOffset(currentListIndex)) * maxItemsPerList);
            form.AddField("endIndex", maxItemsPerList);
            m_globalLeaderboardWWW = new WWW(url, form);
            collectingData = true;
            timeoutCounter = 0;
        }
    }
    /// <summary>
    /// Same request as the global one, with weekly type values and its own WWW field, read by
    /// UpdateCollectingData_Weekly.
    /// </summary>
    private void CollectWeeklyLeaderboardData() {
        if (!collectingData) {
            var form = new WWWForm();
            var uniqueIdentification = SysInfoLibPlugin.SI_GetHardwareID();
            var encrypted = OnlineMultiplayerManagerScript.EncryptString(uniqueIdentification);
            var url = SysInfoLibPlugin.SI_GetLeaderboardHostRoot(0) + "getJengaLeaderboard.php";
            form.AddField("type", m_gameMode != LeaderboardGameMode.CLASSIC ? "arcadeweekly" : "classicweekly");
            form.AddField("deviceID", encrypted);
            form.AddField("startIndex", (listIndexOffset + GetVisualListIndexOffset(currentListIndex)) * maxItemsPerList);
            form.AddField("endIndex", maxItemsPerList);
            m_weeklyLeaderboardWWW = new WWW(url, form);
            collectingData = true;
            timeoutCounter = 0;
        }
    }
    private void UpdateCollectingData() {
        switch (m_leaderboardType) {
            case LeaderboardType.GLOBAL:
                UpdateCollectingData_Global();
                break;
            case LeaderboardType.WEEKLY:
                UpdateCollectingData_Weekly();
                break;
            case LeaderboardType.LOCAL:
                // LOCAL has no request to poll, because its data is filled during CollectData.
                break;
        }
    }
    /// <summary>
    /// Every 0.3 s each row name gains a dot, and three dots are removed once present: "Retrieving
    /// data" → "Retrieving data." → "..". → "..." → back to no dots.
    /// </summary>
    private void UpdateLoadingList(int listIndex) {
        updateLoadingListTimer[listIndex] -= Time.deltaTime;
        if (updateLoadingListTimer[listIndex] <= 0) {
            updateLoadingListTimer[listIndex] = 0.3f;
            // The user title is animated only while its score is 0 and this slot is being fetched:
            // " x." → "  x.." → "   x...", after which Substring(3, length - 6) removes the three
            // added spaces and three dots.
            if (m_userScore == 0 && currentListIndex == listIndex) {
                if (m_userName.Contains("...")) {
                    m_userName = m_userName.Substring(3, m_userName.Length - 6);
                } else {
                    m_userName = " " + m_userName + ".";
                }
            }
            for (int i = 0; i < maxItemsPerList; i++) {
                string buff = leaderboardNameList[listIndex].GetItemText(i);
                if (buff.Contains("...")) {
                    buff = buff.Substring(0, buff.Length - 3);
                } else {
                    buff += ".";
                }
                leaderboardNameList[listIndex].SetItemText(i, buff);
            }
        }
    }
    /// <summary>
    /// Reads the comma-separated reply. If the request failed, or the reply has a single field
    /// other than "0", loading fails. If field 0 is "0", rows start at index 0. If field 1 is "0",
    /// the player has no entry and rows start at 2. Otherwise fields 1–4 hold the player's rank,
    /// name, score and time, and rows start at 5.
    /// </summary>
    private void UpdateCollectingData_Global() {
        if (collectingData) {
            string[] playerNameArray = new string[maxItemsPerList];
            string[] scoreArray = new string[maxItemsPerList];
            string[] timeArray = new string[maxItemsPerList];
            if (m_globalLeaderboardWWW.error != null) {
                FailedToCollectData("Failed retrieving data");
            } else {
                bool flag1 = false;
                // An unfinished request is left open and checked again next frame; the WWW is
                // cleared only after a finished reply is handled.
                if (m_globalLeaderboardWWW.isDone) {
                    string text = m_globalLeaderboardWWW.text;
                    int i = 0;
                    var array = text.Split(new char[] { ',' });
                    int j = 0;
                    bool flag2;
                    if (array.Length < 2 && array[0] != "0") {
                        flag1 = true;
                    } else if (array[0] == "0") {
                        flag2 = true;
                    } else if (array[1] == "0") {
                        j = 2;
                        SetUserTitle("You haven't entered a score", 0, 0, 0);
                    } else {
                        j = 5;
                        int playerRank = int.Parse(array[1]);
                        string playerName = array[2];
                        int playerScore = int.Parse(array[3]);
                        // The time is parsed with the invariant culture, so the reply's decimal
                        // point is read the same way under any device locale.
                        float playerTime = float.Parse(array[4], CultureInfo.InvariantCulture);
                        SetUserTitle(playerName, playerRank, playerScore, playerTime);
                    }
                    if (flag1) {
                        FailedToCollectData("Failed retrieving data");
                    } else {
                        // Rows are four fields wide and only the fields at k+1 to k+3 are used. A
                        // row is read only while k < Length - 4; for example, with rows starting
                        // at 5 and 14 fields, k = 5 and 9 are read and 13 is not.
                        for (int k = j; k < array.Length - 4; k += 4) {
                            playerNameArray[i] = array[k + 1];
                            scoreArray[i] = array[k + 2];
                            timeArray[i] = array[k + 3];
                            i++;
                        }
                        for (int l = 0; l < maxItemsPerList; l++) {
                            if (l < i) {
                                // The rank comes from the page position, not from the reply: row l
                                // in the bottom slot at offset 0 shows l + 26.
                                int rank = l + (listIndexOffset + GetVisualListIndexOffset(currentListIndex)) * maxItemsPerList + 1;
                                string scoreAndTimeInString = GetScoreAndTimeInString(scoreArray[l], timeArray[l]);
                                leaderboardNameList[currentListIndex].SetItemEnabled(l, true);
                                leaderboardRankList[currentListIndex].SetItemEnabled(l, true);
                                leaderboardScoreList[currentListIndex].SetItemEnabled(l, true);
                                leaderboardNameList[currentListIndex].SetItemText(l, playerNameArray[l]);
                                leaderboardRankList[currentListIndex].SetItemText(l, rank.ToString() + ".");
                                leaderboardScoreList[currentListIndex].SetItemText(l, scoreAndTimeInString);
                            } else {
                                leaderboardNameList[currentListIndex].SetItemEnabled(l, false);
                                leaderboardRankList[currentListIndex].SetItemEnabled(l, false);
                                leaderboardScoreList[currentListIndex].SetItemEnabled(l, false);
                                // Called for each row left unfilled; while the top slot is being
                                // filled, this marks it collected and hides the bottom slot, so a
                                // short first page never requests a second one.
                                ReachedListEnd();
                            }
                        }
                        numItems += i;
                        if (numItems == 0) {
                            FailedToCollectData("Empty Scoreboard");
                            ReachedListEnd();
                        } else {
                            numActiveItemsInList[currentListIndex] = i;
                            collectedData[currentListIndex] = true;
                            collectingData = false;
                        }
                    }
                    m_globalLeaderboardWWW = null;
                }
            }
        }
    }
    /// <summary>
    /// Works the same way as the global parser: the same field layout, row loop and empty and
    /// failure handling, applied to the weekly request.
    /// </summary>
    private void UpdateCollectingData_Weekly() {
        if (collectingData) {
            string[] playerNameArray = new string[maxItemsPerList];
            string[] scoreArray = new string[maxItemsPerList];
            string[] timeArray = new string[maxItemsPerList];
            if (m_weeklyLeaderboardWWW.error != null) {
                FailedToCollectData("Failed retrieving data");
            } else {
                bool flag1 = false;
                if (m_weeklyLeaderboardWWW.isDone) {
                    string text = m_weeklyLeaderboardWWW.text;
                    int i = 0;
                    var array = text.Split(new char[] { ',' });
                    int j = 0;
                    bool flag2;
                    if (array.Length < 2 && array[0] != "0") {
                        flag1 = true;
                    } else if (array[0] == "0") {
                        flag2 = true;
                    } else if (array[1] == "0") {
                        j = 2;
                        SetUserTitle("You haven't entered a score", 0, 0, 0);
                    } else {
                        j = 5;
                        int playerRank = int.Parse(array[1]);
                        string playerName = array[2];
                        int playerScore = int.Parse(array[3]);
                        float playerTime = float.Parse(array[4], CultureInfo.InvariantCulture);
                        SetUserTitle(playerName, playerRank, playerScore, playerTime);
                    }
                    if (flag1) {
                        FailedToCollectData("Failed retrieving data");
                    } else {
                        for (int k = j; k < array.Length - 4; k += 4) {
                            playerNameArray[i] = array[k + 1];
                            scoreArray[i] = array[k + 2];
                            timeArray[i] = array[k + 3];
                            i++;
                        }
                        for (int l = 0; l < maxItemsPerList; l++) {
                            if (l < i) {
                                int rank = l + (listIndexOffset + GetVisualListIndexOffset(currentListIndex)) * maxItemsPerList + 1;
                                string scoreAndTimeInString = GetScoreAndTimeInString(scoreArray[l], timeArray[l]);
                                leaderboardNameList[currentListIndex].SetItemEnabled(l, true);
                                leaderboardRankList[currentListIndex].SetItemEnabled(l, true);
                                leaderboardScoreList[currentListIndex].SetItemEnabled(l, true);
                                leaderboardNameList[currentListIndex].SetItemText(l, playerNameArray[l]);
                                leaderboardRankList[currentListIndex].SetItemText(l, rank.ToString() + ".");
                                leaderboardScoreList[currentListIndex].SetItemText(l, scoreAndTimeInString);
                            } else {
                                leaderboardNameList[currentListIndex].SetItemEnabled(l, false);
                                leaderboardRankList[currentListIndex].SetItemEnabled(l, false);
                                leaderboardScoreList[currentListIndex].SetItemEnabled(l, false);
                                ReachedListEnd();
                            }
                        }
                        numItems += i;
                        if (numItems == 0) {
                            FailedToCollectData("Empty Scoreboard");
                            ReachedListEnd();
                        } else {
                            numActiveItemsInList[currentListIndex] = i;
                            collectedData[currentListIndex] = true;
                            collectingData = false;
                        }
                    }
                    m_weeklyLeaderboardWWW = null;
                }
            }
        }
    }
    /// <summary>
    /// Stores the heading shown for the player; a score of 0 also makes UpdateLoadingList animate
    /// the name.
    /// </summary>
    public virtual void SetUserTitle(string name, int rank, int score, float time) {
        m_userName = name;
        m_userRank = rank;
        m_userScore = score;
        m_userTime = time;
    }
    /// <summary>
    /// Puts the error in the heading and in row 0's name of the current slot, hides the remaining
    /// rows, and marks the slot collected with no rows. Row 0's name stays visible only for the
    /// bottom slot. When the top slot fails, the same steps repeat for the bottom slot and
    /// currentListIndex is restored, so both slots end collected and Update stops fetching and
    /// counting the timeout.
    /// </summary>
    public virtual void FailedToCollectData(string error) {
        int j;
        SetUserTitle(error, 0, 0, 0);
        leaderboardNameList[currentListIndex].SetItemEnabled(0, currentListIndex == bottomListIndex);
        leaderboardRankList[currentListIndex].SetItemEnabled(0, false);
        leaderboardScoreList[currentListIndex].SetItemEnabled(0, false);
        leaderboardNameList[currentListIndex].SetItemText(0, error);
        for (j = 1; j < maxItemsPerList; j++) {
            leaderboardNameList[currentListIndex].SetItemEnabled(j, false);
            leaderboardRankList[currentListIndex].SetItemEnabled(j, false);
            leaderboardScoreList[currentListIndex].SetItemEnabled(j, false);
            ReachedListEnd();
        }
        numActiveItemsInList[currentListIndex] = 0;
        collectedData[currentListIndex] = true;
        collectingData = false;
        if (currentListIndex == topListIndex) {
            currentListIndex = bottomListIndex;
            FailedToCollectData(error);
            currentListIndex = topListIndex;
        }
    }
    /// <summary>
    /// Has effect only while the top slot is the one being filled: it marks that slot collected and
    /// disables the bottom slot, setting its row count to 0.
    /// </summary>
    private void ReachedListEnd() {
        if (currentListIndex == topListIndex) {
            collectedData[currentListIndex] = true;
            EnableList(bottomListIndex, false);
        }
    }
    /// <summary>
    /// Turns a decimal time string into a display string by converting and then formatting it.
    /// </summary>
    public static string ConvertFloatStringToTimeString(string timeString) {
        float a = ConvertFloatStringToTimeFloat(timeString);
        return ConvertTimeFloatToTimeString(a);
    }
    /// <summary>
    /// Keeps the whole part and scales the fraction by 0.6, then rounds to hundredths; "83.5"
    /// becomes 83 + 0.5 * 0.6 = 83.3, and "1.25" becomes 1.15.
    /// </summary>
    private static float ConvertFloatStringToTimeFloat(string timeString) {
        float a = float.Parse(timeString, CultureInfo.InvariantCulture);
        int f = (int)Mathf.Floor(a);
        float frac = a - f;
        a = f + frac * 60 * 0.01f;
        a = Mathf.Round(a * 100) * 0.01f;
        return a;
    }
    /// <summary>
    /// Formats to two decimals, padding "5" to "5.00" and "12.3" to "12.30" and cutting longer
    /// fractions, puts a "0" before a single leading digit, then replaces the point with ":"; 83.3
    /// gives "83:30" and 1.15 gives "01:15".
    /// </summary>
    private static string ConvertTimeFloatToTimeString(float time) {
        string str = time.ToString("G7");
        int num = str.IndexOf(".");
        if (num < 0) {
            str += ".00";
        } else if (num == str.Length - 2) {
            str += "0";
        } else {
            str = str.Substring(0, num + 3);
        }
        num = str.IndexOf(".");
        if (num == 1) {
            str = "0" + str;
        }
        str = str.Replace(".", ":");
        return str;
    }
    /// <summary>
    /// Groups digits in threes from the left, with any leftover digits first: "1234567" gives "1" +
    /// ",234" + ",567", and "123456" gives "123,456" with no leading comma. Strings of three or
    /// fewer characters are returned unchanged.
    /// </summary>
    public static string AddCommasToScore(string score) {
        string text = score;
        string text2 = text;
        if (text.Length > 3) {
            int num = text.Length % 3;
            text2 = (num <= 0 ? "" : text.Substring(0, num));
            for (int i = 0; i < Mathf.Floor((float)(text.Length / 3)); i++) {
                if (num != 0 || i != 0) {
                    text2 += ",";
                }
                text2 += text.Substring(num + 3 * i, 3);
            }
        }
        return text2;
    }
    /// <summary>
    /// Arcade shows only the grouped score; classic appends "/" and the time, so "15000" with
    /// "83.5" gives "15,000/83:30".
    /// </summary>
    private string GetScoreAndTimeInString(string score, string time) {
        string str = AddCommasToScore(score);
        if (m_gameMode == LeaderboardGameMode.CLASSIC) {
            str += "/" + ConvertFloatStringToTimeString(time.ToString());
        }
        return str;
    }
    public virtual string GetUserName() {
        return m_userName;
    }
    public virtual int GetUserRank() {
        return m_userRank;
    }
    public virtual int GetUserScore() {
        return m_userScore;
    }
    public virtual float GetUserTime() {
        return m_userTime;
    }
}
