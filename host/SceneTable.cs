using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes, which are not written: each scene's root scripts and named objects ("Name:Type",
	/// "-" at the end for one that starts inactive), the array counts that the code implies, the
	/// placeholders that start inactive, placeholder positions that the code hit-tests, and the
	/// fields that hold prefabs. Keys are "Class.field", with "[i]" for one array element.
	/// </summary>
	public static class SceneTable
	{
		public class Scene
		{
			public string[] Roots;
			public Scene(params string[] roots) { Roots = roots; }
		}

		static Scene Game(string gameClass)
		{
			return new Scene(gameClass, "GameCommonController", "GameDialogsController", "Audio:AudioSource");
		}

		public static readonly Dictionary<string, Scene> Scenes = new Dictionary<string, Scene>
		{
			{ "MainMenu", new Scene("GUIMainMenu", "GUISettings-", "GUIShop-", "GUIGlobalLeaderBoard-",
				"MainController", "FacebookController", "SinaWeiboController", "GoogleIABEventListener:Prime31.GoogleIABEventListener", "Audio:AudioSource") },
			{ "UI_GameSelection", new Scene("SceneSelectionController", "GUIStageSelection-", "GUIStageName-", "GUIStageDescription-", "GUIArcade-", "Audio:AudioSource") },
			{ "UI_GameResult", new Scene("GUIResult", "GUIResultLeaderboard-", "FacebookController", "GoogleIABEventListener:Prime31.GoogleIABEventListener", "Audio:AudioSource") },
			{ "GameWhackAMole", Game("GameWhackAMole") },
			{ "GameFootball", Game("GameFootball") },
			{ "GameDaMo", Game("GameDaMo") },
			{ "GameShotZombie", Game("GameShotZombie") },
			{ "GameCups", Game("GameCups") },
			{ "GameMath", Game("GameMath") },
			{ "GameNose", Game("GameNose") },
			{ "GameGlimpseMan", Game("GameGlimpseMan") },
			{ "GameCockroach", Game("GameCockroach") },
			{ "GameVegetable", Game("GameVegetable") },
			{ "GameBalance", Game("GameBalance") },
			{ "GameSushi", Game("GameSushi") },
			{ "GameF5", Game("GameF5") },
			{ "GameBombBurning", Game("GameBombBurning") },
			{ "GameMonalisa", Game("GameMonalisa") },
			{ "GameEmoji", Game("GameEmoji") },
			{ "GameHoldButton", Game("GameHoldButton") },
			{ "GameColor", Game("GameColor") },
			{ "GameDice", Game("GameDice") },
			{ "GameShootCan", Game("GameShootCan") },
			{ "GameFishBall", Game("GameFishBall") },
			{ "GameBattery", Game("GameBattery") },
			{ "GameTissue", Game("GameTissue") },
			{ "GamePushup", Game("GamePushup") },
			{ "GameSaveMoney", Game("GameSaveMoney") },
			{ "GameSausageStick_2", Game("GameSausage_Stick") },
			{ "GameHopscotch", Game("GameHopscotch") },
			{ "GameEyetest", Game("GameEyetest") },
			{ "GameHamburger", Game("GameHamburger") },
			{ "GameMusicTap", Game("GameMusic_Tap") },
			{ "GameGhostLeg", Game("GameGhostLeg") },
			{ "GameClock12", Game("GameClock12") },
			{ "GameNeurasthenia", Game("GameNeurasthenia") },
			{ "GameFindDifferences", Game("GameFindDifferences") },
			{ "GameBoxClear", Game("GameBoxClear") },
			{ "GamePiano", Game("GamePiano") },
		};

		public static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
		{
		};

		public static readonly HashSet<string> Inactive = new HashSet<string>
		{
			"GameDialogsController.dialogOut", "GameDialogsController.dialogPause", "GameDialogsController.guiResultCalculating",
			"GameDialogsController.guiLoading", "GameDialogsController.imgGo", "GameDialogsController.imgTimesUp", "GameDialogsController.scoreObj",
			"GUIMainMenu.guiLoading",
		};

		public static readonly Dictionary<string, Vector3> Positions = new Dictionary<string, Vector3>
		{
		};

		public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>
		{
		};

		static readonly HashSet<string> Assets = new HashSet<string>
		{
		};

		public static string KeyFor(Type owner, string field)
		{
			for (Type t = owner; t != null; t = t.BaseType)
				if (t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null)
					return t.Name + "." + field;
			return owner.Name + "." + field;
		}

		public static int CountFor(string key)
		{
			int n;
			return Counts.TryGetValue(key, out n) ? n : 0;
		}

		/// <summary>Prefab fields: named so, or listed.</summary>
		public static bool IsAsset(string key, string name)
		{
			string field = key.Substring(key.IndexOf('.') + 1).ToLowerInvariant();
			return field.Contains("prefab") || field.Contains("perfab") || Assets.Contains(key);
		}
	}
}
