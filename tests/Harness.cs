using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// One run of the program as the host starts it: a fresh save folder (or the one given, for a
	/// restart), the game's singletons cleared, one shared server stand-in, and the scene built by
	/// the host's builder. Commands go through the host's own interpreter.
	/// </summary>
	public sealed class Run : IDisposable
	{
		static readonly GameServer.GameServer server = GameServer.GameServer.Start();
		public readonly Host.Program Host = new Host.Program();
		public readonly string DataDir;
		public static GameServer.GameServer Server { get { return server; } }

		/// <summary>ownServer: a server stand-in of the test's own, for records no other test sees.</summary>
		public Run(string scene = "MainMenu", string dataDir = null, GameServer.GameServer ownServer = null)
		{
			DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test").FullName;
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			Engine.Reset();
			foreach (Type t in typeof(GameBase).Assembly.GetTypes())
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly && f.FieldType == t && !t.IsValueType) f.SetValue(null, null);
			Prime31.GoogleIAB.reset();
			GoogleMobileAds.Api.BannerView.ResetRecords();
			GoogleMobileAds.Api.InterstitialAd.ResetRecords();
			UnityEngine.Random.InitState(1);
			Host.Start(scene, ownServer ?? server);
		}

		/// <summary>Runs host commands, one a line; returns what they printed.</summary>
		public string Do(params string[] lines)
		{
			return string.Concat(lines.Select(l => Host.Execute(l)));
		}

		public T Find<T>(string name = null) where T : Component
		{
			return Engine.All().Where(g => g.activeInHierarchy && (name == null || g.name == name))
				.SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
		}

		public void Dispose() { Engine.Reset(); }
	}
}
