/*
 * Plays each level from its own scene with a helper that reads the scene's sprites, positions and
 * labels and answers with clicks, mouse, tilt or key commands. A delay or pause parameter sets how
 * slow the player is, and the theory data pair it with the resulting score and grade. AssertResult
 * checks the score and grade held by GameUtil and the saved pref arrays once the result page
 * loads. AssertFailed waits for the fail dialog, checks its text, and checks that no grade was
 * saved for the current level.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Levels 7-12, each from its scene, played with the host's commands.</summary>
	public class Games2Tests
	{
		/// <summary>
		/// First throws if no active object has the name.
		/// </summary>
		static Transform Obj(string name) { return Engine.All().First(g => g.name == name && g.activeInHierarchy).transform; }

		static string Sprite(string name) { return Obj(name).GetComponent<UISprite>().spriteName; }

		static string Wait(float seconds) { return "wait " + seconds.ToString(CultureInfo.InvariantCulture); }

		static readonly string[] Buttons = { "BtnRedClicked", "BtnGreenClicked", "BtnBlueClicked" };

		/// <summary>The graded result saved for the level and the result page loaded.</summary>
		static void AssertResult(Run run, Level level, float score, Grade grade)
		{
			Assert.True(Play.Result(run));
			// The last argument compares to two decimal places.
			Assert.Equal(score, GameUtil.GetInstance().gameScore, 2);
			Assert.Equal(grade, GameUtil.GetInstance().grade);
			Assert.Equal((int)grade, Play.Grade(level));
			Assert.Equal(score, Play.Best(level), 2);
		}

		static string Text(string key) { return Localization.instance.Get(key); }

		static void AssertFailed(Run run, string scene, string message)
		{
			Assert.True(Play.Until(run, () => run.Find<DialogOut>() != null, 5));
			Assert.Equal(scene, Engine.CurrentScene);
			Assert.Equal(message, Play.Text(run, "lblInstantFailMessage"));
			Assert.Equal(0, Play.Grade((Level)GameUtil.GetInstance().gameLevel));
		}

		/// <summary>GlimpseMan: once the flying thing is past the middle and the clock runs, waits, then picks its button (or the next one).</summary>
		static void Glimpse(Run run, float delay, bool wrong = false)
		{
			int ufo = -1;
			// First waits for all three flying sprites to be right of centre, then for one to
			// cross left while the timer is no longer "0000"; that sprite's index is the answer.
			Assert.True(Play.Until(run, () => Enumerable.Range(0, 3).All(k => Obj("spriteUFO" + k).localPosition.x > 0)));
			Assert.True(Play.Until(run, () => (ufo = Enumerable.Range(0, 3).FirstOrDefault(k => Obj("spriteUFO" + k).localPosition.x < 0, -1)) >= 0 && Play.Text(run, "lblTimer1") != "0000"));
			// The answer's button is the one whose sprite is "et_" plus that index; a wrong pick
			// takes the next button, modulo 3.
			int button = Enumerable.Range(0, 3).First(i => Sprite("imgButtons" + i) == "et_" + ufo);
			run.Do(Wait(delay), "click GameGlimpseMan " + Buttons[(button + (wrong ? 1 : 0)) % 3]);
		}

		[Theory]
		[InlineData(0f, 15, Grade.S)]
		[InlineData(0.6f, 615, Grade.B)]
		public void GlimpseManScoresTheAverageMillisecondsToPickWhatFlewPast(float delay, int ms, Grade grade)
		{
			using (Run run = new Run("GameGlimpseMan"))
			{
				// Seven waves: no delay averages 15 ms (S), and a 0.6 s delay averages 615 ms (B).
				for (int wave = 0; wave < 7; wave++) Glimpse(run, delay);
				AssertResult(run, Level.GlimpseMan, ms, grade);
			}
		}

		[Fact]
		public void GlimpseManFailsOnAWrongPick()
		{
			using (Run run = new Run("GameGlimpseMan"))
			{
				Glimpse(run, 0);
				Glimpse(run, 0, true);
				AssertFailed(run, "GameGlimpseMan", Text("lv_GlimpseMan_fail"));
				// A failed game leaves the score at 9999.
				Assert.Equal(9999, GameUtil.GetInstance().gameScore);
			}
		}

		/// <summary>Cockroach: waits for a dash, then after the delay hits its lane; hits cockroaches in all.</summary>
		static void Swat(Run run, float delay, int hits)
		{
			for (int i = 0; i < hits; i++)
			{
				int lane = -1;
				// The dashing lane is the one showing the "cockroach_fly-1" frame.
				Assert.True(Play.Until(run, () => (lane = Enumerable.Range(0, 3).FirstOrDefault(k => Sprite("ImgCockroach" + k) == "cockroach_fly-1", -1)) >= 0));
				run.Do(Wait(delay), "click GameCockroach " + Buttons[lane]);
			}
		}

		[Theory]
		[InlineData(0f, 50, Grade.S)]
		[InlineData(0.3f, 950, Grade.B)]
		public void CockroachScoresTheAverageMillisecondsToHitEachDash(float delay, int ms, Grade grade)
		{
			using (Run run = new Run("GameCockroach"))
			{
				// Twelve hits: no delay averages 50 ms (S), and 0.3 s averages 950 ms (B).
				Swat(run, delay, 12);
				AssertResult(run, Level.Cockroach, ms, grade);
			}
		}

		[Theory]
		[InlineData(true, "lv_Cockroach_fail_2")]
		[InlineData(false, "lv_Cockroach_fail_1")]
		public void CockroachFailsOnAnEarlyHitOrOneReachingItsGoal(bool early, string message)
		{
			using (Run run = new Run("GameCockroach"))
			{
				Swat(run, 0, 2);
				// An early hit targets a lane still showing "cockroach_still-1"; without it, the
				// third cockroach goes unhit and reaches its goal.
				if (early) run.Do("click GameCockroach " + Buttons[Enumerable.Range(0, 3).First(k => Sprite("ImgCockroach" + k) == "cockroach_still-1")]);
				AssertFailed(run, "GameCockroach", Text(message));
				Assert.Equal(9999, GameUtil.GetInstance().gameScore);
			}
		}

		/// <summary>Vegetable: for each wave, presses on the board and swipes to and fro until no cut is left, then lets go.</summary>
		static void Slice(Run run, int waves, float pause, bool extraCut = false)
		{
			for (int wave = 0; wave < waves; wave++)
			{
				// Waits until the cut count is shown and is not "00".
				Assert.True(Play.Until(run, () => Play.Active(run, "lblScore") && Play.Text(run, "lblScore") != "00"));
				run.Do("mouse 300 320 down");
				// Swipes alternately to x 700 and 300, pausing between swipes, until the count
				// reaches "00".
				for (int i = 0; Play.Text(run, "lblScore") != "00"; i++) run.Do(Wait(pause), "mouse " + (i % 2 == 0 ? 700 : 300) + " 320");
				// The extra swipe to 500 adds one cut after the count is already "00".
				if (extraCut) run.Do("mouse 500 320");
				run.Do("mouse 300 320 up");
			}
		}

		[Theory]
		[InlineData(0f, 1.13f, Grade.S)]
		[InlineData(0.15f, 10.58f, Grade.C)]
		public void VegetableScoresTheSecondsToCutEachWaveExactly(float pause, float seconds, Grade grade)
		{
			using (Run run = new Run("GameVegetable"))
			{
				Slice(run, 5, pause);
				AssertResult(run, Level.Vegetable, seconds, grade);
			}
		}

		[Fact]
		public void VegetableFailsOnACutTooMany()
		{
			using (Run run = new Run("GameVegetable"))
			{
				Slice(run, 1, 0, true);
				// Each fail message includes the number of cuts, here 5.
				AssertFailed(run, "GameVegetable", Text("lv_Vegetable_fail_1") + " 5 " + Text("lv_Vegetable_fail_2"));
				// A replay whose middle waves first draw 30 and 27 cuts (5 + 30 + 27 = 62 of 63) still starts.
				Random.InitState(96);
				// The replay runs on a task given 5 s, so a replay that never returns fails the
				// assert instead of stopping the test.
				Assert.True(System.Threading.Tasks.Task.Run(() => run.Do("click dialogOut BtnReplayClicked")).Wait(5000));
				Slice(run, 1, 0);
			}
		}

		/// <summary>Balance: for the seconds given, tilts against the bone's lean as the pointer shows it, then holds still.</summary>
		static void Balance(Run run, float seconds)
		{
			Transform pointer = Obj("ImgPointer");
			for (int frame = 0; frame < seconds * 60; frame++)
			{
				// Negates and scales the pointer's x, then sends 5% of it clamped to ±0.5. For
				// example, x = 37 gives −14, so −0.7, clamped to −0.5.
				float lean = -pointer.localPosition.x * 70f / 185f;
				run.Do("tilt " + Mathf.Clamp(lean * 0.05f, -0.5f, 0.5f).ToString(CultureInfo.InvariantCulture) + " 0 -1");
			}
			run.Do("tilt 0 0 -1");
		}

		[Theory]
		[InlineData(38f, 36.6f, Grade.S)]
		[InlineData(13f, 11.7f, Grade.E)]
		public void BalanceScoresTheSecondsTheBoneStaysUp(float seconds, float score, Grade grade)
		{
			using (Run run = new Run("GameBalance"))
			{
				// Balancing for 38 s scores 36.6 (S); 13 s scores 11.7 (E).
				Balance(run, seconds);
				AssertResult(run, Level.Balance, score, grade);
			}
		}

		[Fact]
		public void BalanceIgnoresATiltBeforeGoThenFallsUnderIt()
		{
			using (Run run = new Run("GameBalance"))
			{
				run.Do("tilt 0.5 0 -1", "wait 2");
				// A tilt before go leaves the pointer at 0 and the timer at "000"; kept after go,
				// it makes the bone fall at 0.2 s (F).
				Assert.Equal(0f, Obj("ImgPointer").localPosition.x);
				Assert.Equal("000", Play.Text(run, "lblTimer1"));
				AssertResult(run, Level.Balance, 0.2f, Grade.F);
			}
		}

		/// <summary>
		/// Sushi: counts the kinds of sushi riding past; when the buttons open, waits, then presses
		/// each kind's button once a piece (on the last belt one press more on the last button when told).
		/// </summary>
		static void Sushi(Run run, int waves, float wait, bool tooMany = false)
		{
			for (int wave = 0; wave < waves; wave++)
			{
				// Collects the sprites of active clones frame by frame while the buttons are
				// hidden, up to the moment lblBtn0 appears.
				HashSet<UISprite> seen = new HashSet<UISprite>();
				Assert.True(Play.Until(run, () => !Play.Active(run, "lblBtn0")));
				Assert.True(Play.Until(run, () =>
				{
					seen.UnionWith(Engine.All().Where(g => g.activeInHierarchy && g.name.EndsWith("(Clone)")).Select(g => g.GetComponent<UISprite>()));
					return Play.Active(run, "lblBtn0");
				}));
				run.Do(Wait(wait));
				for (int b = 0; b < 3; b++)
				{
					// Counts the pieces whose sprite name plus "-s" matches the button's sprite;
					// with tooMany, the last button on the last belt gets one press more.
					int pieces = seen.Count(sprite => sprite.spriteName + "-s" == Sprite("spriteBtn" + b)) + (tooMany && wave == waves - 1 && b == 2 ? 1 : 0);
					for (int i = 0; i < pieces; i++) run.Do("click GameSushi " + Buttons[b]);
				}
			}
		}

		[Theory]
		[InlineData(0f, 0.37f, Grade.S)]
		[InlineData(1.5f, 10.87f, Grade.C)]
		public void SushiScoresTheSecondsToCountEachBelt(float wait, float seconds, Grade grade)
		{
			using (Run run = new Run("GameSushi"))
			{
				Sushi(run, 7, wait);
				AssertResult(run, Level.Sushi, seconds, grade);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SushiOnePressTooManyFailsThenReplaysOrInArcadeGradesF(bool arcade)
		{
			using (Run run = new Run("GameSushi"))
			{
				// isArcadeMode is set directly on the singleton. In arcade mode, an extra press
				// ends on the result page graded F and not passed; otherwise the fail dialog
				// opens.
				GameUtil.GetInstance().isArcadeMode = arcade;
				Sushi(run, 2, 0, true);
				if (!arcade) AssertFailed(run, "GameSushi", Text("lv_Sushi_fail"));
				else
				{
					Assert.True(Play.Result(run));
					Assert.Equal(Grade.F, GameUtil.GetInstance().grade);
					Assert.False(GameUtil.GetInstance().isPassStage);
				}
				Assert.Equal(9999, GameUtil.GetInstance().gameScore);
				if (arcade) return;
				run.Do("click dialogOut BtnReplayClicked");
				// The replay takes one replay, leaving 49, and seven clean belts then grade S.
				Assert.Equal(49, PrefsUtil.GetInt("tir", 0, true));
				Sushi(run, 7, 0);
				Assert.True(Play.Result(run));
				Assert.Equal(Grade.S, GameUtil.GetInstance().grade);
			}
		}

		[Theory]
		[InlineData("click GameF5 BtnRedClicked|click GameF5 BtnGreenClicked|click GameF5 BtnBlueClicked", 360, Grade.S)]
		[InlineData("key F5|wait 0.05", 80, Grade.F)]
		public void F5CountsThePressesOfButtonsOrKeyInEightSeconds(string presses, int count, Grade grade)
		{
			using (Run run = new Run("GameF5"))
			{
				// Presses before go are not counted: the label reads "000" at 2 s.
				run.Do("click GameF5 BtnRedClicked", "key F5", "wait 2");
				Assert.Equal("000", Play.Text(run, "lblTimer1"));
				// Each pass runs every command in one Do call: the three button clicks, or one F5
				// key press followed by a 0.05 s wait.
				Assert.True(Play.Until(run, () => { run.Do(presses.Split('|')); return Play.Active(run, "imgTimesUp"); }, 10));
				// D3 pads the count to three digits; for example, 80 becomes "080".
				Assert.Equal(count.ToString("D3"), Play.Text(run, "lblTimer1"));
				AssertResult(run, Level.F5, count, grade);
			}
		}
	}
}
