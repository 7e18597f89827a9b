/// <summary>
/// Builds and holds one table of per-level settings. For each level slot it creates a GameData and
/// fills in its display name, description, scoring direction, six grade thresholds, six arcade-mode
/// thresholds, unit and tutorial kind, then stores it at a fixed index of gameDataList. GetInstance
/// creates the single shared instance on its first call and runs Init, which calls
/// InitGameDataList, so callers that go through GetInstance get a filled array. Most names and
/// descriptions come from Localization.instance at build time, while a few slots use literal
/// English text. Slot indices are written by hand, out of order, and together cover 0 through 38
/// once each.
/// </summary>
public class GameDataUtil
{
    /// <summary>
    /// Sized to GameUtil.levelCount and indexed by level slot. On an instance made with the public
    /// constructor it stays null until InitGameDataList runs. Any slot above 38 stays null, because
    /// no entry is assigned there.
    /// </summary>
    public GameData[] gameDataList;

    /// <summary>
    /// Backing field for GetInstance; null until the first call, after which it holds the one
    /// shared instance.
    /// </summary>
    private static GameDataUtil instance;

    /// <summary>
    /// Does no setup, so an instance built directly here has no table; GetInstance is the path that
    /// also fills it.
    /// </summary>
    public GameDataUtil()
    {
    }

    /// <summary>
    /// Creates the shared instance and builds its table on the first call. Later calls return the
    /// same object without rebuilding, so through this path localized text is read once.
    /// </summary>
    public static GameDataUtil GetInstance()
    {
        if (instance == null)
        {
            instance = new GameDataUtil();
            // Init runs after instance is assigned. If building the table throws, for example when
            // Localization.instance is null, instance is already set and later calls return it
            // with an unfilled or partly filled table.
            instance.Init();
        }
        return instance;
    }

    /// <summary>
    /// Only delegates to InitGameDataList.
    /// </summary>
    private void Init()
    {
        InitGameDataList();
    }
		
/// <summary>
/// Rebuilds the whole table by allocating a fresh array and filling every slot from 0 to 38 with a
/// new GameData. Calling it again replaces both the array and its entries, and code holding the old
/// array or old objects keeps the old values. Each block runs in the same order: create, name,
/// describe, set direction, fill scoreForGrade, an optional scorePoint, the unit, an optional
/// turType, fill scoreForArcadeMode, then store.
/// </summary>
public void InitGameDataList(){
// Used with no null check, so Localization.instance must be set before the first call. Each Get
// result is stored as returned, so the text follows the language active when this method runs.
Localization le = Localization.instance;
// The highest index written below is 38, so GameUtil.levelCount must be at least 39. Otherwise a
// store at or above the length throws IndexOutOfRangeException and leaves the table partly filled.
gameDataList = new GameData[GameUtil.levelCount];

// One variable is reused for every entry, but each block starts with new GameData. No two slots
// share an object, even where their values match, as with slots 4 and 38.
GameData gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_1_to_16_level_name_1"), le.Get("lv_1_to_16_level_name_2"), le.Get("lv_1_to_16_level_name_3"));
gd.description=le.Get("lv_1_to_16_desc");
// false means a smaller result ranks better. In this block the thresholds fall from 6.8 at index 0
// to 4.3 at index 5, so each later index asks for a shorter time in seconds. Every table here is
// ordered like this: falling when this flag is false and rising when it is true.
gd.biggerScoreIsHigher=false;
// Every scoreForGrade and scoreForArcadeMode write uses indices 0 to 5, which relies on GameData
// providing arrays of at least six elements.
gd.scoreForGrade[0]=6.8f;
gd.scoreForGrade[1]=6.3f;
gd.scoreForGrade[2]=5.8f;
gd.scoreForGrade[3]=5.3f;
gd.scoreForGrade[4]=4.8f;
gd.scoreForGrade[5]=4.3f;
// Only some entries set scorePoint; the rest keep whatever GameData assigns. Every entry given 2
// uses the unit "s".
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.turType = TutorialType.Number;
// The arcade thresholds move in the same direction as the grade ones but over a narrower band.
// They go from 6.8 down to 5.8 in steps of 0.2, against 6.8 to 4.3 in steps of 0.5 for grades.
gd.scoreForArcadeMode[0] = 6.8f;
gd.scoreForArcadeMode[1] = 6.6f;
gd.scoreForArcadeMode[2] = 6.4f;
gd.scoreForArcadeMode[3] = 6.2f;
gd.scoreForArcadeMode[4] = 6.0f;
gd.scoreForArcadeMode[5] = 5.8f;
// Nothing but this index ties a block to a level, so moving or copying a block means changing the
// index as well.
gameDataList[16] = gd;
gd = new GameData();
// The Balance keys are reused for slots 10, 36 and 35, which share text but differ in direction
// and thresholds. Here a larger result ranks better, rising from 10 to 35 in steps of 5.
gd.SetLevelName (le.Get("lv_Balance_level_name_1"), le.Get("lv_Balance_level_name_2"), le.Get("lv_Balance_level_name_3"));
gd.description=le.Get("lv_Balance_desc");
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=10;
gd.scoreForGrade[1]=15;
gd.scoreForGrade[2]=20;
gd.scoreForGrade[3]=25;
gd.scoreForGrade[4]=30;
gd.scoreForGrade[5]=35;
gd.scorePoint = 1;
gd.scoreUnit="s";
gd.turType = TutorialType.Balance;
gd.scoreForArcadeMode[0] = 18;
gd.scoreForArcadeMode[1] = 20;
gd.scoreForArcadeMode[2] = 22;
gd.scoreForArcadeMode[3] = 24;
gd.scoreForArcadeMode[4] = 26;
gd.scoreForArcadeMode[5] = 28;
gameDataList[10] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Battery_level_name_1"), le.Get("lv_Battery_level_name_2"), le.Get("lv_Battery_level_name_3"));
gd.description=le.Get("lv_Battery_desc");
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=60;
gd.scoreForGrade[1]=65;
gd.scoreForGrade[2]=70;
gd.scoreForGrade[3]=75;
gd.scoreForGrade[4]=80;
gd.scoreForGrade[5]=85;
// This block has no scorePoint assignment, so slot 22 keeps the GameData default for it.
gd.scoreUnit="pts";
gd.turType = TutorialType.Shake;
gd.scoreForArcadeMode[0] = 60;
gd.scoreForArcadeMode[1] = 63;
gd.scoreForArcadeMode[2] = 66;
gd.scoreForArcadeMode[3] = 69;
gd.scoreForArcadeMode[4] = 72;
gd.scoreForArcadeMode[5] = 75;
gameDataList[22] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_BombBurning_level_name_1"), le.Get("lv_BombBurning_level_name_2"), le.Get("lv_BombBurning_level_name_3"));
gd.description=le.Get("lv_BombBurning_desc");
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=135;
gd.scoreForGrade[1]=145;
gd.scoreForGrade[2]=155;
gd.scoreForGrade[3]=160;
gd.scoreForGrade[4]=165;
gd.scoreForGrade[5]=170;
gd.scoreUnit="pts";
gd.turType = TutorialType.Mutil;
gd.scoreForArcadeMode[0] = 135;
gd.scoreForArcadeMode[1] = 138;
gd.scoreForArcadeMode[2] = 141;
gd.scoreForArcadeMode[3] = 144;
gd.scoreForArcadeMode[4] = 147;
gd.scoreForArcadeMode[5] = 150;
gameDataList[13] = gd;
gd = new GameData();
// The Emoji keys also fill slot 15. That slot counts in milliseconds from 700 down to 450, while
// this one uses seconds from 6.8 down to 4.3.
gd.SetLevelName (le.Get("lv_Emoji_level_name_1"), le.Get("lv_Emoji_level_name_2"), le.Get("lv_Emoji_level_name_3"));
gd.description=le.Get("lv_Emoji_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=6.8f;
gd.scoreForGrade[1]=6.3f;
gd.scoreForGrade[2]=5.8f;
gd.scoreForGrade[3]=5.3f;
gd.scoreForGrade[4]=4.8f;
gd.scoreForGrade[5]=4.3f;
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.turType = TutorialType.Tap;
gd.scoreForArcadeMode[0] = 6.8f;
gd.scoreForArcadeMode[1] = 6.6f;
gd.scoreForArcadeMode[2] = 6.4f;
gd.scoreForArcadeMode[3] = 6.2f;
gd.scoreForArcadeMode[4] = 6.0f;
gd.scoreForArcadeMode[5] = 5.8f;
gameDataList[37] = gd;
gd = new GameData();
// Uses literal English text instead of Localization keys, so this slot does not change with the
// language. It sets no turType, scorePoint or scoreForArcadeMode, leaving those at the GameData
// defaults. The same holds for slots 28, 30, 31, 29, 32, 24, 27 and 25.
gd.SetLevelName ("Take", "a", "Photo");
gd.description="Press to take the photo with the cars.";
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=8;
gd.scoreForGrade[1]=12;
gd.scoreForGrade[2]=16;
gd.scoreForGrade[3]=20;
gd.scoreForGrade[4]=24;
gd.scoreForGrade[5]=28;
gd.scoreUnit="pts";
gameDataList[26] = gd;
gd = new GameData();
gd.SetLevelName ("Dodge", "the", "Cars");
gd.description="Dodge the cars.";
gd.biggerScoreIsHigher=true;
// A larger result ranks better even though the unit is milliseconds. The thresholds rise by 1000
// from 1000 to 6000, unlike every other "ms" slot, where smaller is better.
gd.scoreForGrade[0]=1000;
gd.scoreForGrade[1]=2000;
gd.scoreForGrade[2]=3000;
gd.scoreForGrade[3]=4000;
gd.scoreForGrade[4]=5000;
gd.scoreForGrade[5]=6000;
gd.scoreUnit="ms";
gameDataList[28] = gd;
gd = new GameData();
// Uses the same name and description keys as slot 16, but this slot counts in "pts", with
// smaller-is-better thresholds from 25 down to 5.
gd.SetLevelName (le.Get("lv_1_to_16_level_name_1"), le.Get("lv_1_to_16_level_name_2"), le.Get("lv_1_to_16_level_name_3"));
gd.description=le.Get("lv_1_to_16_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=25;
gd.scoreForGrade[1]=20;
gd.scoreForGrade[2]=15;
gd.scoreForGrade[3]=11;
gd.scoreForGrade[4]=8;
gd.scoreForGrade[5]=5;
gd.scorePoint=1;
gd.scoreUnit="pts";
gd.turType = TutorialType.Tap;
gd.scoreForArcadeMode[0] = 18;
gd.scoreForArcadeMode[1] = 16;
gd.scoreForArcadeMode[2] = 14;
gd.scoreForArcadeMode[3] = 12;
gd.scoreForArcadeMode[4] = 10;
gd.scoreForArcadeMode[5] = 8;
gameDataList[34] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Cockroach_level_name_1"), le.Get("lv_Cockroach_level_name_2"), le.Get("lv_Cockroach_level_name_3"));
gd.description=le.Get("lv_Cockroach_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=1300;
gd.scoreForGrade[1]=1200;
gd.scoreForGrade[2]=1100;
gd.scoreForGrade[3]=1000;
gd.scoreForGrade[4]=900;
gd.scoreForGrade[5]=800;
// scorePoint 0 is set on the millisecond entries at slots 8, 18, 15, 33, 7 and 17. The other "ms"
// entries leave it unset.
gd.scorePoint=0;
gd.scoreUnit="ms";
gd.turType = TutorialType.Mutil;
gd.scoreForArcadeMode[0] = 1150;
gd.scoreForArcadeMode[1] = 1100;
gd.scoreForArcadeMode[2] = 1050;
gd.scoreForArcadeMode[3] = 1000;
gd.scoreForArcadeMode[4] = 950;
gd.scoreForArcadeMode[5] = 900;
gameDataList[8] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Color_level_name_1"), le.Get("lv_Color_level_name_2"), le.Get("lv_Color_level_name_3"));
gd.description=le.Get("lv_Color_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=700;
gd.scoreForGrade[1]=650;
gd.scoreForGrade[2]=600;
gd.scoreForGrade[3]=550;
gd.scoreForGrade[4]=500;
gd.scoreForGrade[5]=450;
gd.scorePoint=0;
gd.scoreUnit="ms";
gd.scoreForArcadeMode[0] = 700;
gd.scoreForArcadeMode[1] = 670;
gd.scoreForArcadeMode[2] = 640;
gd.scoreForArcadeMode[3] = 610;
gd.scoreForArcadeMode[4] = 580;
gd.scoreForArcadeMode[5] = 550;
// Color sets no turType, so slot 18 keeps the GameData default. Slots 4, 2, 19, 33, 7, 5, 11, 23,
// 3 and 38 also skip it.
gameDataList[18] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Cups_level_name_1"), le.Get("lv_Cups_level_name_2"), le.Get("lv_Cups_level_name_3"));
gd.description=le.Get("lv_Cups_desc");
gd.biggerScoreIsHigher=true;
// Grade steps here are uneven (5, 7, 9, then 10, 11, 12), while arcade rises by 1 from 7 to 12.
// The two tables differ only at indices 0 and 1.
gd.scoreForGrade[0]=5;
gd.scoreForGrade[1]=7;
gd.scoreForGrade[2]=9;
gd.scoreForGrade[3]=10;
gd.scoreForGrade[4]=11;
gd.scoreForGrade[5]=12;
gd.scoreUnit="pts";
gd.scoreForArcadeMode[0] = 7;
gd.scoreForArcadeMode[1] = 8;
gd.scoreForArcadeMode[2] = 9;
gd.scoreForArcadeMode[3] = 10;
gd.scoreForArcadeMode[4] = 11;
gd.scoreForArcadeMode[5] = 12;
gameDataList[4] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_DaMo_level_name_1"), le.Get("lv_DaMo_level_name_2"), le.Get("lv_DaMo_level_name_3"));
gd.description=le.Get("lv_DaMo_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=18;
gd.scoreForGrade[1]=16;
gd.scoreForGrade[2]=14;
gd.scoreForGrade[3]=12;
gd.scoreForGrade[4]=10;
gd.scoreForGrade[5]=8;
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.scoreForArcadeMode[0] = 14;
gd.scoreForArcadeMode[1] = 13;
gd.scoreForArcadeMode[2] = 12;
gd.scoreForArcadeMode[3] = 11;
gd.scoreForArcadeMode[4] = 10;
gd.scoreForArcadeMode[5] = 9;
gameDataList[2] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Dice_level_name_1"), le.Get("lv_Dice_level_name_2"), le.Get("lv_Dice_level_name_3"));
gd.description=le.Get("lv_Dice_desc");
gd.biggerScoreIsHigher=false;
// Grade thresholds drop by 500, then 400, then 100 per step (2000, 1500, 1100, 1000, 900, 800).
// Arcade drops a steady 100 from 1200 to 700.
gd.scoreForGrade[0]=2000;
gd.scoreForGrade[1]=1500;
gd.scoreForGrade[2]=1100;
gd.scoreForGrade[3]=1000;
gd.scoreForGrade[4]=900;
gd.scoreForGrade[5]=800;
gd.scoreUnit="ms";
gd.scoreForArcadeMode[0] = 1200;
gd.scoreForArcadeMode[1] = 1100;
gd.scoreForArcadeMode[2] = 1000;
gd.scoreForArcadeMode[3] = 900;
gd.scoreForArcadeMode[4] = 800;
gd.scoreForArcadeMode[5] = 700;
gameDataList[19] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Emoji_level_name_1"), le.Get("lv_Emoji_level_name_2"), le.Get("lv_Emoji_level_name_3"));
gd.description=le.Get("lv_Emoji_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=700;
gd.scoreForGrade[1]=650;
gd.scoreForGrade[2]=600;
gd.scoreForGrade[3]=550;
gd.scoreForGrade[4]=500;
gd.scoreForGrade[5]=450;
gd.scorePoint=0;
gd.scoreUnit="ms";
gd.turType = TutorialType.Mutil;
gd.scoreForArcadeMode[0] = 650;
gd.scoreForArcadeMode[1] = 630;
gd.scoreForArcadeMode[2] = 610;
gd.scoreForArcadeMode[3] = 590;
gd.scoreForArcadeMode[4] = 570;
gd.scoreForArcadeMode[5] = 550;
gameDataList[15] = gd;
gd = new GameData();
gd.SetLevelName ("Check", "your", "Eyes");
gd.description="Press the right direction.";
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=4500;
gd.scoreForGrade[1]=4000;
gd.scoreForGrade[2]=3500;
gd.scoreForGrade[3]=3000;
gd.scoreForGrade[4]=2500;
gd.scoreForGrade[5]=2000;
gd.scoreUnit="ms";
gameDataList[30] = gd;
gd = new GameData();
// Grade thresholds jump by 30 between index 2 and 3 (120 to 150) but by 10 elsewhere. Arcade rises
// evenly by 10 from 105 to 155.
gd.SetLevelName (le.Get("lv_F5_level_name_1"), le.Get("lv_F5_level_name_2"), le.Get("lv_F5_level_name_3"));
gd.description=le.Get("lv_F5_desc");
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=100;
gd.scoreForGrade[1]=110;
gd.scoreForGrade[2]=120;
gd.scoreForGrade[3]=150;
gd.scoreForGrade[4]=160;
gd.scoreForGrade[5]=170;
gd.scoreUnit="pts";
gd.turType = TutorialType.Mutil;
gd.scoreForArcadeMode[0] = 105;
gd.scoreForArcadeMode[1] = 115;
gd.scoreForArcadeMode[2] = 125;
gd.scoreForArcadeMode[3] = 135;
gd.scoreForArcadeMode[4] = 145;
gd.scoreForArcadeMode[5] = 155;
gameDataList[12] = gd;
gd = new GameData();
// Second use of the Balance keys, at slot 36: smaller is better, in seconds, falling by 5 from 50
// to 25.
gd.SetLevelName (le.Get("lv_Balance_level_name_1"), le.Get("lv_Balance_level_name_2"), le.Get("lv_Balance_level_name_3"));
gd.description=le.Get("lv_Balance_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=50;
gd.scoreForGrade[1]=45;
gd.scoreForGrade[2]=40;
gd.scoreForGrade[3]=35;
gd.scoreForGrade[4]=30;
gd.scoreForGrade[5]=25;
gd.scorePoint = 1;
gd.scoreUnit="s";
gd.turType = TutorialType.Tap;
gd.scoreForArcadeMode[0] = 45;
gd.scoreForArcadeMode[1] = 42;
gd.scoreForArcadeMode[2] = 39;
gd.scoreForArcadeMode[3] = 36;
gd.scoreForArcadeMode[4] = 33;
gd.scoreForArcadeMode[5] = 30;
gameDataList[36] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_FishBall_level_name_1"), le.Get("lv_FishBall_level_name_2"), le.Get("lv_FishBall_level_name_3"));
gd.description=le.Get("lv_FishBall_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=25;
gd.scoreForGrade[1]=22;
gd.scoreForGrade[2]=19;
gd.scoreForGrade[3]=16;
gd.scoreForGrade[4]=13;
gd.scoreForGrade[5]=10;
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.turType = TutorialType.Mutil;
// Arcade thresholds fall by 1.5 from 24 to 16.5. The whole values are int literals converted
// implicitly to float.
gd.scoreForArcadeMode[0] = 24;
gd.scoreForArcadeMode[1] = 22.5f;
gd.scoreForArcadeMode[2] = 21;
gd.scoreForArcadeMode[3] = 19.5f;
gd.scoreForArcadeMode[4] = 18;
gd.scoreForArcadeMode[5] = 16.5f;
gameDataList[21] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Football_level_name_1"), le.Get("lv_Football_level_name_2"), le.Get("lv_Football_level_name_3"));
gd.description=le.Get("lv_Football_desc");
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=15;
gd.scoreForGrade[1]=30;
gd.scoreForGrade[2]=60;
gd.scoreForGrade[3]=80;
gd.scoreForGrade[4]=100;
gd.scoreForGrade[5]=120;
gd.scoreUnit="pts";
// TutorialType.None is assigned explicitly here, as on slots 17 and 9, whereas other entries skip
// the turType assignment entirely.
gd.turType = TutorialType.None;
gd.scoreForArcadeMode[0] = 20;
gd.scoreForArcadeMode[1] = 30;
gd.scoreForArcadeMode[2] = 40;
gd.scoreForArcadeMode[3] = 50;
gd.scoreForArcadeMode[4] = 60;
gd.scoreForArcadeMode[5] = 70;
gameDataList[1] = gd;
gd = new GameData();
// The GlimpseMan keys fill both slot 33 and slot 7, with separate millisecond thresholds. Here the
// grade steps are 200, except for the 400 step from 2800 to 2400.
gd.SetLevelName (le.Get("lv_GlimpseMan_level_name_1"), le.Get("lv_GlimpseMan_level_name_2"), le.Get("lv_GlimpseMan_level_name_3"));
gd.description=le.Get("lv_GlimpseMan_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=3400;
gd.scoreForGrade[1]=3200;
gd.scoreForGrade[2]=3000;
gd.scoreForGrade[3]=2800;
gd.scoreForGrade[4]=2400;
gd.scoreForGrade[5]=2200;
gd.scorePoint=0;
gd.scoreUnit="ms";
gd.scoreForArcadeMode[0] = 3200;
gd.scoreForArcadeMode[1] = 3100;
gd.scoreForArcadeMode[2] = 3000;
gd.scoreForArcadeMode[3] = 2900;
gd.scoreForArcadeMode[4] = 2800;
gd.scoreForArcadeMode[5] = 2700;
gameDataList[33] = gd;
gd = new GameData();
// Same text as slot 33, but with a much lower range: grades fall from 1000 to 450 and arcade from
// 950 to 700.
gd.SetLevelName (le.Get("lv_GlimpseMan_level_name_1"), le.Get("lv_GlimpseMan_level_name_2"), le.Get("lv_GlimpseMan_level_name_3"));
gd.description=le.Get("lv_GlimpseMan_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=1000;
gd.scoreForGrade[1]=850;
gd.scoreForGrade[2]=750;
gd.scoreForGrade[3]=650;
gd.scoreForGrade[4]=550;
gd.scoreForGrade[5]=450;
gd.scorePoint=0;
gd.scoreUnit="ms";
gd.scoreForArcadeMode[0] = 950;
gd.scoreForArcadeMode[1] = 900;
gd.scoreForArcadeMode[2] = 850;
gd.scoreForArcadeMode[3] = 800;
gd.scoreForArcadeMode[4] = 750;
gd.scoreForArcadeMode[5] = 700;
gameDataList[7] = gd;
gd = new GameData();
// The literal name is split into three parts because SetLevelName takes three strings in every
// block.
gd.SetLevelName ("Ham", "Bur", "Ger");
gd.description="Make the right hamburger followed the order.";
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=2000;
gd.scoreForGrade[1]=1800;
gd.scoreForGrade[2]=1600;
gd.scoreForGrade[3]=1400;
gd.scoreForGrade[4]=1200;
gd.scoreForGrade[5]=1000;
gd.scoreUnit="ms";
gameDataList[31] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_HoldButton_level_name_1"), le.Get("lv_HoldButton_level_name_2"), le.Get("lv_HoldButton_level_name_3"));
gd.description=le.Get("lv_HoldButton_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=1000;
gd.scoreForGrade[1]=880;
gd.scoreForGrade[2]=760;
gd.scoreForGrade[3]=640;
gd.scoreForGrade[4]=520;
gd.scoreForGrade[5]=400;
gd.scorePoint=0;
gd.scoreUnit="ms";
gd.turType = TutorialType.None;
gd.scoreForArcadeMode[0] = 700;
gd.scoreForArcadeMode[1] = 650;
gd.scoreForArcadeMode[2] = 600;
gd.scoreForArcadeMode[3] = 550;
gd.scoreForArcadeMode[4] = 500;
gd.scoreForArcadeMode[5] = 450;
gameDataList[17] = gd;
gd = new GameData();
gd.SetLevelName ("Jump", "Jump", "Jump");
gd.description="Press the right foot/feed.";
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=1600;
gd.scoreForGrade[1]=1400;
gd.scoreForGrade[2]=1200;
gd.scoreForGrade[3]=1000;
gd.scoreForGrade[4]=800;
gd.scoreForGrade[5]=600;
gd.scoreUnit="ms";
gameDataList[29] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Math_level_name_1"), le.Get("lv_Math_level_name_2"), le.Get("lv_Math_level_name_3"));
gd.description=le.Get("lv_Math_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=10;
gd.scoreForGrade[1]=9;
gd.scoreForGrade[2]=8;
gd.scoreForGrade[3]=7.5f;
gd.scoreForGrade[4]=7;
gd.scoreForGrade[5]=6.5f;
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.scoreForArcadeMode[0] = 9.5f;
gd.scoreForArcadeMode[1] = 9;
gd.scoreForArcadeMode[2] = 8.5f;
gd.scoreForArcadeMode[3] = 8;
gd.scoreForArcadeMode[4] = 7.5f;
gd.scoreForArcadeMode[5] = 7;
gameDataList[5] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Monalisa_level_name_1"), le.Get("lv_Monalisa_level_name_2"), le.Get("lv_Monalisa_level_name_3"));
gd.description=le.Get("lv_Monalisa_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=25;
gd.scoreForGrade[1]=20;
gd.scoreForGrade[2]=18;
gd.scoreForGrade[3]=16;
gd.scoreForGrade[4]=14;
gd.scoreForGrade[5]=12;
gd.scorePoint = 2;
gd.scoreUnit="s";
// TutorialType.Finish is used on slots 14 and 6 only.
gd.turType = TutorialType.Finish;
gd.scoreForArcadeMode[0] = 20;
gd.scoreForArcadeMode[1] = 19;
gd.scoreForArcadeMode[2] = 18;
gd.scoreForArcadeMode[3] = 17;
gd.scoreForArcadeMode[4] = 16;
gd.scoreForArcadeMode[5] = 15;
gameDataList[14] = gd;
gd = new GameData();
gd.SetLevelName ("Tap", "the", "Tap");
gd.description="Press the button followed the images.";
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=50;
gd.scoreForGrade[1]=60;
gd.scoreForGrade[2]=70;
gd.scoreForGrade[3]=80;
gd.scoreForGrade[4]=90;
gd.scoreForGrade[5]=100;
gd.scoreUnit="pts";
gameDataList[32] = gd;
gd = new GameData();
// Third use of the Balance keys, at slot 35: smaller is better, in seconds, falling by 3 from 37
// to 22.
gd.SetLevelName (le.Get("lv_Balance_level_name_1"), le.Get("lv_Balance_level_name_2"), le.Get("lv_Balance_level_name_3"));
gd.description=le.Get("lv_Balance_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=37;
gd.scoreForGrade[1]=34;
gd.scoreForGrade[2]=31;
gd.scoreForGrade[3]=28;
gd.scoreForGrade[4]=25;
gd.scoreForGrade[5]=22;
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.turType = TutorialType.Tap;
gd.scoreForArcadeMode[0] = 32;
gd.scoreForArcadeMode[1] = 30;
gd.scoreForArcadeMode[2] = 28;
gd.scoreForArcadeMode[3] = 26;
gd.scoreForArcadeMode[4] = 24;
gd.scoreForArcadeMode[5] = 22;
gameDataList[35] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Nose_level_name_1"), le.Get("lv_Nose_level_name_2"), le.Get("lv_Nose_level_name_3"));
gd.description=le.Get("lv_Nose_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=10;
gd.scoreForGrade[1]=9;
gd.scoreForGrade[2]=8;
gd.scoreForGrade[3]=7;
gd.scoreForGrade[4]=6;
gd.scoreForGrade[5]=5;
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.turType = TutorialType.Finish;
gd.scoreForArcadeMode[0] = 9.0f;
gd.scoreForArcadeMode[1] = 8.5f;
gd.scoreForArcadeMode[2] = 8.0f;
gd.scoreForArcadeMode[3] = 7.5f;
gd.scoreForArcadeMode[4] = 7.0f;
gd.scoreForArcadeMode[5] = 6.5f;
gameDataList[6] = gd;
gd = new GameData();
// Slot 38 repeats slot 4's keys and every threshold, but as a separate object, so editing one
// block leaves the other slot unchanged.
gd.SetLevelName ( le.Get("lv_Cups_level_name_1"), le.Get("lv_Cups_level_name_2"), le.Get("lv_Cups_level_name_3"));
gd.description=le.Get("lv_Cups_desc");
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=5;
gd.scoreForGrade[1]=7;
gd.scoreForGrade[2]=9;
gd.scoreForGrade[3]=10;
gd.scoreForGrade[4]=11;
gd.scoreForGrade[5]=12;
gd.scoreUnit="pts";
gd.scoreForArcadeMode[0] = 7;
gd.scoreForArcadeMode[1] = 8;
gd.scoreForArcadeMode[2] = 9;
gd.scoreForArcadeMode[3] = 10;
gd.scoreForArcadeMode[4] = 11;
gd.scoreForArcadeMode[5] = 12;
gameDataList[38] = gd;
gd = new GameData();
gd.SetLevelName ("Push", "+", "Up");
// The "8 secs" in the description is fixed text only; nothing in this table sets a duration.
gd.description="Do many many pushup in 8 secs.";
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=40;
gd.scoreForGrade[1]=50;
gd.scoreForGrade[2]=60;
gd.scoreForGrade[3]=70;
gd.scoreForGrade[4]=80;
gd.scoreForGrade[5]=90;
gd.scoreUnit="pts";
gameDataList[24] = gd;
gd = new GameData();
gd.SetLevelName ("Stick", "the", "Sausage");
gd.description="Stick many many sausages.";
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=5;
gd.scoreForGrade[1]=8;
gd.scoreForGrade[2]=9;
gd.scoreForGrade[3]=10;
gd.scoreForGrade[4]=12;
gd.scoreForGrade[5]=15;
gd.scoreUnit="pts";
gameDataList[27] = gd;
gd = new GameData();
gd.SetLevelName ("Calculate", "the", "Money");
gd.description="Remember and calculate the right money.";
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=1500;
gd.scoreForGrade[1]=1200;
gd.scoreForGrade[2]=1000;
gd.scoreForGrade[3]=700;
gd.scoreForGrade[4]=500;
gd.scoreForGrade[5]=300;
gd.scoreUnit="ms";
gameDataList[25] = gd;
gd = new GameData();
// Smaller is better, in milliseconds. Grades fall by 200 from 2200 to 1200 and arcade by 100 from
// 2000 to 1500. No scorePoint is set.
gd.SetLevelName (le.Get("lv_ShootCan_level_name_1"), le.Get("lv_ShootCan_level_name_2"), le.Get("lv_ShootCan_level_name_3"));
gd.description=le.Get("lv_ShootCan_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=2200;
gd.scoreForGrade[1]=2000;
gd.scoreForGrade[2]=1800;
gd.scoreForGrade[3]=1600;
gd.scoreForGrade[4]=1400;
gd.scoreForGrade[5]=1200;
gd.scoreUnit="ms";
gd.turType = TutorialType.Mutil;
gd.scoreForArcadeMode[0] = 2000;
gd.scoreForArcadeMode[1] = 1900;
gd.scoreForArcadeMode[2] = 1800;
gd.scoreForArcadeMode[3] = 1700;
gd.scoreForArcadeMode[4] = 1600;
gd.scoreForArcadeMode[5] = 1500;
gameDataList[20] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_ShotZombie_level_name_1"), le.Get("lv_ShotZombie_level_name_2"), le.Get("lv_ShotZombie_level_name_3"));
gd.description=le.Get("lv_ShotZombie_desc");
gd.biggerScoreIsHigher=true;
gd.scoreForGrade[0]=60;
gd.scoreForGrade[1]=70;
gd.scoreForGrade[2]=75;
gd.scoreForGrade[3]=80;
gd.scoreForGrade[4]=85;
gd.scoreForGrade[5]=90;
gd.scoreUnit="pts";
gd.scoreForArcadeMode[0] = 65;
gd.scoreForArcadeMode[1] = 68;
gd.scoreForArcadeMode[2] = 71;
gd.scoreForArcadeMode[3] = 74;
gd.scoreForArcadeMode[4] = 77;
gd.scoreForArcadeMode[5] = 80;
gameDataList[3] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Sushi_level_name_1"), le.Get("lv_Sushi_level_name_2"), le.Get("lv_Sushi_level_name_3"));
gd.description=le.Get("lv_Sushi_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=13;
// Grade thresholds fall by 1.5 first and then by 0.5 (13, 11.5, 11, 10.5, 10, 9.5). Arcade falls
// evenly by 0.5 from 12.5 to 10.
gd.scoreForGrade[1]=11.5f;
gd.scoreForGrade[2]=11;
gd.scoreForGrade[3]=10.5f;
gd.scoreForGrade[4]=10;
gd.scoreForGrade[5]=9.5f;
gd.scorePoint=2;
gd.scoreUnit="s";
gd.scoreForArcadeMode[0] = 12.5f;
gd.scoreForArcadeMode[1] = 12;
gd.scoreForArcadeMode[2] = 11.5f;
gd.scoreForArcadeMode[3] = 11;
gd.scoreForArcadeMode[4] = 10.5f;
gd.scoreForArcadeMode[5] = 10;
gameDataList[11] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Tissue_level_name_1"), le.Get("lv_Tissue_level_name_2"), le.Get("lv_Tissue_level_name_3"));
gd.description=le.Get("lv_Tissue_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=18;
gd.scoreForGrade[1]=16;
gd.scoreForGrade[2]=14;
gd.scoreForGrade[3]=12;
gd.scoreForGrade[4]=10;
gd.scoreForGrade[5]=8;
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.scoreForArcadeMode[0] = 17;
gd.scoreForArcadeMode[1] = 16;
gd.scoreForArcadeMode[2] = 15;
gd.scoreForArcadeMode[3] = 14;
gd.scoreForArcadeMode[4] = 13;
gd.scoreForArcadeMode[5] = 12;
gameDataList[23] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_Vegetable_level_name_1"), le.Get("lv_Vegetable_level_name_2"), le.Get("lv_Vegetable_level_name_3"));
gd.description=le.Get("lv_Vegetable_desc");
gd.biggerScoreIsHigher=false;
gd.scoreForGrade[0]=13;
gd.scoreForGrade[1]=12;
gd.scoreForGrade[2]=11;
gd.scoreForGrade[3]=10;
gd.scoreForGrade[4]=8.8f;
gd.scoreForGrade[5]=8;
gd.scorePoint = 2;
gd.scoreUnit="s";
gd.turType = TutorialType.None;
gd.scoreForArcadeMode[0] = 12.5f;
gd.scoreForArcadeMode[1] = 12;
gd.scoreForArcadeMode[2] = 11.5f;
gd.scoreForArcadeMode[3] = 11;
gd.scoreForArcadeMode[4] = 10.5f;
gd.scoreForArcadeMode[5] = 10;
gameDataList[9] = gd;
gd = new GameData();
gd.SetLevelName (le.Get("lv_WhackAMole_level_name_1"), le.Get("lv_WhackAMole_level_name_2"), le.Get("lv_WhackAMole_level_name_3"));
gd.description=le.Get("lv_WhackAMole_desc");
gd.biggerScoreIsHigher=true;
// Grade steps are 8, 9, then 2 (7, 15, 24, 26, 28, 30). Arcade runs from 25 to 50 in steps of 5,
// so arcade index 0 (25) is already above grade index 2 (24).
gd.scoreForGrade[0]=7;
gd.scoreForGrade[1]=15;
gd.scoreForGrade[2]=24;
gd.scoreForGrade[3]=26;
gd.scoreForGrade[4]=28;
gd.scoreForGrade[5]=30;
gd.scoreUnit="pts";
gd.scoreForArcadeMode[0] = 25;
gd.scoreForArcadeMode[1] = 30;
gd.scoreForArcadeMode[2] = 35;
gd.scoreForArcadeMode[3] = 40;
gd.scoreForArcadeMode[4] = 45;
gd.scoreForArcadeMode[5] = 50;
// The last block fills slot 0. After it every index from 0 through 38 holds a GameData, and the
// method ends without any further check of the array.
gameDataList[0] = gd;
}
}
