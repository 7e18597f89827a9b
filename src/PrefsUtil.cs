/*
 * Wraps ES2 storage behind short string tags. GetPath turns each tag into a path, values are
 * written with ES2.Save, and they are read back with ES2.Exists followed by a typed ES2.Load or
 * ES2.LoadArray. The public constants are the tags the rest of the game passes in. A value written
 * with encryption true is stored at a different path from one written without it, so a read finds
 * it only if it passes the same flag.
 */
using UnityEngine;

public static class PrefsUtil
{
	/// <summary>
	/// Each tag is appended to pathPrefix by GetPath, so two constants sharing a value would read
	/// and write the same stored entry.
	/// </summary>
	public const string HasCommented = "com";
	public const string GotSTimes = "gst";
	public const string IsMusicOn = "imo";
	public const string IsSoundEffectOn = "iso";
	public const string MusicVolume = "msv";
	public const string SoundEffectVolume = "sev";
	public const string Language = "lan";

	public const string RegisteredDevice = "red";
	public const string PlayerID = "pdd";
	public const string PlayerIDOld = "pdo";
	public const string ScoreAllGrade = "sag";
	public const string ScoreAllPoint = "sap";
	public const string ScoreAllUnit = "sau";

	public const string IsPlayed = "ipl";
	public const string IsRoomLock = "irl";
	public const string IsShowedReplayTutorial = "isr";
	public const string TimesForInstantReplay = "tir";

	// In-Game Shop
	public const string Cheats = "chs";
	public const string Coins = "cns";
	public const string UnlockAll = "ula";
	public const string DisplayAds = "dsa";

	public const string IsArcadeOpen = "iao";
	public const string ArcadeRetryChance = "arc";
	public const string CurrentArcadeStage = "cas";
	public const string ArcadeChoseStage = "acs";
	public const string IsClearedStage = "ics";
	public const string ClearedStage = "cds";
	public const string ArcadeScoreAllGrade = "asg";
	public const string BestStageLevel = "bsl";

	public const string FacebookID = "fbi";
	public const string SinaWeiboID = "swi";
	public const string SinaWeiboImageUrl = "swu";
	public const string HasGot200Coins = "isc";
	public const string ReceivedLocalNotificationCount = "rnc";
	public const string MixPanelTokenId = "mxt";

	/// <summary>
	/// Shared start of every storage path; GetPath and HasKey both prepend it.
	/// </summary>
	private static string pathPrefix = "data?tag=";

	/// <summary>
	/// Tag "cns" with encryption gives "data?tag=cns&amp;encrypt=true", and without it gives
	/// "data?tag=cns".
	/// </summary>
	private static string GetPath(string tag, bool encryption)
	{
		tag = pathPrefix + tag;
		if (encryption)
		{
			tag += "&encrypt=true";
		}

		return tag;
	}

	/// <summary>
	/// Passes the value straight to ES2.Save; the typed array savers below do the same with a typed
	/// array.
	/// </summary>
	public static void SaveValue (string tag, object valueToSave, bool encryption = false)
	{
		ES2.Save (valueToSave, GetPath(tag, encryption));
	}

	public static void SaveIntegerArray(string tag, int[] valueToSave, bool encryption = false)
	{
		ES2.Save (valueToSave, GetPath(tag, encryption));
	}

	public static void SaveFloatArray(string tag, float[] valueToSave, bool encryption = false)
	{
		ES2.Save (valueToSave, GetPath(tag, encryption));
	}

	public static void SaveStringArray(string tag, string[] valueToSave, bool encryption = false)
	{
		ES2.Save (valueToSave, GetPath(tag, encryption));
	}

	public static void SaveBoolArray(string tag, bool[] valueToSave, bool encryption = false)
	{
		ES2.Save (valueToSave, GetPath(tag, encryption));
	}

	/// <summary>
	/// Returns defaultValue when nothing exists at the path; the encryption flag must match the one
	/// used when saving, or the path differs and the default comes back.
	/// </summary>
	public static int GetInt (string tag, int defaultValue = 0, bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.Load<int> (path);
		}

		return defaultValue;
	}

	/// <summary>
	/// The array getters return null rather than an empty array when nothing is stored, so callers
	/// must check for null.
	/// </summary>
	public static int[] GetIntArray (string tag, bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.LoadArray<int> (path);
		}

		return null;
	}

	public static float[] GetFloatArray (string tag, bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.LoadArray<float> (path);
		}
		
		return null;
	}

	public static string[] GetStringArray (string tag, bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.LoadArray<string> (path);
		}
		
		return null;
	}

	public static bool[] GetBoolArray (string tag, bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.LoadArray<bool> (path);
		}
		
		return null;
	}

	public static bool GetBool (string tag, bool defaultValue = false, bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.Load<bool> (path);
		}
		
		return defaultValue;
	}

	public static string GetString (string tag, string defaultValue = "", bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.Load<string> (path);
		}
		
		return defaultValue;
	}

	public static float GetFloat (string tag, float defaultValue = 0, bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.Load<float> (path);
		}
		
		return defaultValue;
	}

	public static long GetLong (string tag, long defaultValue = 0, bool encryption = false)
	{
		string path = GetPath (tag, encryption);
		if (ES2.Exists (path))
		{
			return ES2.Load<long> (path);
		}
		
		return defaultValue;
	}

	/// <summary>
	/// Builds the path without GetPath, so it never adds the encrypt suffix and only finds values
	/// saved with encryption false.
	/// </summary>
	public static bool HasKey (string tag)
	{
		tag = pathPrefix + tag;
		return ES2.Exists (tag);
	}
}
