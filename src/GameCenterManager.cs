/*
 * Keeps one persistent Google Play Games manager and a static table of leaderboard ranks and
 * scores fetched through PBInfo. CreateGameCenterManager must run before the other static members,
 * since they use its instance and the LeaderboardRanks dictionary. It activates the platform,
 * signs in five seconds after Start, and 1.5 seconds after creation walks the leaderboards in
 * index order, requesting each rank only after the previous response. ReportHighscore sends a
 * score to the PBInfo server and then to Google Play. Achievement progress is either reported at
 * once or queued as step increments that Update sends one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameCenterManager : MonoBehaviour {
    
    /// <summary>
    /// Suffixes appended to a PB leaderboard id to form more LeaderboardRanks keys: the bare id
    /// holds the rank, id+ScoreKey the score that came with that rank, and id+LocalScore the local
    /// best set through SetBestLocal.
    /// </summary>
    public const string ScoreKey = ".Score";
    public const string GlobalKey = ".PBGlobal";
    public const string LocalScore = ".Local";

    /// <summary>
    /// Queue of step increments; Update only sends the entry at index 0 and removes it when the
    /// platform's callback arrives.
    /// </summary>
    private List<GPQueuedAchievement> achievementsToReport;

    private static GameCenterManager instance;
    /// <summary>
    /// Gates the sending of queued increments in Update; the sign-in callback and
    /// IsUserAuthenticated set it.
    /// </summary>
    public static bool isSignedIn;

    /// <summary>
    /// Holds both ranks and scores as longs, told apart only by the key suffixes above.
    /// </summary>
    public static Dictionary<string, long> LeaderboardRanks;
    /// <summary>
    /// Set to true whenever ranks are stored or cleared; nothing in this class sets it back to
    /// false.
    /// </summary>
    public static bool LeaderboardRanksUpdated;

    private static GameObject gameCenterManagerGlobal;
    
    public static void CreateGameCenterManager()
    {
        // A second call creates nothing and only repeats DontDestroyOnLoad on the existing object.
        if (gameCenterManagerGlobal == null && instance == null)
        {
            Debug.Log("Creating GameCenter object!");
            gameCenterManagerGlobal = new GameObject("_GameObjectGameCenter");
            instance = gameCenterManagerGlobal.AddComponent<GameCenterManager>();
            
            LeaderboardRanks = new Dictionary<string, long>();
            // Must follow the two assignments above, because the fetch coroutine runs on instance
            // and its chain reads LeaderboardRanks.
            GetAllLeaderboardRankings(1.5f);
            
 
            // Enable debugging output
            Debug.Log("Enabling Google Play");
            PlayGamesPlatform.DebugLogEnabled = true;
 
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();

            instance.achievementsToReport = new List<GPQueuedAchievement>();

            InitializeAchievements();
        }
        
        DontDestroyOnLoad(gameCenterManagerGlobal);
        

    }

    void Start() {
        // Start runs on the first frame after AddComponent, so sign-in begins about five seconds
        // after creation.
        instance.StartCoroutine(delayAuthenticate(5));
    }
 
    IEnumerator delayAuthenticate(float delay) {
        if (delay > 0)
            yield return new WaitForSeconds(delay);     
        AuthenticateUser();
    }

	// INITIALIZE ACHIEVEMENTS
	static void InitializeAchievements() {
	}
	
	// Returns whether the user is authenticated with Google Play
	static bool isGameCenterAvailable() {
		if (Application.platform == RuntimePlatform.Android)
            return PlayGamesPlatform.Instance.IsAuthenticated ();
        else return false;
	}
	
	// SHOW ACHIEVEMENT UI
	public static void ShowAchievementUI() {
		// On Android an unauthenticated user sees no UI, but the IsUserAuthenticated call still
		// starts a new sign-in attempt.
		if (Application.platform == RuntimePlatform.Android && IsUserAuthenticated())
			Social.ShowAchievementsUI();
	}
	
	// SHOW LEADERBOARD UI
	public static void ShowLeaderboardUI() {
		if (Application.platform == RuntimePlatform.Android && IsUserAuthenticated())
			Social.ShowLeaderboardUI();
	}

    public static bool IsUserAuthenticated()
    {
        Debug.Log("Checking IsUserAuthenticated");
        Debug.Log("Social: " + Social.Active);
        Debug.Log("localUser: " + Social.localUser);

        // Requires CreateGameCenterManager to have run, because the failure branch clears
        // LeaderboardRanks.
        if (Social.localUser != null && Social.localUser.authenticated)
        {
            isSignedIn = true;
        }
        else
        {
            isSignedIn = false;
            LeaderboardRanks.Clear();
            // Clearing the ranks counts as an update, so readers of the flag see the empty table.
            LeaderboardRanksUpdated = true;

            AuthenticateUser();
        }
        return isSignedIn;
    }

    public static void AuthenticateUser()
    {
        // Stays false until the asynchronous callback reports success; on other platforms it stays
        // false.
        isSignedIn = false;
       
            // authenticate user:
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("*** Attempting Authentication");
            Social.localUser.Authenticate((bool result) =>
            {
                Debug.Log("Authenticated: " + result);

                if (result) {
                    isSignedIn = true;
                    Debug.Log("Username: " + Social.localUser.userName);

                    // On success the display name goes to GameCenterButton; on failure a fixed
                    // label is shown instead.
                    GameCenterButton.userName = Social.localUser.userName;
                } else {
                    GameCenterButton.userName = "Google Play";
                }
                    
            });
        }
    }


	#region Leaderboard Ranking

    private static void GetAllLeaderboardRankings(float delay = 0)
    {
        // Both id arrays must be non-empty, or no rank fetch starts.
        if (GameGlobal.LeaderboardIDs == null || GameGlobal.LeaderboardIDs.Length == 0)
            return;
        if (GameGlobal.PBLeaderboardIDs == null || GameGlobal.PBLeaderboardIDs.Length == 0)
            return;

        instance.StartCoroutine(instance.getAllLeaderboardRankings(delay));
    }

    IEnumerator getAllLeaderboardRankings(float delay) {
        if (delay > 0)
            yield return new WaitForSeconds(delay);     
        GetAllLeaderBoardRankingsStartingWith(0);
    }

    /// <summary>
    /// Each step starts the next one only from inside the server callback, so requests run one at a
    /// time in index order and the chain ends after the last index.
    /// </summary>
    static void GetAllLeaderBoardRankingsStartingWith(int leaderboardID)
    {
        string leaderboardString = leaderboardID.ToString();
        // An ascending board is one whose index, written as a string (index 2 gives "2"), appears
        // in AscLeaderboardIDs.
        string _url = PBInfo.LeaderboardFetchRankURL(GameGlobal.PBLeaderboardIDs[leaderboardID], GameGlobal.AscLeaderboardIDs.Contains(leaderboardString));

        // Boards without a local best from SetBestLocal are skipped with no request.
        if (LeaderboardRanks.ContainsKey(GameGlobal.PBLeaderboardIDs[leaderboardID] + LocalScore))
        {
            PBInfo.GetStringFromURL(_url, (string result) =>
            {
                parseGlobalResult(result, leaderboardID);

                leaderboardID++;

                if (leaderboardID < GameGlobal.LeaderboardIDs.Length)
                {
                    GetAllLeaderBoardRankingsStartingWith(leaderboardID);
                }
            }, string.Empty);
        }
        else //Didn't set info, skip to next one
        {
            leaderboardID++;
            if (leaderboardID < GameGlobal.LeaderboardIDs.Length)
            {
                GetAllLeaderBoardRankingsStartingWith(leaderboardID);
            }
        }
    }

    /// <summary>
    /// Expects "rank,score,total", for example "12,3400,900", which stores rank 12 and score 3400.
    /// Fewer than three fields or a first field of "0" stores nothing.
    /// </summary>
    static void parseGlobalResult(string result, int leaderboardID)
    {
        string[] resultAsArray = result.Split(',');

        if (resultAsArray.Length > 2 && resultAsArray[0] != "0")
        {
            long rank;
            PBInfo.ConvertStringToLong(resultAsArray[0], out rank);

            // A rank that parses to 0 stores nothing.
            if (rank == 0)
            {
                return;
            }
            long score;
            if (!PBInfo.ConvertStringToLong(resultAsArray[1], out score))
                    return;

            long totalPlayers;
            if (!PBInfo.ConvertStringToLong(resultAsArray[2], out totalPlayers))
                return;

            instance.gotRanking(GameGlobal.PBLeaderboardIDs[leaderboardID], (int)rank, score);
        }
    }


    void gotRanking(string key, int rank, long score)
    {
        if (key != null && key.Length > 0 && rank != 0)
        {
            // Rank and score are always written together, which lets ReportHighscore read
            // key+ScoreKey after it finds key.
            LeaderboardRanks[key] = rank;
            LeaderboardRanks[key + ScoreKey] = score;
            LeaderboardRanksUpdated = true;
        }
    }

    public static void SetBestLocal(long highScore, int leaderboardIndex)
    {
        // Creates the key that GetAllLeaderBoardRankingsStartingWith checks before it fetches that
        // board.
        LeaderboardRanks[GameGlobal.PBLeaderboardIDs[leaderboardIndex] + LocalScore] = highScore;
    }

    #endregion Leaderboard Ranking
	
	// REPORT SCORE
	public static void ReportHighscore(long highscore, int leaderboard) {
        // Zero and negative scores are dropped before any report.
        if (highscore <= 0)
            return;

        if (leaderboard < 0 || leaderboard >= GameGlobal.LeaderboardIDs.Length)
        {
            Debug.Log("Out of range!");
            return;
        }

        //Report it to the PHP
        if (PBInfo.PBID.Length > 1 && GameGlobal.PBLeaderboardIDs != null && leaderboard < GameGlobal.PBLeaderboardIDs.Length)
        {
            // When a rank is known, a score worse than the stored best stops the whole method,
            // including the Google Play report. On a normal board with best 500, a score of 400
            // returns here and 500 is still reported. On an ascending board with best 30, a score
            // of 35 returns.
            if (LeaderboardRanks.ContainsKey(GameGlobal.PBLeaderboardIDs[leaderboard]))
            {
                long bestScore = LeaderboardRanks[GameGlobal.PBLeaderboardIDs[leaderboard] + ScoreKey];
                if (GameGlobal.AscLeaderboardIDs.Contains(leaderboard.ToString()))
                {
                    if (highscore > bestScore)
                    {
                        Debug.Log("New HighScore of " + highscore + " is too big, no need to report");
                        return;
                    }
                }
                else if (highscore < bestScore)
                {
                    Debug.Log("New HighScore of " + highscore + " is too low, no need to report");
                    return;
                }
            }
            string _url = PBInfo.LeaderboardReportURL(GameGlobal.PBLeaderboardIDs[leaderboard], highscore, GameGlobal.AscLeaderboardIDs.Contains(leaderboard.ToString()));
            // The server answer has the rank format, so a successful report also refreshes the
            // stored rank and score.
            PBInfo.GetStringFromURL(_url, (string result) =>
            {
                parseGlobalResult(result, leaderboard);
            }, string.Empty);
        }
		
        if (Application.platform != RuntimePlatform.Android)
            return;

        // only an authenticated user can report:
        if (Social.localUser.authenticated) {
            // The success flag is ignored, and no retry is made.
            Social.ReportScore(highscore, GameGlobal.GPlayLeaderboards[leaderboard], (bool success) => {
            });                           
        }
    }

    #region Achievements

    // REPORT ACHIEVEMENT
    public static void ReportAchievementsProgress(int achievement, float progress, bool asSteps = false)
    {
        // Indexes at or past the end of AchievementIDs are rejected, and this happens before the
        // sign-in check.
        if (achievement >= GameGlobal.AchievementIDs.Length)
        {
            Debug.Log("achievement value is too large!");

            return;
        }
        string achievementID = GameGlobal.AchievementIDs[achievement];
        // Reports made while signed out are dropped, not queued.
        if (!Social.localUser.authenticated)
        {
            Debug.Log("Not authenticated!");
            return;
        }

        // Percent progress is clamped to 0–100, so 140 becomes 100 and -5 becomes 0.
        if (!asSteps)
        {
            // make sure progress is valid
            progress = Mathf.Max(Mathf.Min(progress, 100.0f), 0.0f);
        }

        if (asSteps)
        {
            // The step count is truncated, so 2.7 queues 2.
            instance.achievementsToReport.Add(new GPQueuedAchievement(achievement, (int)progress));
        }
        else
        {
            // *** IMPORTANT ***
            // You should only submit an achievement when it's newly earned. Do not submit it every time,
            // it's simply a waste of network resources and could lead to allow abusing errors.
            Social.ReportProgress(GameGlobal.GPlayAchievements[achievement], progress, (bool result) => {
                        Debug.Log("Achievement reported: result = " + result);
                    });
        }
    }

    #endregion Achievements

	void OnApplicationPause(bool paused) {
	}



    /// <summary>
    /// Sends the head of the queue, then counts frames. If no callback has removed the entry once
    /// the counter passes 60, it resets to 0 and the same increment is sent again on the next
    /// frame, about every 61 frames.
    /// </summary>
    void Update()
    {
        if (isSignedIn && achievementsToReport != null && achievementsToReport.Count > 0)
        {
            GPQueuedAchievement achievement = achievementsToReport[0];
            if (achievement.frameCounter == 0)
            {
                achievement.frameCounter++;
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(GameGlobal.GPlayAchievements[achievement.achievementID], achievement.incrementValue, (bool result) =>
                {
                    // Remove matches the entry by reference, so only the entry that was sent
                    // leaves the queue.
                    if (achievementsToReport.Count > 0)
                    {
                        Debug.Log("Achievement reported: result = " + result);
                        achievementsToReport.Remove(achievement);
                    }
                });
            }
            else
            {
                achievement.frameCounter++;
                if (achievement.frameCounter > 60)
                {
                    achievement.frameCounter = 0;
                }
            }
        }
    }

    /// <summary>
    /// Pairs an achievement index with its step count and the frame counter Update uses to time
    /// resends.
    /// </summary>
    private class GPQueuedAchievement
    {
        public GPQueuedAchievement(int id, int step)
        {
            achievementID = id;
            incrementValue = step;
            frameCounter = 0;
        }

        public int achievementID;
        public int incrementValue;
        public int frameCounter;
    }
}
