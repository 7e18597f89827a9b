/*
 * Shared Play helpers plus tests of the flow common to game scenes: ready-go, timer, pause dialog,
 * replays counted in "tir", fail dialog, grading and opening the next game. Play polls the host
 * frame by frame and reads results from pref arrays indexed by level; locks are read at the level
 * found at a position in gameList. Each test starts a Run directly in a game scene. The two-run
 * theory shares one data directory, so a value saved in the first run is read by the second.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Plays a game scene frame by frame and reads what the player keeps.</summary>
	internal static class Play
	{
		/// <summary>Plays single frames until the condition holds or the seconds run out.</summary>
		public static bool Until(Run run, Func<bool> done, float seconds = 30f)
		{
			// At most seconds × 60 steps of 0.016 s, followed by one final check.
			for (int i = 0; i < seconds * 60 && !done(); i++) run.Do("wait 0.016");
			return done();
		}

		public static bool Result(Run run) { return Until(run, () => Engine.CurrentScene == "UI_GameResult"); }

		public static bool Active(Run run, string name) { return run.Find<Transform>(name) != null; }

		public static string Text(Run run, string name) { return run.Find<UILabel>(name).text; }

		public static int Grade(Level level) { return PrefsUtil.GetIntArray("sag", true)[(int)level]; }

		public static float Best(Level level) { return PrefsUtil.GetFloatArray("sap", true)[(int)level]; }

		/// <summary>
		/// Maps a position in gameList to its level, then reads that level's "irl" entry.
		/// </summary>
		public static int Lock(int gameListIndex) { return PrefsUtil.GetIntArray("irl", true)[GameUtil.GetInstance().gameList[gameListIndex]]; }

		/// <summary>GameNose: pulls the hairs, waits, then says done.</summary>
		public static void Nose(Run run, int pulls, float seconds)
		{
			for (int i = 0; i < pulls; i++) run.Do("click GameNose BtnRedClicked");
			// InvariantCulture keeps the decimal point as "0.5" whatever the host culture is.
			run.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture), "click GameNose BtnBlueClicked");
		}
	}

	public class GameFlowTests
	{
		[Fact]
		public void ReadyGoThenPlayEndsGradedOnTheResultPage()
		{
			using (Run run = new Run("GameWhackAMole"))
			{
				run.Do("wait 2.1");
				// The timer still reads "10." at 2.1 s and "09." at 2.3 s, so counting starts
				// about 2 s in, after ready-go.
				Assert.Equal("10.", Play.Text(run, "lblTime1"));
				run.Do("wait 0.2");
				Assert.Equal("09.", Play.Text(run, "lblTime1"));
				Assert.True(GoogleMobileAds.Api.BannerView.IsShowing);
				string[] buttons = { "BtnRedClicked", "BtnGreenClicked", "BtnBlueClicked" };
				Assert.True(Play.Until(run, () =>
				{
					// Each frame clicks the button of any mole raised to y ≥ 20, until imgTimesUp
					// appears; 11 s covers the game.
					for (int i = 0; i < 3; i++)
						if (Play.Active(run, "ImgMole" + i) && run.Find<Transform>("ImgMole" + i).localPosition.y >= 20)
							run.Do("click GameWhackAMole " + buttons[i]);
					return Play.Active(run, "imgTimesUp");
				}, 11f));
				// The hit count is read from lblTimer1. Thirty or more grades S, the best saved
				// equals the hits, and the second game in gameList opens.
				int hits = int.Parse(Play.Text(run, "lblTimer1"));
				Assert.True(hits >= 30, "hits " + hits);
				Assert.True(Play.Result(run));
				Assert.Equal((int)Grade.S, Play.Grade(Level.WhackAMole));
				Assert.Equal(hits, Play.Best(Level.WhackAMole));
				Assert.Equal(0, Play.Lock(1));
			}
		}

		[Fact]
		public void PauseStopsTheTimerAndItsButtonsResumeReplayOrLeave()
		{
			using (Run run = new Run("GameWhackAMole"))
			{
				// A pause press at 1 s, during ready-go, leaves the time scale at 1; the press at
				// 3 s pauses.
				run.Do("wait 1", "click GameCommonController BtnPauseClicked");
				Assert.Equal(1f, Time.timeScale);
				run.Do("wait 2", "click GameCommonController BtnPauseClicked");
				Assert.Equal(0f, Time.timeScale);
				Assert.NotNull(run.Find<DialogPause>());
				// Both timer labels are compared to show that the clock is frozen while paused.
				string shown = Play.Text(run, "lblTime1") + Play.Text(run, "lblTime2");
				run.Do("wait 2");
				Assert.Equal(shown, Play.Text(run, "lblTime1") + Play.Text(run, "lblTime2"));
				run.Do("click GameDialogsController BtnResumeClicked", "wait 1");
				Assert.Equal(1f, Time.timeScale);
				Assert.Null(run.Find<DialogPause>());
				Assert.NotEqual(shown, Play.Text(run, "lblTime1") + Play.Text(run, "lblTime2"));
				// Escape toggles the pause dialog in the same way as the pause button.
				run.Do("key Escape");
				Assert.Equal(0f, Time.timeScale);
				Assert.NotNull(run.Find<DialogPause>());
				run.Do("key Escape");
				Assert.Equal(1f, Time.timeScale);
				Assert.Null(run.Find<DialogPause>());
				run.Do("key Escape", "click dialogPause BtnReplayClicked");
				Assert.Equal(1f, Time.timeScale);
				Assert.Null(run.Find<DialogPause>());
				// A replay from the pause dialog takes one replay, leaving "tir" at 49 of the
				// default, and restarts the timer at "10.".
				Assert.Equal(49, PrefsUtil.GetInt("tir", 0, true));
				Assert.Equal("10.", Play.Text(run, "lblTime1"));
				run.Do("wait 3", "click GameCommonController BtnPauseClicked", "click dialogPause BtnMenuClicked");
				Assert.Equal(1f, Time.timeScale);
				Assert.Equal("UI_GameSelection", Engine.CurrentScene);
			}
		}

		[Fact]
		public void ReplayCostsOneInstantReplayAndStartsAgain()
		{
			using (Run run = new Run("GameWhackAMole"))
			{
				run.Do("wait 5");
				Assert.NotEqual("10.", Play.Text(run, "lblTime1"));
				run.Do("click GameCommonController BtnReplayClicked");
				Assert.Equal(49, PrefsUtil.GetInt("tir", 0, true));
				Assert.Equal("10.", Play.Text(run, "lblTime1"));
				run.Do("wait 2");
				// After a replay, the timer stays at "10." for 2 s of ready-go, then runs.
				Assert.Equal("10.", Play.Text(run, "lblTime1"));
				run.Do("wait 1");
				Assert.NotEqual("10.", Play.Text(run, "lblTime1"));
			}
		}

		[Theory]
		[InlineData("No", "GameWhackAMole")]
		[InlineData("OK", "MainMenu")]
		public void WithNoReplayLeftTheBoxOffersTheShop(string answer, string scene)
		{
			string dir;
			using (Run first = new Run("GameWhackAMole"))
			{
				dir = first.DataDir;
				// Saved in the first run so the second one starts with no replays.
				PrefsUtil.SaveValue("tir", 0, true);
			}
			using (Run run = new Run("GameWhackAMole", dir))
			{
				run.Do("wait 3", "click GameCommonController BtnReplayClicked");
				Assert.Equal("No replays left", NativeDialogs.Instance.Pending.Title);
				Assert.Equal(0f, Time.timeScale);
				Assert.NotNull(run.Find<DialogPause>());
				run.Do("answer " + answer);
				Assert.Equal(scene, Engine.CurrentScene);
				// Both answers leave "tir" at 0; only OK goes to the main menu with isGoingToShop
				// set.
				Assert.Equal(answer == "OK", GameUtil.GetInstance().isGoingToShop);
				Assert.Equal(0, PrefsUtil.GetInt("tir", 0, true));
			}
		}

		[Fact]
		public void FailOpensTheDialogWhoseButtonsReplayAndLeave()
		{
			using (Run run = new Run("GameNose"))
			{
				run.Do("wait 3");
				// Three pulls instead of 37 fail the game.
				Play.Nose(run, 3, 0.5f);
				run.Do("wait 0.6");
				Assert.NotNull(run.Find<DialogOut>());
				Assert.Equal("You pulled 3 hairs, not 37!", Play.Text(run, "lblInstantFailMessage"));
				// The dialog shows 50 replays; after the replay "tir" is 49.
				Assert.Equal("50", Play.Text(run, "lblInstantRetry"));
				Assert.Equal(1, GameUtil.GetInstance().totalFailTimes);
				run.Do("click dialogOut BtnReplayClicked");
				Assert.Null(run.Find<DialogOut>());
				Assert.Equal(49, PrefsUtil.GetInt("tir", 0, true));
				run.Do("wait 3");
				Play.Nose(run, 0, 0.5f);
				run.Do("wait 0.6", "click dialogOut BtnMenuClicked");
				Assert.Equal("UI_GameSelection", Engine.CurrentScene);
				// Leaving from the fail dialog saves no grade for the level.
				Assert.Equal(0, Play.Grade(Level.Nose));
			}
		}

		// GameNose is lower-is-better: 10, 9, 8, 7, 6, 5 s are the thresholds from F up to S.
		[Theory]
		[InlineData(11f, Grade.F)]
		[InlineData(7.5f, Grade.C)]
		[InlineData(3.5f, Grade.S)]
		public void TheScoreIsGradedAgainstTheLevelsThresholdsAndOpensTheNextStage(float seconds, Grade grade)
		{
			using (Run run = new Run("GameNose"))
			{
				run.Do("wait 2.2");
				// Allows 1/60 s for each of the 37 pull calls, so the total lands within 0.1 s
				// above `seconds`.
				Play.Nose(run, 37, seconds - 37 / 60f);
				Assert.True(Play.Result(run));
				Assert.Equal((int)grade, Play.Grade(Level.Nose));
				Assert.InRange(Play.Best(Level.Nose), seconds, seconds + 0.1f);
				int nose = Array.IndexOf(GameUtil.GetInstance().gameList, (int)Level.Nose);
				// F leaves the next game in gameList locked (1); any passing grade opens it (0).
				Assert.Equal(grade == Grade.F ? 1 : 0, Play.Lock(nose + 1));
			}
		}

		[Fact]
		public void ACheatedScoreShowsTheCheatBoxAndSavesNothing()
		{
			using (Run run = new Run("GameNose"))
			{
				run.Do("wait 2.2");
				// Set after ready-go. The cheat box then appears at the end, and neither grade nor
				// best is saved.
				GameUtil.GetInstance().isCheated = true;
				Play.Nose(run, 37, 3f);
				Assert.Equal("Cheat detected", NativeDialogs.Instance.Pending.Title);
				Assert.Equal(0, Play.Grade(Level.Nose));
				Assert.Equal(0f, Play.Best(Level.Nose));
			}
		}
	}
}
