/*
 * Holds game-wide state in one lazily created instance. This includes the level-to-scene and icon
 * tables, the current round's score and grade, and per-level best grades, scores, units, played
 * flags and room locks. It also holds arcade-run progress. ReadGameScores loads the per-level
 * arrays from PrefsUtil, or builds and saves defaults, and the getters call it on demand. After a
 * round, setScoreGradeAndPoint stores the result, calls SetPlayerLevel to derive a tier from the
 * count of grade-6 games, then unlocks rooms along gameList. Some counters are held multiplied by
 * randomInt and divided before saving, and the checkScoreHack methods compare held values with
 * shown ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameUtil
{
    /// <summary>
    /// Sizes levelNames and every per-level array, so ids 0 to 38 are valid. ReadGameScores pads
    /// saved arrays that are shorter than this count.
    /// </summary>
    public static int levelCount = 39;

    /// <summary>
    /// Compared with the "lan" preference in GetCurrentLanguageCodeForDB and with the Localization
    /// language in IsSimpliedChinese.
    /// </summary>
    public const string LANGUAGE_EN_US = "EN-US";
    public const string LANGUAGE_ZH_HK = "ZH-HK";
    public const string LANGUAGE_ZH_CN = "ZH-CN";
    
    /// <summary>
    /// When true, GetGameUtilisRoomLock reports every room as unlocked, whatever is saved.
    /// </summary>
    public bool isDevVersion = false;

    /// <summary>
    /// Scene names indexed by the int value of Level. LoadGame passes the chosen entry to
    /// Application.LoadLevel.
    /// </summary>
    private string[] levelNames;

    public Level gameLevel;

    public Grade grade;

    public string scoreText;

    /// <summary>
    /// Raw score of the round just played. gameScorePoint is the number of decimal places used when
    /// converting to an int or formatting, and gameScoreUnit is appended to the text.
    /// </summary>
    public float gameScore = 0;
    public int gameScorePoint = 0;
    public string gameScoreUnit = "pts";

    /// <summary>
    /// Set by setScoreGradeAndPoint to whether the last round beat the stored best point value.
    /// </summary>
    public bool isNewRecord;

    public GameBase currentGame;

    /// <summary>
    /// Icon names parallel to levelNames and indexed by the same level id. Several ids share one
    /// name.
    /// </summary>
    public string[] levelIcons;

    public string productToBuy;

    FlurryAgent flurryAgent;

    string playerId = string.Empty;

    /// <summary>
    /// Created once by GetInstance and never replaced.
    /// </summary>
    static GameUtil instance;

    /// <summary>
    /// Per-level arrays indexed by level id, not by gameList position. They are saved under "sag",
    /// "sap", "sau", "ipl" and "irl" and stay null until ReadGameScores runs. In the room-lock
    /// array, 0 means unlocked and 1 means locked.
    /// </summary>
    private int[] GameUtilScoreAllGrade;
    private float[] GameUtilScoreAllPoint;
    private string[] GameUtilScoreAllUnit;
    private bool[] GameUtilIsPlayed; 
    private int[] GameUtilisRoomLock;

    /// <summary>
    /// Set to 1, 2 or 3 when the first game of the Normal, Hard or Insane page is opened by the
    /// star check in setScoreGradeAndPoint.
    /// </summary>
    public int currentSelectionPage = 0;

    public bool isGoingToShop = false;
    public bool isGoingToGameNamePage = false;
    public bool isGoingToArcadePage = false;

    public RankItem rankGlobal;
    public List<string> friendIDList;

    /// <summary>
    /// Play order of level ids. Positions in this array, not ids, decide the page boundaries used
    /// by SetPlayerLevel and setScoreGradeAndPoint. The arcade arrays are sized to its length.
    /// </summary>
    public int[] gameList;
    public int currentGameListIndex = 0;

    /// <summary>
    /// Counts of grade-6 games needed to reach the Normal, Hard and Insane tiers, compared in
    /// SetPlayerLevel and the star loops.
    /// </summary>
    public int levelNormalNeedStar = 3;
    public int levelHardNeedStar = 8;
    public int levelInsaneNeedStar = 14;

    public bool[] isShowChallenge = new bool[3];

    public PlayerLevel currentPlayerLevel;
    public bool hasUnlockedAll = false;

    private bool isIPadScreenRatio;

    public int totalFailTimes = 0;

    #region Replay Instant
    public bool isShowedReplayTur = false;
    /// <summary>
    /// Starts as a plain count. After ReadGameScores it holds the count times randomInt, and it is
    /// saved divided back under "tir".
    /// </summary>
    public int timesForInstantReplay = 50;
    
    #endregion

    public bool isArcadeOpen = false;
    public bool isArcadeMode = false;
    /// <summary>
    /// Plain until ReadGameScores or clearArcade runs, then held as lives times randomInt. For
    /// example, with randomInt 37, ten lives are held as 370 and saved as 10.
    /// </summary>
    public int arcadeRetryChance = 10;

    /// <summary>
    /// currentArcadeStage counts stages cleared in the current run and also indexes clearedStage.
    /// An arcadeChoseStage of -1 means no stage is chosen.
    /// </summary>
    public int currentArcadeStage = 0;
    public int arcadeChoseStage = -1;

    public int currentSelectionStage = 0;
    /// <summary>
    /// Indexed by stage selection: isClearedStage holds whether it is cleared and
    /// arcadeScoreAllGrade its best grade. clearedStage is indexed by run step and holds the
    /// selection cleared at that step, with -1 when empty.
    /// </summary>
    public bool[] isClearedStage;
    public int[] clearedStage;
    public int[] arcadeScoreAllGrade;
    public int bestStageLevel = 0;
    public int leftStageOfThisLevel = 1;
    public bool isPassStage = false;
    
    public int totalCurrentRetryTimes = 0;
    
    public bool isShowedFacebookDialog = false;

	public bool[] isShowedNextS = new bool[3];
	
	/// <summary>
	/// Latest LoadLevelAsync operation started by the navigation helpers, kept so other code can
	/// check its progress.
	/// </summary>
	public AsyncOperation ao;

	public bool isRetryGame = false;

    private bool needTrack = false;

    #region Alter memory value

    public bool isCheated = false;
    /// <summary>
    /// Multiplier picked once in Init. The retry and replay counters are held multiplied by it and
    /// divided before saving.
    /// </summary>
    public int randomInt;

    #endregion


    /// <summary>
    /// Builds and initialises the instance on the first call, and returns the same object after
    /// that. Score data is not loaded here; the accessors call ReadGameScores when first needed.
    /// </summary>
    public static GameUtil GetInstance()
    {
        if (instance == null)
        {
            instance = new GameUtil();
            instance.Init();
        }
        return instance;
    }

    public void Init()
    {
        // Every index from 0 to levelCount - 1 gets a scene name below. Adding a level means
        // raising levelCount and adding both a name and an icon.
        levelNames = new string[levelCount];

        levelNames[1] = "GameFootball";
        levelNames[2] = "GameDaMo";
        levelNames[3] = "GameShotZombie";
        levelNames[30] = "GameEyetest";
        levelNames[27] = "GameSausageStick_2";
        levelNames[4] = "GameCups";
        levelNames[6] = "GameNose";
        levelNames[21] = "GameFishBall";
        levelNames[5] = "GameMath";
        levelNames[31] = "GameHamburger";
        levelNames[32] = "GameMusicTap";

        levelNames[19] = "GameDice";
        levelNames[7] = "GameGlimpseMan";
        levelNames[28] = "GameCarRush";
        levelNames[8] = "GameCockroach";
        levelNames[24] = "GamePushup";
		levelNames[29] = "GameHopscotch";

        levelNames[17] = "GameHoldButton";
        levelNames[9] = "GameVegetable";
        levelNames[25] = "GameSaveMoney";
        levelNames[10] = "GameBalance";
        levelNames[12] = "GameF5";
        levelNames[22] = "GameBattery";
        levelNames[11] = "GameSushi";
        levelNames[23] = "GameTissue";
        levelNames[16] = "Game1_to_16";

        levelNames[26] = "GameCarAndTurtle";

        levelNames[14] = "GameMonalisa";
        levelNames[13] = "GameBombBurning";
        levelNames[15] = "GameEmoji";
        levelNames[0] = "GameWhackAMole";
        levelNames[20] = "GameShootCan";
        levelNames[18] = "GameColor";
        levelNames[33] = "GameGhostLeg";
        levelNames[34] = "GameClock12";
        levelNames[35] = "GameNeurasthenia";
        levelNames[36] = "GameFindDifferences";
        levelNames[37] = "GameBoxClear";
        levelNames[38] = "GamePiano";

        grade = Grade.F;

        // Sized from levelNames so GetLevelIconName can bound-check against the same length.
        levelIcons = new string[levelNames.Length];

        levelIcons[1] = "icon_football";
        levelIcons[2] = "icon_damo";
        levelIcons[3] = "icon_zombie";
		levelIcons[6] = "icon_nose";
		levelIcons[21] = "icon_icecream";
        levelIcons[5] = "icon_math";
        levelIcons[31] = "icon_hamburger";

        levelIcons[30] = "stage_8";
        levelIcons[4] = "icon_cups";
        levelIcons[27] = "stage_10";
        levelIcons[32] = "stage_10";
        levelIcons[19] = "icon_dice";
        levelIcons[7] = "icon_glimpseMan";
        levelIcons[28] = "stage_14";
        levelIcons[8] = "icon_cockroach";
        levelIcons[24] = "stage_15";
        levelIcons[29] = "stage_16";
        levelIcons[17] = "icon_signal";
        levelIcons[9] = "icon_vegetables";
        levelIcons[25] = "icon_saveMoney";
        levelIcons[10] = "icon_balance";
        levelIcons[12] = "icon_f5";
        levelIcons[22] = "icon_battery";
        levelIcons[11] = "icon_sushi";
        levelIcons[23] = "icon_tissue";
        levelIcons[16] = "icon_1-16";
        levelIcons[26] = "stage_26";
        levelIcons[14] = "icon_monalisa";
        levelIcons[13] = "icon_bombBurning";
        levelIcons[15] = "icon_eggs";
        levelIcons[0] = "icon_whack_a_mole";
        levelIcons[20] = "icon_shootCan";
        levelIcons[18] = "icon_color";
		levelIcons[33] = "icon_color";
		levelIcons[34] = "icon_color";
		levelIcons[35] = "icon_color";
		levelIcons[36] = "icon_color";
		levelIcons[37] = "icon_color";
		levelIcons[38] = "icon_color";

        // Built only when no order is set yet. Its 24 entries fill pages of positions 0-5, 6-11,
        // 12-17 and 18-23.
        if(gameList == null)
        {
			// Task Level Order
            gameList = new int[]
			{
				0,			//whack a mole
				19,			//dice
				1,			//football
				17,			//signal
				2,			//damo
				4,			//cups
				3,			//zombie
				9,			//vegetables
				16,			//1-16
				15,			//eggs
				7,			//glimpseMan
				14,			//monalisa
				11,			//sushi
				10,			//balance
				12,			//f5
				5,			//math
				6,			//nose
				8,			//cockroach
				13,			//bombBurning
				18,			//color
				20,			//shootCan
				21,			//icecream
				23,			//tissue
				22			//battery
			};
        }

		isIPadScreenRatio = false;
		// Height over width below 1.45 counts as an iPad-like ratio. A 1024x768 portrait screen
		// gives 1.33 and sets the flag, while 1136x640 gives 1.78 and leaves it false.
		if ((float)Screen.height / (float)Screen.width < 1.45f)
		{
			isIPadScreenRatio = true;
		}
		
		// The integer Random.Range excludes its upper bound, so the value is between 1 and 9998
		// and is never zero. The divisions that turn held counters back into plain ones therefore
		// always have a nonzero divisor.
		randomInt = UnityEngine.Random.Range(1, 9999);
    }

    public bool IsIPadScreenRatio
    {
		get
		{
			return isIPadScreenRatio;
		}
    }

    /// <summary>
    /// Reads "pdd" once and caches it. While the stored id is empty, each get reads the preference
    /// again.
    /// </summary>
    public string PlayerId
    {
        get
        {
            if (playerId == string.Empty)
            {
                playerId = PrefsUtil.GetString("pdd", string.Empty, true);
            }
            return playerId;
        }
    }

    /// <summary>
    /// Writes only when the new id is non-empty: the old id goes to "pdo" and the new one to "pdd"
    /// and the cache. Both ids are logged in either case.
    /// </summary>
    public void SaveOldPlayerID(string oldPlayerId, string newPlayerId)
    {
        if(newPlayerId != null && newPlayerId != string.Empty)
        {
            PrefsUtil.SaveValue("pdo", oldPlayerId, true);
            PrefsUtil.SaveValue("pdd", newPlayerId, true);
            playerId = newPlayerId;
        }

        Debug.Log("my current player id: " + oldPlayerId);
        Debug.Log("my new player id: " + newPlayerId);
    }

    /// <summary>
    /// Replaces the cached id and "pdd" with the given id without checking it. "pdo" is left as it
    /// was.
    /// </summary>
    public void ReuseOldPlayerID(string oldPlayerID)
    {
        Debug.Log ("my current player id: " + playerId);
        playerId = oldPlayerID;
        PrefsUtil.SaveValue("pdd", playerId, true);
        Debug.Log ("my player id to use now: " + playerId);
    }

    public GameData GetCurrentGameData()
    {
        // Looks up GameDataUtil's list by the current level id.
        return GameDataUtil.GetInstance().gameDataList[(int)gameLevel];
    }

    /// <summary>
    /// Records the finished round for gameLevel and persists it, then recomputes the tier and opens
    /// rooms. The grade is only ever raised. A point record follows biggerScoreIsHigher: when it is
    /// false, lower scores are better and a stored 0 counts as no record. For example, with a
    /// stored 12.5, a score of 11.2 is a record; with a stored 0, any score is a record.
    /// </summary>
    public void setScoreGradeAndPoint(bool biggerScoreIsHigher)
    {
        // These locals refer to the same arrays as the fields, so writes through them update the
        // fields. ReadGameScores must have run first, since the fields are null until then.
        int[] scoreAllGrade = GameUtilScoreAllGrade;
        float[] scoreAllPoint = GameUtilScoreAllPoint;
        string[] scoreAllUnit = GameUtilScoreAllUnit;
        bool[] isPlayed = GameUtilIsPlayed;

        isPlayed[(int)gameLevel] = true;

        if (scoreAllGrade[(int)gameLevel] < (int)grade)
        {
            scoreAllGrade[(int)gameLevel] = (int)grade;
        }

        if(biggerScoreIsHigher)
        {
            if (scoreAllPoint[(int)gameLevel] < gameScore)
            {
                scoreAllPoint[(int)gameLevel] = gameScore;
                isNewRecord = true;
            }
            else
            {
                isNewRecord = false;
            }
        }
        else
        {
            if (scoreAllPoint[(int)gameLevel] > gameScore || scoreAllPoint[(int)gameLevel] == 0)
            {
                scoreAllPoint[(int)gameLevel] = gameScore;
                isNewRecord = true;
            }
            else
            {
                isNewRecord = false;
            }            
        }

        // The unit is overwritten every round, whether or not the score was a record.
        scoreAllUnit[(int)gameLevel] = gameScoreUnit;

        // Persists all four arrays before the unlock logic runs. SetPlayerLevel reads the grades
        // just stored.
        PrefsUtil.SaveIntegerArray("sag", scoreAllGrade, true);
        PrefsUtil.SaveFloatArray("sap", scoreAllPoint, true);
        PrefsUtil.SaveStringArray("sau", scoreAllUnit, true);
        PrefsUtil.SaveBoolArray("ipl", isPlayed, true);

        // check if we have to unlock something
        SetPlayerLevel();
        // unlock next game
        if(currentGameListIndex + 1 < gameList.Length)
        {
            // Positions 5, 11 and 17 end a page, so the next room opens only once the tier has
            // reached the next page. For example, finishing position 5 with a grade above 0 while
            // still Easy leaves position 6 locked. Every other position opens its successor as
            // soon as the grade is above 0.
            switch(currentGameListIndex)
            {
                case 5:
                    if (currentPlayerLevel == PlayerLevel.Normal || currentPlayerLevel == PlayerLevel.Hard || currentPlayerLevel == PlayerLevel.Insane)
                    {
                        if (GetGameUtilisRoomLock(gameList[currentGameListIndex + 1]) == 1 && (int)grade > 0)
                        {
                            SetGameUtilisRoomLock(gameList[currentGameListIndex + 1], 0);
                            PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
                        }
                    }
                    break;
                case 11:
                    if (currentPlayerLevel == PlayerLevel.Hard || currentPlayerLevel == PlayerLevel.Insane)
                    {
                        if (GetGameUtilisRoomLock(gameList[currentGameListIndex + 1]) == 1 && (int)grade > 0)
                        {
                            SetGameUtilisRoomLock(gameList[currentGameListIndex + 1], 0);
                            PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
                        }
                    }
                    break;
                case 17:
                    if (currentPlayerLevel == PlayerLevel.Insane)
                    {
                        if (GetGameUtilisRoomLock(gameList[currentGameListIndex + 1]) == 1 && (int)grade > 0)
                        {
                            SetGameUtilisRoomLock(gameList[currentGameListIndex + 1], 0);
                            PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
                        }
                    }
                    break;

				default:
					if (GetGameUtilisRoomLock(gameList[currentGameListIndex + 1]) == 1 && (int)grade > 0)
					{
						SetGameUtilisRoomLock(gameList[currentGameListIndex + 1], 0);
						PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
					}
					break;
            }

            // Counts grade-6 entries over level ids 0 to gameList.Length - 1. The threshold is
            // tested inside the loop, so the page opener is unlocked as soon as the count is
            // reached.
            int sOrGreaterNum = 0;
            switch (currentPlayerLevel)
            {
            case PlayerLevel.Easy:
                break;

            case PlayerLevel.Normal:
                for (int i = 0; i < gameList.Length; i++)
                {
                    if (GetGameUtilScoreAllGrade(i) == 6)
                    {
                        sOrGreaterNum++;
					}
					// Opening position 6 needs enough grade-6 games and a grade above 0 on
					// position 5. The check on the lock value being 1 makes the save and the page
					// change happen only once.
					if (sOrGreaterNum >= levelNormalNeedStar && GetGameUtilScoreAllGrade(gameList [5]) > 0 && GetGameUtilisRoomLock(gameList [6]) == 1)
					{
						SetGameUtilisRoomLock(gameList [6], 0);
						PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
						currentSelectionPage = 1;
					}
                }                
                break;

            case PlayerLevel.Hard:
                for (int i = 0; i < gameList.Length; i++)
                {
                    if (GetGameUtilScoreAllGrade(i) == 6)
                    {
                        sOrGreaterNum++;
					}
					if (sOrGreaterNum >= levelHardNeedStar && GetGameUtilScoreAllGrade(gameList [11]) > 0 && GetGameUtilisRoomLock(gameList [12]) == 1)
					{
						SetGameUtilisRoomLock(gameList [12], 0);
						PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
						currentSelectionPage = 2;
					}
                }
                break;

            case PlayerLevel.Insane:
                for (int i = 0; i < gameList.Length; i++)
                {
                    if (GetGameUtilScoreAllGrade(i) == 6)
                    {
                        sOrGreaterNum++;
					}
					if (sOrGreaterNum >= levelInsaneNeedStar && GetGameUtilScoreAllGrade(gameList [17]) > 0 && GetGameUtilisRoomLock(gameList [18]) == 1)
					{
						SetGameUtilisRoomLock(gameList [18], 0);
						PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
						currentSelectionPage = 3;
					}
                }
                break;
            }
        }        
    }


    /// <summary>
    /// Records the cleared arcade stage and moves the run forward. For example, at step 2 with
    /// selection 7, clearedStage[2] becomes 7, isClearedStage[7] becomes true and the step becomes
    /// 3. The chosen stage resets to -1 and the stage's best grade is only raised. All arcade
    /// values are then saved.
    /// </summary>
    public void setArcadeScoreGrade()
    {
        int[] arcadeScore = arcadeScoreAllGrade;
        bool[] clearedStageBool = isClearedStage;
        int[] clearedStageInt = clearedStage;
        
        clearedStageBool[currentSelectionStage] = true;
        clearedStageInt[currentArcadeStage] = currentSelectionStage;

        currentArcadeStage++;
        arcadeChoseStage = -1;
        
        // 設置分數

        if (arcadeScore[currentSelectionStage] < (int)grade)
        {
            arcadeScore[currentSelectionStage] = (int)grade;
        }
        
        // Assigns back the same array references, so the fields already hold these values.
        arcadeScoreAllGrade = arcadeScore;
        isClearedStage = clearedStageBool;
        clearedStage = clearedStageInt;
        
        PrefsUtil.SaveIntegerArray("asg", arcadeScore, true);
        PrefsUtil.SaveBoolArray("ics", clearedStageBool, true);
        PrefsUtil.SaveIntegerArray("cds", clearedStageInt, true);
        PrefsUtil.SaveValue("cas", currentArcadeStage, true);
        PrefsUtil.SaveValue("acs", arcadeChoseStage, true);
    }

    /// <summary>
    /// Grades 1 to 6 map to the E to S sprite names, and 0 or any other value maps to "score_f".
    /// </summary>
    public string GetArcadeScoreName(int lv)
    {
        switch (arcadeScoreAllGrade[lv])
        {
            case 1:
                return "score_e";
            case 2:
                return "score_d";
            case 3:
                return "score_c";
            case 4:
                return "score_b";
            case 5:
                return "score_a";
            case 6:
                return "score_s";
            default:
                return "score_f";
        }
    }

    /// <summary>
    /// Averages the best arcade grade over all stages, unplayed ones included, and rounds to a
    /// letter. For example, 24 stages with totals of 11 give 0.46, which rounds to 0 and returns
    /// "F". The default branch covers any result outside 0 to 6.
    /// </summary>
    public string getAverageGrade()
    {
        int[] arcadeGrade = arcadeScoreAllGrade;
        int total = 0;
        for (int i = 0; i < arcadeScoreAllGrade.Length; i++)
        {
            total += arcadeGrade[i];
        }
        switch (Mathf.RoundToInt((float)total / (float)arcadeScoreAllGrade.Length))
        {
            case 0:
                return "F";
            case 1:
                return "E";
            case 2:
                return "D";
            case 3:
                return "C";
            case 4:
                return "B";
            case 5:
                return "A";
            case 6:
                return "S";

            default:
                return "F";
        }
    }

    public void arcadeDecreaseLife()
    {
        // 0 * randomInt is 0, so this tests for at least one life left. One life is randomInt in
        // held form. For example, with randomInt 37, a held 370 drops to 333 and 9 is saved.
        if (arcadeRetryChance > 0 * randomInt)
        {
            arcadeRetryChance -= 1 * randomInt;
            PrefsUtil.SaveValue("arc", (arcadeRetryChance / randomInt), true);
        }
    }

    /// <summary>
    /// Adds one life in held form with no upper bound and saves the plain count.
    /// </summary>
    public void arcadeAddLife()
    {
        arcadeRetryChance += 1 * randomInt;
        PrefsUtil.SaveValue("arc", (arcadeRetryChance / randomInt), true);
    }

    /// <summary>
    /// Keeps the highest stage count reached and saves it on every call, even when it is unchanged.
    /// </summary>
    public void updateBestStage()
    {
        if (currentArcadeStage > bestStageLevel)
        {
            bestStageLevel = currentArcadeStage;
        }
        PrefsUtil.SaveValue("bsl", bestStageLevel, true);
    }

    public void saveArcadeStage(int id)
    {
        arcadeChoseStage = id;
        PrefsUtil.SaveValue("acs", arcadeChoseStage, true);
    }

    /// <summary>
    /// Resets the arcade run. updateBestStage runs first so the finished run's stage count is kept
    /// before currentArcadeStage is zeroed. Lives return to 10 in held form.
    /// </summary>
    public void clearArcade()
    {
        updateBestStage();
        int[] clearStage = new int[gameList.Length];
        bool[] clearBool = new bool[gameList.Length];
        int[] clearInt = new int[gameList.Length];
        for (int i = 0; i < gameList.Length; i++)
        {
            clearStage[i] = 0;
            clearBool[i] = false;
            clearInt[i] = - 1;
        }
        arcadeScoreAllGrade = clearStage;
        isClearedStage = clearBool;
        clearedStage = clearInt;
        currentArcadeStage = 0;
        arcadeChoseStage = -1;
        arcadeRetryChance = 10 * randomInt;
        PrefsUtil.SaveIntegerArray("asg", clearStage, true);
        PrefsUtil.SaveBoolArray("ics", clearBool, true);
        PrefsUtil.SaveIntegerArray("cds", clearInt, true);
        PrefsUtil.SaveValue("cas", currentArcadeStage, true);
        PrefsUtil.SaveValue("acs", arcadeChoseStage, true);
        PrefsUtil.SaveValue("arc", (arcadeRetryChance / randomInt), true);
    }

    /// <summary>
    /// Deletes the "data1" entry through ES2. The in-memory arrays are left as they are.
    /// </summary>
    public void clearSave()
    {
        Debug.Log("Clear Save");
        ES2.Delete("data1");
    }

    /// <summary>
    /// Ids at or beyond the table length fall back to the "MainMenu" scene name.
    /// </summary>
    public string GetLevelName(int level)
    {
        if (levelNames != null && levelNames.Length > level)
        {
            return levelNames[level];
        }
        return "MainMenu";
    }

    /// <summary>
    /// Ids beyond the table fall back to the icon of level id 0.
    /// </summary>
    public string GetLevelIconName(Level level)
    {
        if (levelIcons.Length > (int)level)
        {
            return levelIcons[(int)level];
        }
        return levelIcons[0];
    }

    public string GetLevelIconName()
    {
        return GetLevelIconName(gameLevel);
    }

    /// <summary>
    /// Unlike the numbered getters, this reads the grade array directly, so ReadGameScores must
    /// already have run.
    /// </summary>
    public string GetScoreName(int lv)
    {
        switch (GameUtilScoreAllGrade[lv])
        {
            case 1:
                return "score_e";
            case 2:
                return "score_d";
            case 3:
                return "score_c";
            case 4:
                return "score_b";
            case 5:
                return "score_a";
            case 6:
                return "score_s";
            default:
                return "score_f";
        }
    }

    /// <summary>
    /// Loads the per-level and arcade data once, guarded by the grade array still being null. There
    /// are three paths: a save whose grade array reaches levelCount, a shorter save that is padded,
    /// and no save at all, which builds defaults and writes them. The retry and replay counters are
    /// multiplied into held form while loading.
    /// </summary>
    public void ReadGameScores()
    {
        if (GameUtilScoreAllGrade == null)
        {
            if(PrefsUtil.HasKey("sag")) 
            {
                int[] scores = PrefsUtil.GetIntArray("sag", true);
                float[] points = PrefsUtil.GetFloatArray("sap", true);
                string[] units = PrefsUtil.GetStringArray("sau", true);
                bool[] isPlayed = PrefsUtil.GetBoolArray("ipl", true);
                int[] levelLock = PrefsUtil.GetIntArray("irl", true);

                //instantReplay
                isShowedReplayTur = PrefsUtil.GetBool("isr", true, false);
				// Saved counts are plain, so they are multiplied by randomInt here to match the
				// held form used by arcadeDecreaseLife and arcadeAddLife.
				timesForInstantReplay = PrefsUtil.GetInt("tir", 50, true) * randomInt;
		        
                isArcadeOpen = PrefsUtil.GetBool("iao", true, false);
				arcadeRetryChance = PrefsUtil.GetInt("arc", 10, true) * randomInt;

				currentArcadeStage = PrefsUtil.GetInt("cas", 0, true);
				arcadeChoseStage = PrefsUtil.GetInt("acs", -1, true);
                int[] arcadeScore = PrefsUtil.GetIntArray("asg", true);
				bool[] clearedStageB = PrefsUtil.GetBoolArray("ics", true);
				int[] clearedStageInt = PrefsUtil.GetIntArray("cds", true);

                bestStageLevel = PrefsUtil.GetInt("bsl", 0, true);
                
                // The saved arrays cover every level, so they are used as loaded. Only missing
                // played flags and missing arcade arrays are rebuilt.
                if (scores.Length >= levelCount)
                {
                    GameUtilScoreAllGrade = scores;
                    GameUtilScoreAllPoint = points;
                    GameUtilScoreAllUnit = units;
                    // Without saved played flags, a level counts as played when its stored score
                    // is above 0.
                    if (isPlayed == null)
                    {
                        GameUtilIsPlayed = new bool[levelCount];
                        for (int i = 0; i < levelCount; i++)
                        {
                            if (GameUtilScoreAllPoint[i] > 0)
                            {
                                GameUtilIsPlayed[i] = true;
                            }
                            else
                            {
                                GameUtilIsPlayed[i] = false;
                            }
                        }
                    }
                    else
                    {
                        GameUtilIsPlayed = isPlayed;
                    }

                    //安裝後首次
					if (clearedStageB == null)
					{
						isClearedStage = new bool[gameList.Length];
						for (int i = 0; i < gameList.Length; i++)
						{
							isClearedStage[i] = false;
						}
					}
					else
					{
						isClearedStage = clearedStageB;
					}

					if (clearedStageInt == null)
					{
						clearedStage = new int[gameList.Length];
						for (int i = 0; i < gameList.Length; i++)
						{
							clearedStage[i] = -1;
						}
					}
					else
					{
						clearedStage = clearedStageInt;
					}
                    if (arcadeScore == null)
                    {
                        arcadeScoreAllGrade = new int[gameList.Length];
                        for (int i = 0; i < gameList.Length; i++)
                        {
                            arcadeScoreAllGrade[i] = 0;
                        }
                    }
                    else
                    {
                        arcadeScoreAllGrade = arcadeScore;
                    }

                    // The lock array is taken as loaded, with no length check against levelCount.
                    GameUtilisRoomLock = levelLock;
                }
                else
                {
                    // The save has fewer entries than levelCount. Each array is copied into a
                    // full-length one and the rest is filled with defaults. For example, a
                    // 33-entry save leaves ids 33 to 38 with grade 0, point 0, an empty unit, not
                    // played and locked.
                    GameUtilScoreAllGrade = new int[levelCount];
                    for (int i = 0; i < scores.Length; i++)
                    {
                        GameUtilScoreAllGrade[i] = scores[i];
                    }
                    for (int i = scores.Length; i < levelCount; i++)
                    {
                        GameUtilScoreAllGrade[i] = 0;
                    }
                    GameUtilScoreAllPoint = new float[levelCount];
                    for (int i = 0; i < points.Length; i++)
                    {
                        GameUtilScoreAllPoint[i] = points[i];
                    }
                    // Padding starts at scores.Length, so the point, unit and lock arrays are
                    // taken to be as long as the grade array.
                    for (int i = scores.Length; i < levelCount; i++)
                    {
                        GameUtilScoreAllPoint[i] = 0;
                    }
                    GameUtilScoreAllUnit = new string[levelCount];
                    for (int i = 0; i < units.Length; i++)
                    {
                        GameUtilScoreAllUnit[i] = units[i];
                    }
                    for (int i = scores.Length; i < levelCount; i++)
                    {
                        GameUtilScoreAllUnit[i] = string.Empty;
                    }
                    // As above, without saved played flags a game counts as played when its score is
                    // above 0.
                    if (isPlayed == null)
                    {
                        isPlayed = new bool[points.Length];
                        for (int i = 0; i < points.Length; i++)
                        {
                            isPlayed[i] = points[i] > 0;
                        }
                    }
                    GameUtilIsPlayed = new bool[levelCount];
                    for (int i = 0; i < isPlayed.Length; i++)
                    {
                        GameUtilIsPlayed[i] = isPlayed[i];
                    }
                    for (int i = isPlayed.Length; i < levelCount; i++)
                    {
                        GameUtilIsPlayed[i] = false;
                    }
                    // Levels beyond the save get lock value 1, so new rooms start locked.
                    GameUtilisRoomLock = new int[levelCount];
                    for (int i = 0; i < levelLock.Length; i++)
                    {
                        GameUtilisRoomLock[i] = levelLock[i];
                    }
                    for (int i = scores.Length; i < levelCount; i++)
                    {
                        GameUtilisRoomLock[i] = 1;
                    }

                    //安裝後首次
                    arcadeScoreAllGrade = new int[gameList.Length];
                    // The arcade arrays are sized to gameList. Saved arrays are copied in, and the
                    // tail is filled with 0, false or -1.
                    if (arcadeScore == null)
                    {
                        for (int i = 0; i < gameList.Length; i++)
                        {
                            arcadeScoreAllGrade[i] = 0;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < arcadeScore.Length; i++)
                        {
                            arcadeScoreAllGrade[i] = arcadeScore[i];
                        }
                        for (int i = arcadeScore.Length; i < gameList.Length; i++)
                        {
                            arcadeScoreAllGrade[i] = 0;
                        }
                    }
				
					isClearedStage = new bool[gameList.Length];
					if (clearedStageB == null)
					{
						for (int i = 0; i < gameList.Length; i++)
						{
							isClearedStage[i] = false;
						}
					}
					else
					{
						for (int i = 0; i < clearedStageB.Length; i++)
						{
							isClearedStage[i] = clearedStageB[i];
						}
						for (int i = clearedStageB.Length; i < gameList.Length; i++)
						{
							isClearedStage[i] = false;
						}
					}

					clearedStage = new int[gameList.Length];
					if (clearedStageInt == null)
					{
						for (int i = 0; i < gameList.Length; i++)
						{
							clearedStage[i] = -1;
						}
					}
					else
					{
						for (int i = 0; i < clearedStageInt.Length; i++)
						{
							clearedStage[i] = clearedStageInt[i];
						}
						for (int i = clearedStageInt.Length; i < gameList.Length; i++)
						{
							clearedStage[i] = -1;
						}
					}
                }                
            }
            else
            {
                // No save exists: every per-level array is sized from levelNames. Only level id 0,
                // the first entry of gameList, starts unlocked, and units default to "pts".
                GameUtilScoreAllGrade = new int[levelNames.Length];
                GameUtilScoreAllPoint = new float[levelNames.Length];
                GameUtilScoreAllUnit = new string[levelNames.Length];
                GameUtilIsPlayed = new bool[levelNames.Length];
                GameUtilisRoomLock = new int[levelNames.Length];

                arcadeScoreAllGrade = new int[gameList.Length];
                isClearedStage = new bool[gameList.Length];
                clearedStage = new int[gameList.Length];
                for (int i = 0; i < levelNames.Length; i++)
                {
                    GameUtilScoreAllGrade[i] = 0;
                    GameUtilScoreAllPoint[i] = 0;
                    GameUtilScoreAllUnit[i] = "pts";
                    GameUtilIsPlayed[i] = false;
                    if (i == 0)
                    {
                        GameUtilisRoomLock[i] = 0; // unlock first room                        
                    }
                    else
                    {
                        GameUtilisRoomLock[i] = 1; // lock other room
                    }
                }
                //安裝後首次
                for (int i = 0; i < gameList.Length; i++)
                {
                    arcadeScoreAllGrade[i] = 0;
                    isClearedStage[i] = false;
                    clearedStage[i] = -1;
                }
                //instantReplay
                isShowedReplayTur = false;
                isArcadeOpen = false;
				// Defaults are held in multiplied form, like loaded values.
				timesForInstantReplay = 50 * randomInt;
				arcadeRetryChance = 10 * randomInt;
                currentArcadeStage = 0;
                arcadeChoseStage = -1;
                bestStageLevel = 0;
                // Writing every key here means the next launch takes the saved-data path, because
                // "sag" now exists.
                PrefsUtil.SaveIntegerArray("sag", GameUtilScoreAllGrade, true);
                PrefsUtil.SaveFloatArray("sap", GameUtilScoreAllPoint, true);
                PrefsUtil.SaveStringArray("sau", GameUtilScoreAllUnit, true);
                PrefsUtil.SaveBoolArray("ipl", GameUtilIsPlayed, true);
                PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
                PrefsUtil.SaveValue("isr",  isShowedReplayTur, true);
				PrefsUtil.SaveValue("tir",  (timesForInstantReplay / randomInt), true);
                PrefsUtil.SaveValue("iao",  isArcadeOpen, true);
				PrefsUtil.SaveValue("arc",  (arcadeRetryChance / randomInt), true);
                PrefsUtil.SaveValue("cas", currentArcadeStage, true);
                PrefsUtil.SaveValue("acs", arcadeChoseStage, true);
                PrefsUtil.SaveIntegerArray("asg", arcadeScoreAllGrade, true);
                PrefsUtil.SaveBoolArray("ics", isClearedStage, true);
                PrefsUtil.SaveIntegerArray("cds", clearedStage, true);
                PrefsUtil.SaveValue("bsl", bestStageLevel, true);
            }
        }       
    
    }

    /// <summary>
    /// Loads data on first use. An id beyond the array returns 0, which GetScoreName shows as F.
    /// </summary>
    public int GetGameUtilScoreAllGrade(int lv)
    {
        ReadGameScores();

        if (lv < GameUtilScoreAllGrade.Length)
        {
            return GameUtilScoreAllGrade[lv];
        }

        return 0;
    }

	/// <summary>
	/// Out-of-range ids return -1, which is distinct from a stored 0 meaning no score.
	/// </summary>
	public float GetGameUtilScoreAllPoint(int lv)
	{
		ReadGameScores();

        if (lv < GameUtilScoreAllPoint.Length)
        {
            return GameUtilScoreAllPoint[lv];
        }

        return -1;
	}

    /// <summary>
    /// Out-of-range ids count as not played.
    /// </summary>
    public bool GetGameUtilIsPlayed(int lv)
    {
        ReadGameScores();
        if (lv < GameUtilIsPlayed.Length)
        {
            return GameUtilIsPlayed[lv];
        }

        return false;
    }

    /// <summary>
    /// Checked in order: the dev flag, then hasUnlockedAll, then the stored value. An id beyond the
    /// array reports 1, so unknown rooms appear locked.
    /// </summary>
    public int GetGameUtilisRoomLock(int lv)
    {
        if(isDevVersion)
        {
            return 0;
        }

        if(hasUnlockedAll)
        {
            return 0;
        }

        if (GameUtilisRoomLock == null)
        {
            ReadGameScores();
        }
        
        if (lv < GameUtilisRoomLock.Length)
        {
            return GameUtilisRoomLock[lv];
        }
        
        return 1;
    }

    // Check which room we should unlock
    public void SetPlayerLevel()
    {
        // The local randomInt hides the field. Both the star count and the thresholds are
        // multiplied by it, so comparisons give the same result as plain counts. For example, 8
        // grade-6 games give 8r, which meets Hard at 8r. The tier is only assigned inside the if,
        // so with no grade-6 game this loop keeps the previous tier.
        ReadGameScores();
        int randomInt = UnityEngine.Random.Range(1, 9999);
        int starCount = 0 * randomInt;
        for (int i = 0; i < gameList.Length; i++)
        {
            if (GetGameUtilScoreAllGrade(gameList[i]) == 6)
            {
                starCount += 1 * randomInt;
                if (starCount >= levelInsaneNeedStar * randomInt)
                {
                    currentPlayerLevel = PlayerLevel.Insane;
                }
                else if (starCount >= levelHardNeedStar * randomInt)
                {
                    currentPlayerLevel = PlayerLevel.Hard;
                }
                else if (starCount >= levelNormalNeedStar * randomInt)
                {
                    currentPlayerLevel = PlayerLevel.Normal;
                
                }                    
                else
                {
                    currentPlayerLevel = PlayerLevel.Easy;
                }
            }
        }

        // Lock pages base on player level

        int lastUnlocked = -1; // check last unlocked game

        // Page boundaries in gameList order are: positions 1 to 5 Easy, 6 to 11 Normal, 12 to 17
        // Hard, and 18 onward Insane. Any unlocked room on a page raises the tier to at least that
        // page. lastUnlocked ends as the highest unlocked position.
        for (int i = 0; i < gameList.Length; i++)
        {
            if ((i >= 1 && i < 6) && GetGameUtilisRoomLock(gameList[i]) == 0)
            {
                if (currentPlayerLevel == PlayerLevel.Insane || currentPlayerLevel == PlayerLevel.Hard || currentPlayerLevel == PlayerLevel.Normal)
                {

                }
                else
                {
                    currentPlayerLevel = PlayerLevel.Easy;
                }
                lastUnlocked = i;
            }
            if ((i >= 6 && i < 12) && GetGameUtilisRoomLock(gameList[i]) == 0)
            {
                if (currentPlayerLevel == PlayerLevel.Insane || currentPlayerLevel == PlayerLevel.Hard)
                {

                }
                else
                {
                    currentPlayerLevel = PlayerLevel.Normal;
                }
                lastUnlocked = i;
            }
            if ((i >= 12 && i < 18) && GetGameUtilisRoomLock(gameList[i]) == 0)
            {
                if (currentPlayerLevel == PlayerLevel.Insane)
                {

                }
                else
                {
                    currentPlayerLevel = PlayerLevel.Hard;
                }
                lastUnlocked = i;
            }
            if ((i >= 18 && i < gameList.Length) && GetGameUtilisRoomLock(gameList[i]) == 0)
            {
                currentPlayerLevel = PlayerLevel.Insane;
                lastUnlocked = i;
            }
        }

        // Unlocks every position up to lastUnlocked. The position right after it opens only if the
        // previous game has a grade above F. The first game of the next page (positions 6, 12, 18
        // and 24) is skipped here and unlocked through the star check in setScoreGradeAndPoint.
        for (int i = 1; i <= lastUnlocked + 1; i++)
        {
            // lastUnlocked + 1 can reach gameList.Length when the last position is open, so that
            // index is skipped.
            if (i < gameList.Length)
            {
                switch (currentPlayerLevel)
                {
                    case PlayerLevel.Easy:
                        // Position 6 is never opened while the tier is Easy. Positions before
                        // lastUnlocked + 1 are opened unconditionally. For example, with
                        // lastUnlocked 3 and a grade above 0 on position 3, positions 1 to 4 all
                        // end up unlocked.
                        if (i == 6)
                        {
                            // last 簡單 Game
                        }
                        else
                        {
                            if (i == lastUnlocked + 1)
                            {
                                if (GetGameUtilScoreAllGrade(gameList[i - 1]) > 0)
                                {
                                    SetGameUtilisRoomLock(gameList[i], 0);
                                }

                            }
                            else
                            {
                                SetGameUtilisRoomLock(gameList[i], 0);
                            }
                        }
                        break;
                    case PlayerLevel.Normal:
                        if (i == 12)
                        {
                            // last 普通 Game
                        }
                        else
                        {
                            if (i == lastUnlocked + 1)
                            {
                                if (GetGameUtilScoreAllGrade(gameList[i - 1]) > 0)
                                {
                                    SetGameUtilisRoomLock(gameList[i], 0);
                                }

                            }
                            else
                            {
                                SetGameUtilisRoomLock(gameList[i], 0);
                            }
                        }
                        break;
                    case PlayerLevel.Hard:
                        if (i == 18)
                        {
                            // last 困難 Game
                        }
                        else
                        {
                            if (i == lastUnlocked + 1)
                            {
                                if (GetGameUtilScoreAllGrade(gameList[i - 1]) > 0)
                                {
                                    SetGameUtilisRoomLock(gameList[i], 0);
                                }

                            }
                            else
                            {
                                SetGameUtilisRoomLock(gameList[i], 0);
                            }
                        }
                        break;

                    case PlayerLevel.Insane:
                        if (i == 24)
                        {
                            // last 地獄 Game
                        }
                        else
                        {
                            if (i == lastUnlocked + 1)
                            {
                                if (GetGameUtilScoreAllGrade(gameList[i - 1]) > 0)
                                {
                                    SetGameUtilisRoomLock(gameList[i], 0);
                                }

                            }
                            else
                            {
                                SetGameUtilisRoomLock(gameList[i], 0);
                            }
                        }
                        break;
                    // Reached only for a tier value other than the four named ones. Here no page
                    // boundary is skipped.
                    default:
                        if (i == lastUnlocked + 1)
                        {
                            if (GetGameUtilScoreAllGrade(gameList[i - 1]) > 0)
                            {
                                SetGameUtilisRoomLock(gameList[i], 0);
                            }

                        }
                        else
                        {
                            SetGameUtilisRoomLock(gameList[i], 0);
                        }
                        break;
                }
            }
        }
        // Read after both loops, so the "ula" preference overrides the computed tier with Insane.
        // Through hasUnlockedAll it also makes every later lock query return 0.
        hasUnlockedAll = PrefsUtil.GetInt("ula", 0, true) == 1;
        if (hasUnlockedAll)
        {
            currentPlayerLevel = PlayerLevel.Insane;
        }
    }

    /// <summary>
    /// Loads data when the grade array is null, then writes one entry. The whole lock array is
    /// saved on every call, so the SetPlayerLevel loops save once per opened position.
    /// </summary>
    public void SetGameUtilisRoomLock(int lv, int i)
    {
        if (GameUtilScoreAllGrade == null)
        {
            ReadGameScores();
        }

        GameUtilisRoomLock[lv] = i;
        PrefsUtil.SaveIntegerArray("irl", GameUtilisRoomLock, true);
    }

    /// <summary>
    /// Stores the flag in memory and saves it under "isr".
    /// </summary>
    public void SetGameUtilisShowedReplayTur(bool b)
    {
        isShowedReplayTur = b;
        PrefsUtil.SaveValue("isr", isShowedReplayTur, true);
    }
   
    /// <summary>
    /// Loads the scene for gameLevel synchronously. An id outside the table loads "MainMenu".
    /// </summary>
    public void LoadGame()
    {
        string levelName = GetLevelName((int)gameLevel);
        Application.LoadLevel(levelName);
    }

    public void GoToPage(GameObject currentPage, GameObject targetPage)
    {
        currentPage.SetActive(false);
        targetPage.SetActive(true);
    }

    /// <summary>
    /// Shows the loading object before hiding the source object, so a loading view is showing when
    /// the scene change starts. The shop flag is stored before the async load starts.
    /// </summary>
    public void GoToMainMenu (GameObject goFrom, GameObject guiLoading, bool _isGoingToShop = false)
    {
        AdsUtil.GetInstance().isAdsPage = false;

        guiLoading.SetActive(true);
        if (goFrom != null)
        {
            goFrom.SetActive(false);
        }

        ResetTimeScale();
        isGoingToShop = _isGoingToShop;
        ao = Application.LoadLevelAsync("MainMenu");
    }

	public void GoToSelectionPage(GameObject goFrom, GameObject guiLoading, bool _isGoingToGameNamePage = false, bool _isGoingToArcadePage = false, bool _isArcadeMode = false)
    {
        AdsUtil.GetInstance().isAdsPage = false;

        guiLoading.SetActive(true);
        if (goFrom != null)
		{
			goFrom.SetActive(false);
		}

		// Cleared first and then taken from the argument. A request for the arcade page forces
		// arcade mode on, whatever _isArcadeMode says.
		isArcadeMode = false;
        ResetTimeScale();
		isGoingToGameNamePage = _isGoingToGameNamePage;
		isGoingToArcadePage = _isGoingToArcadePage;
		isArcadeMode = _isArcadeMode;
	    if (isGoingToArcadePage)
	    {
			isArcadeMode = true;
	    }

        ao = Application.LoadLevelAsync("UI_GameSelection");

    }

    /// <summary>
    /// Only shows the calculating object. The scene load itself is started separately through
    /// LoadResultPage.
    /// </summary>
    public void GoToResultPage(GameObject guiResultCalculating)
    {
        AdsUtil.GetInstance().isAdsPage = false;
        ResetTimeScale();
        guiResultCalculating.SetActive(true);
    }

    public void LoadResultPage()
    {
        ao = Application.LoadLevelAsync("UI_GameResult");
    }

    public void GoToShopPage(GameObject goFrom, GameObject guiLoading)
    {
        GoToMainMenu (goFrom, guiLoading, true);
    }

    //As GoToSelectionPage
    public void GoToGameNamePage (GameObject goFrom, GameObject guiLoading, bool _isArcadeMode = false)
    {
		// Both branches go to the game-name page and differ only in the arcade flag passed on.
		if (!_isArcadeMode)
		{
			GoToSelectionPage(goFrom, guiLoading, true, false, false);
		}
	    else
	    {
			GoToSelectionPage(goFrom, guiLoading, true, false, true);
	    }

    }

    /// <summary>
    /// Raises a paused or slowed time scale back to 1. Values above 1 are left unchanged.
    /// </summary>
    private void ResetTimeScale()
    {
        if (Time.timeScale < 1)
        {
            Time.timeScale = 1;
        }
    }

    #region Check alter memory
    /// <summary>
    /// Integer division turns the held value back into the plain one. For example, a held 370 with
    /// randomInt 37 gives 10, and any other shown value sets isCheated.
    /// </summary>
    public void checkScoreHackForPoint(int exposedInt, int unexposed, int randomInt)
    {
        if (exposedInt != unexposed/randomInt)
        {
            isCheated = true;
            Debug.Log("You Cheat!");
        }
    }

    /// <summary>
    /// point is the number of decimal places shown. Cases 1 and 2 truncate the unscaled value by
    /// subtracting its remainder modulo 0.1 or 0.01. For example, a held 57.42 with randomInt 2
    /// gives 28.71, which truncates to about 28.7 for one place. The comparison uses exact float
    /// equality.
    /// </summary>
    public void checkScoreHackForTimer1(float exposedInt, float unexposed, int randomInt, int point)
    {
        switch (point)
        {
            case 0:
                if (exposedInt != unexposed/randomInt)
                {
                    isCheated = true;
                    Debug.Log("You Cheat!");
                }
                break;
            case 1:
                if (exposedInt != (unexposed/randomInt - (unexposed/randomInt) % 0.1f))
                {
                    isCheated = true;
                    Debug.Log("You Cheat!");
                }
                break;
            case 2:
                if (exposedInt != (unexposed/randomInt - (unexposed/randomInt) % 0.01f))
                {
                    isCheated = true;
                    Debug.Log("You Cheat!");
                }
                break;
            default:
                if (exposedInt != unexposed/randomInt)
                {
                    isCheated = true;
                    Debug.Log("You Cheat!");
                }
                break;
        }
    }

    /// <summary>
    /// Unscales the value, truncates it to two decimals, multiplies by 1000 and divides by
    /// maxWaveCount before the int cast. For example, a held 6.4 with randomInt 2 gives 3.2, then
    /// 3200 divided by 4 waves gives 800.
    /// </summary>
    public void checkScoreHackForTimer2(int exposedInt, float unexposed, int randomInt, int maxWaveCount)
    {
        if (exposedInt != (int)(((unexposed/randomInt) - (float)((unexposed/randomInt) % 0.01)) * 1000 / maxWaveCount))
        {
            isCheated = true;
            Debug.Log("You Cheat!");
        }
    }

	/// <summary>
	/// Unscales the value, casts it to int, then divides by maxWaveCount with integer division. For
	/// example, a held 900 with randomInt 3 gives 300, and 300 over 4 waves gives 75.
	/// </summary>
	public void checkScoreHackForTimer2ms(int exposedInt, float unexposed, int randomInt, int maxWaveCount)
	{
		if (exposedInt != ((int)(unexposed/randomInt))/maxWaveCount)
		{
			isCheated = true;
			Debug.Log("You Cheat!");
		}
	}
    #endregion

    #region Get Controller

    /// <summary>
    /// Finds the controller by GameObject name in the loaded scenes and returns null when it is
    /// absent. The two methods that follow work the same way.
    /// </summary>
    public MainController GetMainController()
    {
        GameObject mainControllerObj = GameObject.Find("MainController");
        if (mainControllerObj != null)
        {
            return mainControllerObj.GetComponent<MainController>();
        }
        return null;
    }

    public FacebookController GetFacebookController()
    {
        GameObject facebookControllerObj = GameObject.Find("FacebookController");
        if (facebookControllerObj != null)
        {
            return facebookControllerObj.GetComponent<FacebookController>();
        }
        return null;
    }

    public SinaWeiboController GetSinaWeiboController()
    {
        GameObject sinaWeiboControllerObj = GameObject.Find("SinaWeiboController");
        if (sinaWeiboControllerObj != null)
        {
            return sinaWeiboControllerObj.GetComponent<SinaWeiboController>();
        }
        return null;
    }

    #endregion

    /// <summary>
    /// Gets FlurryAgent.Instance on first use and keeps it for later events.
    /// </summary>
    public void LogEvent(string eventName)
    {
        if (flurryAgent == null)
        {
            flurryAgent = FlurryAgent.Instance;
        }

        flurryAgent.logEvent(eventName);
    }

    /// <summary>
    /// Counts as logged in when the stored "fbi" id is non-empty.
    /// </summary>
    public bool HasLoggedInFacebook()
    {
        if (GetFacebookID() != string.Empty)
        {
            return true;
        }
        return false;
    }

    public string GetFacebookID()
    {
        string fbId = PrefsUtil.GetString("fbi", string.Empty, false);
        return fbId;
    }

    /// <summary>
    /// Counts as logged in when the stored "swi" id is non-empty.
    /// </summary>
    public bool HasLoggedInSinaWeibo()
    {
        if (GetSinaWeiboID() != string.Empty)
        {
            return true;
        }
        return false;
    }

    public string GetSinaWeiboID()
    {
        string swID = PrefsUtil.GetString("swi", string.Empty, false);
        return swID;
    }

    /// <summary>
    /// Turns a decimal score into an int by shifting the decimals. For example, 3.25 with 2 places
    /// gives 325. With 0 places the value is truncated, so 7.9 gives 7.
    /// </summary>
    public int GetIntGameScore()
	{
        if (gameScorePoint > 0)
		{
			return Mathf.RoundToInt(gameScore * Mathf.Pow(10, gameScorePoint));
		}
		return (int)gameScore;
	}

	/// <summary>
	/// Inverse of GetIntGameScore for the current game. For example, 325 with 2 places gives 3.25.
	/// </summary>
	public float GetConvertedScoreFromDB(int score)
	{
		if (gameScorePoint > 0)
		{
            return score / Mathf.Pow(10, gameScorePoint);
		}
		return (float)score;
	}

	/// <summary>
	/// Same conversion, but with the decimal count passed in instead of taken from the current
	/// game.
	/// </summary>
	public float GetConvertedScoreFromDBWithoutCurrentGame(int score, int point)
	{
		if (point > 0)
		{
            return score / Mathf.Pow(10, point);
		}
		return (float)score;
	}

	/// <summary>
	/// One, two or three decimals pick the matching format, and any count above 3 falls back to one
	/// decimal. For example, 3.25 with 2 places and unit "s" gives "3.25s". With 0 places, 7.9
	/// gives "7pts".
	/// </summary>
	public string GetScoreString(float score)
	{
        if (gameScorePoint > 0)
		{
            string format = "{0:0.0}";
            if (gameScorePoint == 2)
            {
                format = "{0:0.00}";
            }
            else if (gameScorePoint == 3)
            {
                format = "{0:0.000}";
            }

            return string.Format(format, score) + gameScoreUnit;
		}
        return ((int)score) + gameScoreUnit;
	}

	/// <summary>
	/// Same formatting as GetScoreString, but with the decimal count and unit passed in.
	/// </summary>
	public string GetScoreStringWithoutUnit(float score, int point, string unit)
	{
		if (point > 0)
		{
			string format = "{0:0.0}";
			if (point == 2)
			{
				format = "{0:0.00}";
			}
			else if (point == 3)
			{
				format = "{0:0.000}";
			}
			
			return string.Format(format, score) + unit;
		}
		return ((int)score) + unit;
	}

    /// <summary>
    /// Maps the saved language preference to a short code. Any value other than the two Chinese
    /// codes, including a missing preference, gives "EN".
    /// </summary>
    public string GetCurrentLanguageCodeForDB()
	{
		string lan = PrefsUtil.GetString("lan", LANGUAGE_EN_US, false);
		if (lan == LANGUAGE_ZH_HK)
		{
			return "TC";
		}
		else if (lan == LANGUAGE_ZH_CN)
		{
			return "SC";
		}
		return "EN";
	}

    /// <summary>
    /// Reads the live Localization language rather than the saved preference.
    /// </summary>
    public bool IsSimpliedChinese()
    {
        return Localization.instance.currentLanguage == LANGUAGE_ZH_CN;
    }

    /// <summary>
    /// Prefers the id kept under "pdo" by SaveOldPlayerID and falls back to the current PlayerId.
    /// </summary>
    public string GetPlayerIdForTracking()
    {
        string oldPlayerId = PrefsUtil.GetString("pdo", string.Empty, true);
        if(oldPlayerId != string.Empty)
        {
            return oldPlayerId;
        }
        else
        {
            return PlayerId;
        }
    }
    
    /// <summary>
    /// Counts games passed on to "gst" only while "com" is false. The count stops growing at 10001
    /// but is still saved.
    /// </summary>
    public void AddGotSTimes()
    {
		int gst = PrefsUtil.GetInt("gst", 0, false);
		bool isCommented = PrefsUtil.GetBool("com", false, false);
		
		if (!isCommented)
		{
			if (gst < 10001)
			{
				gst++;
			}
            PrefsUtil.SaveValue("gst", gst, false);
	    }
    }

    public void TrackEvent(string eventName, Dictionary<string, object> message)
    {
    }

    /// <summary>
    /// ratio is half the UI root's design height per screen pixel, and the move only happens when
    /// it is above 1. y is treated as an offset within a layout 480 units from centre to edge. For
    /// example, with activeHeight 1136 and Screen.height 480, the ratio is 1.18 and Screen.height *
    /// ratio is 568. A top-anchored y of 400 becomes 488, and a bottom-anchored y of -400 becomes
    /// -488.
    /// </summary>
    public void SetAnchorTopOrBottom(GameObject panel, Transform transform, bool isAnchorTop)
    {
        UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(panel);
        float ratio = (float)uiRoot.activeHeight / (float)Screen.height * 0.5f;


        if (ratio > 1)
        {
            if (uiRoot != null)
            {
                float y = transform.localPosition.y;
                
                if (isAnchorTop)
                {
                    y = Screen.height * ratio - (480.0f - y);
                }
                else
                {
                    y = Screen.height * ratio * -1.0f + (y + 480.0f);
                }
                transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
            }
        }
    }
}
