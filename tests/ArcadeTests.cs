/*
 * Drives arcade mode end to end through a Run host. A fresh Run or Arcade opens the menu and
 * presses the second play button. Pick waits for the bubble machine to reach time scale 7 and
 * pushes a bubble through its triggers. Start reads the target on the stage page and presses play,
 * and Cups plays the cup game to a chosen number of wins. Assertions then read saved prefs by
 * their short keys, together with labels and the loaded scene. Every helper polls with Until, so
 * the steps must run in this order, each waiting on the state the one before leaves behind.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Arcade mode, started from the menu's second play button.</summary>
	public class ArcadeTests
	{
		/// <summary>
		/// Steps the host one 0.016 s frame at a time and checks the condition before each frame,
		/// for at most seconds × 60 frames (1800 for the 30 s default). It then returns one last
		/// check, so a condition met on the final frame still counts.
		/// </summary>
		static bool Until(Run run, Func<bool> done, float seconds = 30f)
		{
			for (int i = 0; i < seconds * 60 && !done(); i++) run.Do("wait 0.016");
			return done();
		}

		/// <summary>
		/// Find returns null for a missing object (the tests assert this), so calling this before
		/// the label exists throws; callers that may run too early check Find first.
		/// </summary>
		static string Text(Run run, string name) { return run.Find<UILabel>(name).text; }

		/// <summary>
		/// Counts only active objects with the clone name, so a bubble that is disabled or removed
		/// after a pick drops out of the count.
		/// </summary>
		static int Bubbles() { return Engine.All().Count(g => g.activeInHierarchy && g.name == "stage_bubble(Clone)"); }

		/// <summary>On the arcade page: the machine speeds up waiting for a bubble, the first one out is the stage.</summary>
		static void Pick(Run run)
		{
			// The limit is 60 s because the machine only speeds up after its bubbles have been
			// mixed.
			Assert.True(Until(run, () => Time.timeScale == 7f, 60f));
			// timeScale_trigger puts the time scale back to 1, as the first test asserts, before
			// exit_trigger takes the bubble out.
			run.Do("touch stage_bubble(Clone) timeScale_trigger", "touch stage_bubble(Clone) exit_trigger");
		}

		/// <summary>From the stage's name page to the game, as the player presses start; returns the target shown.</summary>
		static string Start(Run run)
		{
			// The target label exists only on the description page, so the helper waits for that
			// page before reading it.
			Assert.True(Until(run, () => run.Find<GUIStageDescription>() != null));
			string target = Text(run, "txt_targetPts");
			run.Do("wait 1", "click GUIStageDescription BtnPlayClicked");
			// Matches any scene whose name starts with "Game", so the helper works for every
			// level.
			Assert.True(Until(run, () => Engine.CurrentScene.StartsWith("Game")));
			return target;
		}

		/// <summary>GameCups: the cup over the coin is picked for the waves won, then a wrong one.</summary>
		static void Cups(Run run, int wins)
		{
			Assert.Equal("GameCups", Engine.CurrentScene);
			string[] buttons = { "BtnRedClicked", "BtnGreenClicked", "BtnBlueClicked" };
			// The light's rotation tween is enabled while a wave waits for a pick; after a right
			// pick it turns off before the next wave.
			Func<bool> lit = () => run.Find<TweenRotation>("ImgLight0").enabled;
			run.Do("wait 3");
			// Runs wins + 1 passes: wins right picks, then one wrong pick on the last pass. With
			// wins 0, the single pick is wrong.
			for (int wave = 0; wave <= wins; wave++)
			{
				Assert.True(Until(run, lit));
				// Single throws unless exactly one cup holds the coin.
				CUPS_Cup cup = Engine.All().SelectMany(g => g.GetComponents<CUPS_Cup>()).Single(c => c.hasCoin);
				// Worked example: x = −250 gives −1 + 1 = 0 (red), 0 gives 1 (green), and 250
				// gives 2 (blue).
				int slot = Mathf.RoundToInt(cup.transform.localPosition.x / 250f) + 1;
				// The wrong pick uses (slot + 1) % 3, which is always another cup; slot 2 gives 0.
				run.Do("click GameCups " + buttons[wave < wins ? slot : (slot + 1) % 3]);
				// Only right picks wait for the light to go out; the wrong pick ends the game, so
				// the next wait is for the result scene.
				if (wave < wins) Assert.True(Until(run, () => !lit()));
			}
			Assert.True(Until(run, () => Engine.CurrentScene == "UI_GameResult"));
		}

		/// <summary>The menu, with the run set as given, then the arcade page.</summary>
		static Run Arcade(int stage, int cleared, int lives = 10)
		{
			Run run = new Run();
			run.Do("wait 3");
			// The run state is written to the GameUtil singleton after the menu has loaded and
			// before the arcade page opens, so the page starts from it.
			GameUtil gameUtil = GameUtil.GetInstance();
			gameUtil.currentArcadeStage = stage;
			// Marks the first `cleared` entries of isClearedStage.
			for (int i = 0; i < cleared; i++) gameUtil.isClearedStage[i] = true;
			// Stores lives multiplied by randomInt rather than the plain count; the "arc" pref is
			// later read back as the plain count.
			gameUtil.arcadeRetryChance = lives * gameUtil.randomInt;
			run.Do("click GUIMainMenu BtnPlay2Clicked", "wait 0.1");
			return run;
		}

		[Fact]
		public void BubblesPickTwoStagesOnePassedOneFailedAndTheRunIsKept()
		{
			using (Run run = new Run())
			{
				// Uses the default state, so the page opens at stage 1 of the easy block.
				run.Do("wait 3", "click GUIMainMenu BtnPlay2Clicked", "wait 0.1");
				Assert.Equal("1", Text(run, "txt_stageNumber"));
				Assert.Equal("stage_selection_title_easy", run.Find<UISprite>("ImgTitle").spriteName);
				// Two bubbles for each of the easy block's six stages; the bottom door keeps them in
				// until they have been mixed.
				Assert.True(Until(run, () => Bubbles() == 12, 10f));
				Assert.NotNull(run.Find<Transform>("botDoor"));
				Assert.True(Until(run, () => Time.timeScale == 7f, 60f));
				Assert.Null(run.Find<Transform>("botDoor"));
				Transform bubble = run.Find<Transform>("stage_bubble(Clone)");
				Vector3 at = bubble.position;
				// The wind trigger pushes the bubble, which shows as a larger z.
				run.Do("touch stage_bubble(Clone) windLeft", "wait 0.5");
				Assert.True(bubble.position.z > at.z);
				run.Do("touch stage_bubble(Clone) timeScale_trigger");
				Assert.Equal(1f, Time.timeScale);
				run.Do("touch stage_bubble(Clone) exit_trigger", "wait 0.1");
				// After exit_trigger, only the picked bubble stays active.
				Assert.Equal(1, Bubbles());
				Assert.Equal(Level.Cups, GameUtil.GetInstance().gameLevel);
				Assert.True(Until(run, () => run.Find<GUIStageName>() != null, 5f));
				Assert.Equal("Stage 1", Text(run, "lblStage"));
				Assert.Equal("7pts", Start(run));
				run.Do("wait 0.1");
				Assert.Null(run.Find<Transform>("btnReplay"));
				// Seven right picks reach the 7-point target before the deliberate miss ends the
				// game, so the stage is passed.
				Cups(run, 7);
				// Passed: the stage is cleared, the run moves on and the arcade page comes back.
				Assert.True(PrefsUtil.GetBoolArray("ics", true)[5]);
				Assert.Equal(1, PrefsUtil.GetInt("cas", 0, true));
				Assert.True(Until(run, () => Engine.CurrentScene == "UI_GameSelection" && run.Find<GUIArcade>() != null));
				run.Do("wait 0.1");
				Assert.Equal("2", Text(run, "txt_stageNumber"));
				Assert.True(Until(run, () => Time.timeScale == 7f, 60f));
				// Cleared stages get no bubbles.
				Assert.Equal(10, Bubbles());
				Pick(run);
				Assert.Equal(Level.Football, GameUtil.GetInstance().gameLevel);
				Assert.Equal("30pts", Start(run));
				// A single press scores far below the 30-point target, so the stage is failed; up
				// to 120 s is allowed for the result.
				run.Do("mouse 480 100 down");
				Assert.True(Until(run, () => Engine.CurrentScene == "UI_GameResult", 120f));
				// Failed: one life goes; the screen shows the lives it had, then spins one away.
				Assert.True(Until(run, () => run.Find<Transform>("objFail") != null, 10f));
				Assert.Equal("Lives: 10", Text(run, "lblPlayerScore"));
				Assert.True(Until(run, () => Text(run, "lblPlayerScore") == "Lives: 9", 5f));
				Assert.True(run.Find<TweenPosition>("arcadeLife9").enabled);
				Assert.Equal(9, PrefsUtil.GetInt("arc", 0, true));
				// After the failure, "cas" is still 2, so the run stays at stage 2.
				Assert.Equal(2, PrefsUtil.GetInt("cas", 0, true));
				Assert.Equal(new[] { 5, 2 }, PrefsUtil.GetIntArray("cds", true).Take(2));
				Assert.Equal((int)Grade.D, PrefsUtil.GetIntArray("asg", true)[5]);
				Assert.Equal(0, PrefsUtil.GetInt("bsl", -1, true));
			}
		}

		[Fact]
		public void StartClearsARunWithNoLivesLeftAndKeepsTheBestStage()
		{
			// Stage 3 with three cleared stages and zero lives: opening the page resets the run to
			// stage 1, sets "arc" to 10, sets "cas" to 0 and clears every flag, while "bsl" keeps
			// 3.
			using (Run run = Arcade(3, 3, 0))
			{
				Assert.Equal("1", Text(run, "txt_stageNumber"));
				Assert.Equal(10, PrefsUtil.GetInt("arc", 0, true));
				Assert.Equal(0, PrefsUtil.GetInt("cas", -1, true));
				Assert.DoesNotContain(true, PrefsUtil.GetBoolArray("ics", true));
				Assert.Equal(3, PrefsUtil.GetInt("bsl", 0, true));
			}
		}

		// A new block opens with the level-up dialog (2 s before the machine starts); the machine holds
		// two bubbles a stage left in the block.
		[Theory]
		[InlineData(6, "stage_selection_title_normal", true, 12)]
		[InlineData(19, "stage_selection_title_insane", false, 10)]
		public void StartShowsTheStageOfItsBlockAndFillsTheMachine(int stage, string title, bool levelUp, int bubbles)
		{
			using (Run run = Arcade(stage, stage))
			{
				// The stage index is zero-based. For example, 6 is shown as "7", the first stage
				// of the normal block; 6 to 11 are six stages, so twelve bubbles.
				Assert.Equal((stage + 1).ToString(), Text(run, "txt_stageNumber"));
				Assert.Equal(title, run.Find<UISprite>("ImgTitle").spriteName);
				run.Do("wait 2.5");
				// At 2.5 s, a level-up dialog still holds the machine empty. Stage 19 has no
				// dialog, and stages 19 to 23 give five stages, so ten bubbles.
				Assert.Equal(levelUp, Bubbles() == 0);
				Assert.True(Until(run, () => Time.timeScale == 7f, 60f));
				Assert.Equal(bubbles, Bubbles());
			}
		}

		[Fact]
		public void LastStageOfABlockIsPickedWithoutBubbles()
		{
			// Index 5 is the sixth and last stage of the first block. With one stage left, the
			// page skips the machine and goes straight to the stage name.
			using (Run run = Arcade(5, 5))
			{
				Assert.True(Until(run, () => run.Find<GUIStageName>() != null, 10f));
				Assert.Equal(0, Bubbles());
				Assert.Equal(Level.Cups, GameUtil.GetInstance().gameLevel);
				Assert.Equal("Stage 6", Text(run, "lblStage"));
				Assert.Equal("12pts", Start(run));
			}
		}

		// With no life left, retry offers one for 200 coins, or else the life product through billing.
		[Theory]
		[InlineData(200, false, 1, null)]
		[InlineData(150, false, 0, "Purchase failed. Please try again.")]
		[InlineData(150, true, 1, "Purchase successful. Thank you!")]
		public void RetryWithNoLivesBuysALife(int coins, bool paid, int lives, string message)
		{
			// One life, spent by losing the cup game with no wins, leaves 0 lives.
			using (Run run = Arcade(0, 0, 1))
			{
				ShopUtil shopUtil = ShopUtil.GetInstance();
				// Adding the difference sets the balance to exactly `coins`.
				shopUtil.AddCoins(coins - shopUtil.Coins);
				Pick(run);
				Start(run);
				Cups(run, 0);
				Assert.True(Until(run, () => run.Find<UILabel>("lblPlayerScore") != null && Text(run, "lblPlayerScore") == "Lives: 0", 15f));
				Assert.Equal(0, PrefsUtil.GetInt("arc", -1, true));
				run.Do("click GUIResult BtnRetryClicked");
				Assert.Equal("You have no lives left at stage 1. Buy 1 life for 200 coins?", NativeDialogs.Instance.Pending.Message);
				run.Do("answer OK");
				if (coins < 200)
				{
					Assert.Equal("You need 200 coins for a life. Buy a life now?", NativeDialogs.Instance.Pending.Message);
					// With paid set, the next purchase is approved before the OK, so the life goes
					// through; otherwise the purchase fails and lives stay 0.
					if (paid) Prime31.GoogleIAB.approveNextPurchase();
					run.Do("answer OK");
				}
				// With 200 coins, no further box is pending, so the expected message is null.
				Assert.Equal(message, NativeDialogs.Instance.Pending == null ? null : NativeDialogs.Instance.Pending.Message);
				run.Do("wait 1.1");
				Assert.Equal(lives, PrefsUtil.GetInt("arc", -1, true));
				Assert.Equal("Lives: " + lives, Text(run, "lblPlayerScore"));
				// Coins are spent only on the 200-coin path (200 to 0); 150 stays 150 whether or
				// not the life is bought.
				Assert.Equal(coins < 200 ? coins : 0, shopUtil.Coins);
			}
		}

		[Fact]
		public void PassingTheLastStageShowsTheAverageGradeAndTheNextVisitStartsANewRun()
		{
			using (Run run = Arcade(23, 23))
			{
				GameUtil gameUtil = GameUtil.GetInstance();
				// The 23 earlier grades are set to C, so the average the box shows is C.
				for (int i = 0; i < 23; i++) gameUtil.arcadeScoreAllGrade[i] = (int)Grade.C;
				Assert.True(Until(run, () => run.Find<GUIStageName>() != null, 10f));
				Assert.Equal(Level.Battery, gameUtil.gameLevel);
				Start(run);
				run.Do("wait 2.2");
				// Alternates tilting 1 and −1 on each step until imgTimesUp appears.
				for (int f = 0; run.Find<Transform>("imgTimesUp") == null; f++) run.Do("tilt " + (f % 2 == 0 ? "1" : "-1") + " 0 0");
				Assert.True(Until(run, () => NativeDialogs.Instance.Pending != null));
				Assert.Equal("You finished all the arcade stages! Your average grade: C", NativeDialogs.Instance.Pending.Message);
				// While the box is shown, "cas" is 24 and "arc" is back at 10.
				Assert.Equal(24, PrefsUtil.GetInt("cas", 0, true));
				Assert.Equal(10, PrefsUtil.GetInt("arc", 0, true));
				run.Do("answer OK");
				Assert.True(Until(run, () => Engine.CurrentScene == "MainMenu" && run.Find<GUIMainMenu>() != null));
				// The next visit starts a new run: stage 1 and "cas" 0, while "bsl" keeps 24.
				run.Do("wait 1", "click GUIMainMenu BtnPlay2Clicked", "wait 0.1");
				Assert.Equal("1", Text(run, "txt_stageNumber"));
				Assert.Equal(0, PrefsUtil.GetInt("cas", -1, true));
				Assert.Equal(24, PrefsUtil.GetInt("bsl", 0, true));
			}
		}
	}
}
