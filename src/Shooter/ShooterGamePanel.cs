/*
 * Runs one round of a tap-to-shoot game as a single MonoBehaviour, with Update dispatching on
 * gameState through TITLE, GAME, PLAYER_CRASH and GAME_OVER. In GAME each tap is raycast and the
 * hit object gets a ShotObject message; ShooterTarget then sets lastTargetType and raises
 * GameEventManager.UpdateScore, which HandleUpdateScore turns into score, hit streaks and
 * achievement reports. AmmofreeShoot ends when the timer runs out and JunkYardShoot when ammo
 * reaches zero, both by raising PlayerCrash, whose handler saves stats to PlayerPrefs before
 * crashUpdate shows the results. Other Shooter classes reach this panel through the static
 * instance, which Awake sets.
 */
using UnityEngine;
using SwimmyFish;
using GooglePlayGames.BasicApi;

namespace Shooter {
    public class ShooterGamePanel : MonoBehaviour {
        /// <summary>
        /// PlayerPrefs keys for the persisted best score, best hit streak and lifetime wall-bottle,
        /// target and pipe-bird totals; changing a key loses the value already stored under it.
        /// </summary>
        const string HIGHSCOREKEY = "hsk23";
        const string BESTCONSECHITS = "bcc37";
        const string TOTALWALLBOTTLESHIT = "tss83";
        const string kTOTALTARGETSHIT = "kTT635";
        const string kTOTALPIPESHIT = "kTT635p";

        /// <summary>
        /// Cast to int and passed to GameCenterManager.ReportAchievementsProgress, so member order
        /// is the reported id; used only in AmmofreeShoot.
        /// </summary>
        public enum achievements {
            First_Feathers, Marksman, Novice_Hunter, Master_Hunter, Veteran_Hunter, Pipe_Buster
        }

        /// <summary>
        /// JunkYardShoot achievement ids, cast to int the same way; their ints overlap those of
        /// achievements, so the same number means a different achievement depending on which enum
        /// is cast.
        /// </summary>
        public enum JY_achievements {
            firstStar, threeStars, twentyBottles, oneHundredBottles, hitStreak
        }

        /// State public data
        // SfxType constants
        public const int SFX_CHIME = 0;
        public const int SFX_SHOOT = 1;
        public const int SFX_RELOAD = 2;
        public const int SFX_EXPLODE = 3;
        public const int SFX_NOAMMO = 4;
        public const int SFX_RICOCHET = 5;

        /// <summary>
        /// Reads the mode through instance, so it throws NullReferenceException if read before any
        /// panel's Awake has run.
        /// </summary>
        static public GameID ThisGame
        {
            get { return ShooterGamePanel.instance.thisGame; }
        }

        /// Game internal constants
        const int InitialAmmoCount = 15;
        /// <summary>
        /// Ceiling enforced by the ammoCount setter, and also the in-round hit count that grants
        /// Master_Hunter.
        /// </summary>
        const int MaxAmmoCount = 30;
        /// <summary>
        /// Width scale of the timer bar: 30 s of game time draws a bar 480 pixels wide.
        /// </summary>
        const int PixelsPerSecond = 16;
        const float InitialGameTime = 30f;
        const float MaxGameTime = 45f;

        public GameID thisGame;

        public ShooterTargetManager targetManager;
        public UIGrid ammoGrid;
        public UISprite ammoIconPrefab;
        public UISprite gameTimeSprite;
        public UILabel ammoTextLabel;
        public UILabel scoreValue;
        public UILabel bestValue;
        public UILabel titleLabel;
        public UILabel gameOverLabel;
        public UILabel finalScoreLabel;
        public UILabel finalBestScoreLabel;
        public UILabel finalStatsLabel;
        public UILabel resultsTitleLabel;
        public GameObject pipeHolder;

        public GameObject wallBottleTargets; // The wall bottles, Junk Yard Shoot Only

        /// <summary>
        /// Set by the first panel's Awake; any later copy destroys itself.
        /// </summary>
        public static ShooterGamePanel instance {
            get;
            private set;
        }

        public static int playerScore {
            get;
            private set;
        }

        /// <summary>
        /// Loaded from PlayerPrefs in ResetGame and raised live by HandleUpdateScore, but written
        /// back only in HandlePlayerCrash.
        /// </summary>
        public static int bestScore {
            get;
            private set;
        }

        [HideInInspector]
        public GAMESTATE gameState;

        [HideInInspector]
        public int ammoCount {
            get {
                return _ammoCount;
            }
            set {
                // In AmmofreeShoot the value is stored as is; otherwise it is clamped to
                // 0..MaxAmmoCount and the icon grid is rebuilt to one icon per round, e.g. going
                // from 15 to 12 removes the last three icons and from 12 to 17 adds five.
                if (ShooterGamePanel.ThisGame != GameID.AmmofreeShoot) {
                    if (_ammoCount == value) {
                        return;
                    }
                    if (value < 0) {
                        value = 0;
                    }
                    if (value > MaxAmmoCount) {
                        value = MaxAmmoCount;
                    }
                    _ammoCount = value;

                    if (ammoGrid.transform.childCount == _ammoCount) {
                        return;
                    }

                    while (_ammoCount < ammoGrid.transform.childCount) {
                        Transform dyingKid = ammoGrid.transform.GetChild(ammoGrid.transform.childCount - 1);
                        // Unparenting first makes childCount drop at once; Destroy only takes
                        // effect at the end of the frame, so without this the loop would never
                        // end.
                        dyingKid.parent = null;
                        dyingKid.gameObject.SetActive(false);
                        Destroy(dyingKid.gameObject);
                    }
                    while (_ammoCount > ammoGrid.transform.childCount) {
                        NGUITools.AddChild(ammoGrid.gameObject, ammoIconPrefab.gameObject);
                    }
                    ammoGrid.Reposition();
                }
                else {
                    _ammoCount = value;
                }
            }
        }

        /// <summary>
        /// Set by ShooterTarget.ShotObject just before it raises UpdateScore, so HandleUpdateScore
        /// knows what was hit.
        /// </summary>
        public static TargetType lastTargetType;

        public static bool[] targetColorShot;
        [HideInInspector]
        public float gameTimeLeft {
            get {
                return _gameTimeLeft;
            }
            set {
                // A frame step past zero is clamped so the bar width and the crash check in
                // gameUpdate see exactly 0.
                if (value < 0)
                    value = 0;
                _gameTimeLeft = value;
                gameTimeSprite.width = (int)(_gameTimeLeft * PixelsPerSecond);
                // Colour goes from red at 1 s or less to white at 11 s or more; at 6 s the factor
                // is (6-1)/10 = 0.5, halfway.
                gameTimeSprite.color = Color.Lerp(Color.red, Color.white, Mathf.Clamp01((value - 1) / 10f));
                if (value == 0) {
                    gameTimeSprite.enabled = false;
                }
                else if (gameTimeSprite.enabled == false) {
                    gameTimeSprite.enabled = true;
                }

                // Below 10 s a chime plays at most once per real second even though the setter
                // runs every frame; realtimeSinceStartup is not affected by time scaling.
                if (value > 0 && value < 10 && Time.realtimeSinceStartup - _lastChimeTime > 1f) {
                    AudioManager.PlaySFX(SFX_CHIME, 0.75f, 0);
                    _lastChimeTime = Time.realtimeSinceStartup;
                }
            }
        }


        /// <summary>
        /// Awake runs before Start in Unity, so instance and ThisGame are usable from other Start
        /// methods; Start later moves gameState to TITLE through ResetGame.
        /// </summary>
        void Awake() {
            gameState = GAMESTATE.GAME;

            if (instance) {
                Debug.Log("Only one instance allowed!");
                Destroy(gameObject);
                return;
            }
            instance = this;
        }

        // Reset game to a fresh state
        void ResetGame() {
            // Called from Start and ShowTitlePage; restores round counters, reloads persisted
            // bests, clears live targets and effects, and refills ammo or time by mode. Lifetime
            // totals loaded in Start are not reloaded here and the star achievement flags are
            // never cleared, so each star achievement is sent at most once per panel.
            gameOverLabel.gameObject.SetActive(false);
            gameState = GAMESTATE.TITLE;
            InputManager.ClearMouseDown(0);

            playerScore = 0;
            scoreValue.text = "" + playerScore;
            bestScore = PlayerPrefs.GetInt(HIGHSCOREKEY, 0);
            bestValue.text = "" + bestScore;
            if (bestScore > 0)
                GameCenterManager.SetBestLocal(bestScore, 0);

            targetManager.resetTargets();
            titleLabel.gameObject.SetActive(true);
            EffectManager.resetEffects();

            GameGlobal.isPlaying = false;
            // AmmofreeShoot refills the timer to 30 s; other modes refill to 15 rounds, which also
            // rebuilds the icon grid.
            if (ThisGame == GameID.AmmofreeShoot)
                gameTimeLeft = InitialGameTime;
            else
                ammoCount = InitialAmmoCount;

            shotsFired = 0;
            consecutiveHits = 0;
            birdsHit = 0;

            bestConsecutiveHits = PlayerPrefs.GetInt(BESTCONSECHITS, 0);
            // Best streak of this round, compared with the all-time best on the results screen.
            currentBestConsecutiveHits = 0;

            starHitCount = 0;
            totalWallBottlesHit = PlayerPrefs.GetInt(TOTALWALLBOTTLESHIT, 0);

            // Each slot is hidden and emptied first; a placed target is marked WallBottle so
            // HandleUpdateScore counts it toward the lifetime wall-bottle total.
            if (wallBottleTargets != null) { // Random chance to show a target in each wall-bottle.
                foreach (Transform t in wallBottleTargets.transform) {
                    t.renderer.enabled = false;
                    PBInfo.DestoryAllChildren(t);

                    if (Random.value < 0.5f) {
                        GameObject pf = targetManager.targetPrefabs[Random.Range(0, targetManager.targetPrefabs.Length)];
                        GameObject tgt = NGUITools.AddChild(t.gameObject, pf);
                        tgt.transform.localScale = pf.transform.localScale;
                        tgt.layer = pf.layer;

                        ShooterTarget st = tgt.GetComponent<ShooterTarget>();
                        if (st != null) {
                            st.type = TargetType.WallBottle;
                        }
                    }
                }
            }
        }

        // Inited at startup
        void Start() {
            // Scores and the end of a round arrive only through these two events, raised by
            // ShooterTarget and by gameUpdate.
            InputManager.CreateInputManager(gameObject);
            GameEventManager.UpdateScore += this.HandleUpdateScore;
            GameEventManager.PlayerCrash += this.HandlePlayerCrash;
            titleLabel.text = PBProjectProperties.AppTitle.ToUpper();
            resultsTitleLabel.text = titleLabel.text;
            resultsTitleLabel.color = titleLabel.color;

            if (ThisGame == GameID.AmmofreeShoot)
                ammoTextLabel.text = " Time:";

            if (!GameGlobal.firstRun) {
                AdManager.resetInterstitialTime();
            }

            // Lifetime totals are loaded once here rather than in ResetGame, so they keep adding
            // up across rounds; HandlePlayerCrash saves them.
            totalTargetsHit = PlayerPrefs.GetInt(kTOTALTARGETSHIT, 0);
            totalPipeBirdsHit = PlayerPrefs.GetInt(kTOTALPIPESHIT, 0);

            ResetGame();
        }

        /// <summary>
        /// Updates the "state" of the game, acts accordingly
        /// </summary>
        void Update() {
            switch (gameState) {
            case GAMESTATE.TITLE:
                titleUpdate();
                break;
            case GAMESTATE.GAME:
                gameUpdate();
                break;
            case GAMESTATE.PLAYER_CRASH:
                crashUpdate();
                break;
            case GAMESTATE.GAME_OVER:
                overUpdate();
                break;
            }
        }

        // Nothing to do in title mode for now
        void titleUpdate() {

        }


        /// <summary>
        /// Public entry from TITLE to GAME; titleUpdate does nothing, so Update never leaves the
        /// title state on its own.
        /// </summary>
        public void StartGame() {

            gameState = GAMESTATE.GAME;
            InputManager.ClearMouseDown(0);
            titleLabel.gameObject.SetActive(false);
            GameGlobal.isPlaying = true;
            PBInfo.LogEvent(PBInfo.GAME_START);
        }

        public void ShowTitlePage() {
            // Ignored while overUpdate counts gameOverDelay down, so the results stay up for at
            // least 1 s.
            if (gameOverDelay > 0)
                return;

            gameState = GAMESTATE.TITLE;
            ResetGame();

            Debug.Log("Initerstitial please...");
            AdManager.showInterstitial();
        }


        // If game is over, wait for delay
        void overUpdate() {

            if (gameOverDelay > 0) {
                gameOverDelay -= Time.deltaTime;
                return;
            }
        }

        // Crash delay, then game over mode
        void crashUpdate() {

            // crashTime starts at 0.5 s in HandlePlayerCrash, so the results appear half a second
            // after the crash.
            crashTime -= Time.deltaTime;

            if (crashTime <= 0) {
                // Trigger gameCrash Sequence
                gameState = GAMESTATE.GAME_OVER;
                finalScoreLabel.text = "Score: " + playerScore;
                gameOverLabel.gameObject.SetActive(true);

                gameOverDelay = 1f;
                GameGlobal.isPlaying = false;

                finalBestScoreLabel.text = "BEST SCORE: " + bestScore;
                // bestScore is raised live to playerScore during play, so equal values mean this
                // round reached the best and the label is marked NEW.
                if (bestScore == playerScore) {
                    finalBestScoreLabel.text = "[FF0000]NEW! [-]" + finalBestScoreLabel.text;
                }

                string statsString = "Shots Fired: " + shotsFired;
                // The same counter is labelled birds or bottles depending on mode.
                if (thisGame == GameID.AmmofreeShoot)
                    statsString += "\nBirds Hit: " + birdsHit + "\n";
                else
                    statsString += "\nBottles Hit: " + birdsHit + "\n";

                if (currentBestConsecutiveHits == bestConsecutiveHits)
                    statsString += "[FF0000]NEW! [-]";

                statsString += "Best Hit Streak: " + bestConsecutiveHits;

                finalStatsLabel.text = statsString;
                PBInfo.LogEvent(PBInfo.GAME_OVER);
            }
        }

        // Game mode, wait for mouse clicks, or player crash
        void gameUpdate() {

            // JunkYardShoot ends once the last round is spent; the check runs at the start of the
            // frame after the emptying shot.
            if (ThisGame == GameID.JunkYardShoot && ammoCount == 0) {
                GameEventManager.TriggerPlayerCrash();
                return;
            }

            if (ThisGame == GameID.AmmofreeShoot) {
                gameTimeLeft -= Time.deltaTime;
                if (gameTimeLeft <= 0) {
                    GameEventManager.TriggerPlayerCrash();
                    return;
                }
            }

            if (InputManager.GetMouseButtonDown(0)) {
                // Only JunkYardShoot spends a round per tap, and not in cheat mode; AmmofreeShoot
                // never decrements ammoCount here.
                if (PBProjectProperties.CheatMode == false && ThisGame == GameID.JunkYardShoot)
                    ammoCount--;
                AudioManager.PlaySFX(SFX_SHOOT);

                // The shot effect goes at the tap point in AmmofreeShoot and at the ray hit in
                // JunkYardShoot, so a miss shows an effect only in AmmofreeShoot.
                if (thisGame == GameID.AmmofreeShoot)
                    EffectManager.PlayEffect(2, Camera.main.ScreenToWorldPoint(InputManager.GetTapPosition(0)));

                shotsFired++;

                // Do a ray trace to find the object in question
                Ray r = Camera.main.ScreenPointToRay(InputManager.GetTapPosition(0));
                RaycastHit hit;
                // The ray reaches 100 units and the hit object handles ShotObject itself:
                // ShooterTarget scores, ShooterWall breaks the streak. Objects tagged NotShootable
                // take the shot with no message and without resetting the streak.
                if (Physics.Raycast(r, out hit, 100)) {

                    if (thisGame == GameID.JunkYardShoot)
                        EffectManager.PlayEffect(2, hit.point);
                    if (hit.transform.tag != "NotShootable") {
                        hit.transform.gameObject.SendMessage("ShotObject", hit.point);
                    }
                }
                else {
                    // did not actually hit anything
                    if (consecutiveHits > currentBestConsecutiveHits) {
                        // A clean miss ends the streak, after its length is kept as this round's
                        // best if larger.
                        currentBestConsecutiveHits = consecutiveHits;
                    }
                    consecutiveHits = 0;
                }
                // Clears the tap so it is handled only once.
                InputManager.ClearMouseDown(0);
            }

            // Spawning runs from here, after input, and only while gameUpdate is running.
            targetManager.gameUpdate();
        }


        /// <summary>
        /// The state check ignores every trigger after the first until a new round starts.
        /// </summary>
        void HandlePlayerCrash() {
            if (gameState != GAMESTATE.GAME)
                return;
            gameState = GAMESTATE.PLAYER_CRASH;
            crashTime = 0.5f;
            AudioManager.PlaySFX(SFX_NOAMMO);

            // Persisted bests and totals are written once per round here, except the wall-bottle
            // total, which HandleUpdateScore saves as it changes.
            PlayerPrefs.SetInt(HIGHSCOREKEY, bestScore);
            PlayerPrefs.SetInt(BESTCONSECHITS, bestConsecutiveHits);
            PlayerPrefs.SetInt(kTOTALTARGETSHIT, totalTargetsHit);
            PlayerPrefs.SetInt(kTOTALPIPESHIT, totalPipeBirdsHit);
            PlayerPrefs.Save();


            // Reports this round's score, not the stored best.
            GameCenterManager.ReportHighscore(playerScore, 0);
        }

        /// <summary>
        /// Called by ShooterWall when a shot strikes the wall; HandleUpdateScore has already
        /// recorded the streak's length after each hit.
        /// </summary>
        public void ResetConsecutiveHits() {
            consecutiveHits = 0;
        }


        void HandleUpdateScore() {
            // Runs once per target hit; scores only in GAME state.
            if (gameState == GAMESTATE.GAME) {
                // Vertical birds are worth 2 points and every other target 1, so three birds and
                // one vertical bird score 5.
                int scoreAdding = lastTargetType == TargetType.VerticalBird ? 2 : 1;
                playerScore += scoreAdding;

                // Pipe_Buster advances one incremental step per vertical bird, alongside a
                // lifetime count saved on crash.
                if (lastTargetType == TargetType.VerticalBird && thisGame == GameID.AmmofreeShoot) {
                    GameCenterManager.ReportAchievementsProgress((int)achievements.Pipe_Buster, 1f, true);
                    totalPipeBirdsHit++;
                }

                consecutiveHits++;

                // JunkYardShoot reload stars add score and streak but do not count as bottles hit.
                if (!(thisGame == GameID.JunkYardShoot && lastTargetType == TargetType.AmmoContainer)) {
                    birdsHit++;
                    totalTargetsHit++;
                }

                if (thisGame == GameID.AmmofreeShoot) {
                    // These fire on the exact hit that brings this round's count to 1, 10 and 30
                    // (MaxAmmoCount), and on a 10-hit streak.
                    if (birdsHit == 1)
                        GameCenterManager.ReportAchievementsProgress((int)achievements.First_Feathers, 100f, false);
                    if (birdsHit == 10)
                        GameCenterManager.ReportAchievementsProgress((int)achievements.Novice_Hunter, 100f, false);
                    if (birdsHit == MaxAmmoCount)
                        GameCenterManager.ReportAchievementsProgress((int)achievements.Master_Hunter, 100f, false);

                    if (consecutiveHits == 10)
                        GameCenterManager.ReportAchievementsProgress((int)achievements.Marksman, 100f, false);

                    // Veteran_Hunter advances one step for every scoring hit in this mode, reload
                    // containers included.
                    GameCenterManager.ReportAchievementsProgress((int)achievements.Veteran_Hunter, 1f, true);
                }
                else if (thisGame == GameID.JunkYardShoot) {
                    if (consecutiveHits == 10) {
                        GameCenterManager.ReportAchievementsProgress((int)JY_achievements.hitStreak, 100f, false);
                    }
                    // One incremental step per scoring hit until the lifetime total passes 105,
                    // after which reports stop for the life of this panel.
                    if (!didOneHundredBottles) {
                        GameCenterManager.ReportAchievementsProgress((int)JY_achievements.oneHundredBottles, 1f, true);
                        if (totalTargetsHit > 105)
                            didOneHundredBottles = true;
                    }
                    if (lastTargetType == TargetType.AmmoContainer) {
                        // starHitCount is per round, but hitFirstStar and hitThreeStars are never
                        // reset, so after three stars in one round stars are no longer counted at
                        // all.
                        if (!hitThreeStars) {
                            starHitCount++;
                            if (!hitFirstStar) {
                                hitFirstStar = true;
                                GameCenterManager.ReportAchievementsProgress((int)JY_achievements.firstStar, 100f, false);
                            }
                            if (starHitCount >= 3 && !hitThreeStars) {
                                hitThreeStars = true;
                                GameCenterManager.ReportAchievementsProgress((int)JY_achievements.threeStars, 100f, false);
                            }
                        }
                    }
                    if (lastTargetType == TargetType.WallBottle) {
                        // The lifetime wall-bottle total stops at 20, sends twentyBottles on
                        // reaching it, and is saved to PlayerPrefs at once.
                        if (totalWallBottlesHit < 20) {
                            totalWallBottlesHit++;
                            if (totalWallBottlesHit >= 20) {
                                GameCenterManager.ReportAchievementsProgress((int)JY_achievements.twentyBottles, 100f, false);
                            }
                            PlayerPrefs.SetInt(TOTALWALLBOTTLESHIT, totalWallBottlesHit);
                        }
                    }
                }

                // Best score and streaks follow the live values here; HandlePlayerCrash saves
                // them.
                if (playerScore > bestScore) {
                    bestScore = playerScore;
                    bestValue.text = "" + bestScore;
                }

                if (consecutiveHits > currentBestConsecutiveHits) {
                    currentBestConsecutiveHits = consecutiveHits;
                }

                if (consecutiveHits > bestConsecutiveHits) {
                    bestConsecutiveHits = consecutiveHits;
                    Debug.Log("New best consecutive hits:" + bestConsecutiveHits);
                }

                scoreValue.text = "" + playerScore;
            }
        }

        int shotsFired;
        int birdsHit;
        /// <summary>
        /// Counts down from 0.5 s in PLAYER_CRASH.
        /// </summary>
        float crashTime;
        /// <summary>
        /// Counts down from 1 s in GAME_OVER; ShowTitlePage waits for it.
        /// </summary>
        float gameOverDelay;
        int bestConsecutiveHits;
        int currentBestConsecutiveHits;
        int consecutiveHits;
        /// <summary>
        /// Lifetime totals, loaded in Start and saved in HandlePlayerCrash.
        /// </summary>
        int totalTargetsHit;
        int totalPipeBirdsHit;
        int totalWallBottlesHit;

        // Things that when exceeded, grant some achievements:
        int starHitCount; // number of stars hit in a single game. If this exceeds 3, give the ThreeStars Achievement.
        bool hitFirstStar;
        bool hitThreeStars;
        bool didOneHundredBottles;

        // Internal privates:
        int _ammoCount;
        /// <summary>
        /// Real time of the last low-time chime, limiting chimes to one per second.
        /// </summary>
        float _lastChimeTime;
        float _gameTimeLeft;
    }
}
