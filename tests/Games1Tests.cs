using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class Games1Tests
	{
		static string N(float f) { return f.ToString(CultureInfo.InvariantCulture); }

		/// <summary>GameFootball: moves the held keeper under the nearest uncaught ball, up to 120 catches.</summary>
		static void Keep(Run run)
		{
			FB_Ball next = run.Find<FB_Ball>() == null ? null : Engine.All().SelectMany(g => g.GetComponents<FB_Ball>())
				.Where(b => !b.IsCatch && b.transform.localPosition.y < 300 && b.transform.localPosition.y > -415)
				.OrderByDescending(b => b.transform.localPosition.y).FirstOrDefault();
			if (next != null && int.Parse(Play.Text(run, "lblTimer1")) < 120) run.Do("mouse " + N(next.transform.localPosition.x + 480) + " 100");
		}

		// The keeper follows the nearest uncaught ball up to 120 catches (good) or stays put (poor); three misses end it.
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void FootballCatchesByDraggingTheKeeper(bool follow)
		{
			using (Run run = new Run("GameFootball"))
			{
				// No ball comes before the keeper is first touched.
				run.Do("wait 8");
				Assert.True(Play.Active(run, "tutorial") && Play.Active(run, "imgLifes0") && Play.Active(run, "imgLifes2"));
				run.Do("mouse 480 100 down");
				Func<bool> third = () => Play.Text(run, "lblWaveSpeedMsg") == "Wave 3" && run.Find<Transform>("lblWaveSpeedMsg").localPosition.z == 0;
				for (int game = 0; follow && game < 2; game++)
				{
					// A replay in the third wave starts again from waves of five and ten balls.
					Assert.True(Play.Until(run, () => { Keep(run); return third(); }));
					if (game == 0) run.Do("wait 0.6", "click GameCommonController BtnPauseClicked", "click dialogPause BtnReplayClicked", "mouse 480 100 up", "mouse 480 100 down");
					else Assert.Equal("015", Play.Text(run, "lblTimer1"));
				}
				Assert.True(Play.Until(run, () =>
				{
					if (follow) Keep(run);
					return Engine.CurrentScene == "UI_GameResult";
				}, 200f));
				int catches = (int)GameUtil.GetInstance().gameScore;
				Assert.Equal(catches, Play.Best(Level.Football));
				Assert.True(follow ? catches >= 120 : catches < 15, "catches " + catches);
				Assert.Equal(follow ? (int)Grade.S : (int)Grade.F, Play.Grade(Level.Football));
			}
		}
		static DM_Brick BottomBrick(Run run)
		{
			return Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<DM_Brick>())
				.Where(b => b.transform.localPosition.x == 0 && (b.GetComponent<UISprite>().spriteName ?? "").StartsWith("dm_brick"))
				.OrderBy(b => b.transform.localPosition.y).FirstOrDefault();
		}

		// Each press must match the bottom brick's colour; a wrong one locks the buttons for 0.6 s.
		[Theory]
		[InlineData(0f, Grade.S)]
		[InlineData(0.4f, Grade.D)]
		public void DaMoClearsTheBricksByColour(float pause, Grade grade)
		{
			using (Run run = new Run("GameDaMo"))
			{
				run.Do("wait 2.2");
				string[] buttons = { "BtnRedClicked", "BtnGreenClicked" };
				if (pause > 0)
				{
					// A replay while a wrong press locks the buttons starts with them unlocked.
					run.Do("click GameDaMo " + buttons[1 - BottomBrick(run).Colour], "click GameCommonController BtnPauseClicked", "click dialogPause BtnReplayClicked");
					Assert.False(Play.Active(run, "imgCross"));
					run.Do("wait 2.2");
					DM_Brick first = BottomBrick(run);
					run.Do("click GameDaMo " + buttons[1 - first.Colour], "click GameDaMo " + buttons[first.Colour]);
					Assert.Same(first, BottomBrick(run));
					run.Do("wait 0.6", "click GameDaMo " + buttons[first.Colour]);
					Assert.NotSame(first, BottomBrick(run));
				}
				Assert.True(Play.Until(run, () =>
				{
					DM_Brick bottom = BottomBrick(run);
					if (bottom != null) run.Do("click GameDaMo " + buttons[bottom.GetComponent<UISprite>().spriteName == "dm_brick_green" ? 1 : 0], "wait " + N(pause));
					return Engine.CurrentScene == "UI_GameResult";
				}, 60f));
				Assert.Equal((int)grade, Play.Grade(Level.DaMo));
				Assert.Equal(GameUtil.GetInstance().gameScore, Play.Best(Level.DaMo));
			}
		}
		static int FrontLane(Run run)
		{
			SZ_Zombie front = Engine.All().SelectMany(g => g.GetComponents<SZ_Zombie>())
				.OrderBy(z => z.transform.localPosition.y).First();
			return Mathf.RoundToInt(front.transform.localPosition.x / 200f) + 1;
		}

		// Only the front zombie can be shot, from its lane's button; a wrong lane blocks shooting 0.25 s.
		[Theory]
		[InlineData(0.1f, Grade.S)]
		[InlineData(0.35f, Grade.F)]
		public void ShotZombieKillsTheFrontZombieOfEachLane(float pause, Grade grade)
		{
			using (Run run = new Run("GameShotZombie"))
			{
				run.Do("wait 2.2");
				int lane = FrontLane(run);
				run.Do("click GameShotZombie BtnShot" + ((lane + 1) % 3 + 1) + "Clicked", "click GameShotZombie BtnShot" + (lane + 1) + "Clicked");
				Assert.Equal("000", Play.Text(run, "lblTimer1"));
				run.Do("wait 0.25");
				Assert.True(Play.Until(run, () =>
				{
					if (Engine.CurrentScene == "UI_GameResult") return true;
					run.Do("click GameShotZombie BtnShot" + (FrontLane(run) + 1) + "Clicked", "wait " + N(pause));
					return false;
				}, 25f));
				Assert.Equal((int)grade, Play.Grade(Level.ShotZombie));
				Assert.Equal(GameUtil.GetInstance().gameScore, Play.Best(Level.ShotZombie));
			}
		}
		// The player follows the cup the coin went under and picks its slot; presses while the cups
		// move are ignored, and a wrong pick ends the game on the waves won.
		[Theory]
		[InlineData(13, Grade.S)]
		[InlineData(2, Grade.F)]
		public void CupsPicksTheCupOverTheCoin(int wins, Grade grade)
		{
			using (Run run = new Run("GameCups"))
			{
				string[] buttons = { "BtnRedClicked", "BtnGreenClicked", "BtnBlueClicked" };
				run.Do("wait 3", "click GameCups BtnRedClicked", "click GameCups BtnGreenClicked");
				Assert.Equal(0, GameUtil.GetInstance().totalFailTimes);
				Func<bool> lit = () => run.Find<TweenRotation>("ImgLight0").enabled;
				for (int wave = 0; wave <= wins; wave++)
				{
					Assert.True(Play.Until(run, lit));
					CUPS_Cup cup = Engine.All().SelectMany(g => g.GetComponents<CUPS_Cup>()).Single(c => c.hasCoin);
					int slot = Mathf.RoundToInt(cup.transform.localPosition.x / 250f) + 1;
					run.Do("click GameCups " + buttons[wave < wins ? slot : (slot + 1) % 3]);
					if (wave < wins) Assert.True(Play.Until(run, () => !lit()));
					// The count shown takes in the wave just won.
					if (wave < wins) Assert.True(Play.Until(run, () => Play.Text(run, "lblTimer1") == (wave + 1).ToString("D3"), 1f));
				}
				Assert.True(Play.Result(run));
				Assert.Equal((int)grade, Play.Grade(Level.Cups));
				Assert.Equal(wins, Play.Best(Level.Cups));
			}
		}
		/// <summary>GameMath: the group whose formula has slid in and stands, and the sign button for it.</summary>
		static string MathAnswer(Run run, out TweenPosition group)
		{
			for (int i = 1; i <= 2; i++)
			{
				group = run.Find<TweenPosition>("formulaGrp" + i);
				if (group != null && !group.enabled && group.transform.localPosition.x == 0 && Play.Text(run, "lblFormula" + i) != "")
				{
					int[] n = Play.Text(run, "lblFormula" + i).Split(new[] { "  ", "=" }, StringSplitOptions.None).Select(int.Parse).ToArray();
					return n[0] + n[1] == n[2] ? "BtnRedClicked" : n[0] - n[1] == n[2] ? "BtnGreenClicked" : "BtnBlueClicked";
				}
			}
			group = null;
			return null;
		}

		// Eight formulas, each answered by its sign; presses before the first formula stands are ignored.
		[Theory]
		[InlineData(0.2f, Grade.S)]
		[InlineData(1.05f, Grade.D)]
		public void MathAnswersEachFormulasSign(float pause, Grade grade)
		{
			using (Run run = new Run("GameMath"))
			{
				run.Do("wait 2.2", "click GameMath BtnRedClicked", "click GameMath BtnGreenClicked", "click GameMath BtnBlueClicked");
				Assert.Equal(0, GameUtil.GetInstance().totalFailTimes);
				TweenPosition group = null;
				for (int wave = 0; wave < 8; wave++)
				{
					Assert.True(Play.Until(run, () => MathAnswer(run, out group) != null));
					run.Do("wait " + N(pause), "click GameMath " + MathAnswer(run, out group));
					Assert.True(Play.Until(run, () => group.enabled || Engine.CurrentScene != "GameMath"));
				}
				Assert.True(Play.Result(run));
				Assert.Equal((int)grade, Play.Grade(Level.Math));
				Assert.Equal(GameUtil.GetInstance().gameScore, Play.Best(Level.Math));
			}
		}

		[Fact]
		public void MathWrongSignFails()
		{
			using (Run run = new Run("GameMath"))
			{
				run.Do("wait 2.2");
				TweenPosition group;
				Assert.True(Play.Until(run, () => MathAnswer(run, out group) != null));
				run.Do("click GameMath " + (MathAnswer(run, out group) == "BtnBlueClicked" ? "BtnRedClicked" : "BtnBlueClicked"), "wait 0.8");
				Assert.NotNull(run.Find<DialogOut>());
				Assert.Equal("Wrong sign!", Play.Text(run, "lblInstantFailMessage"));
				Assert.Equal(0, Play.Grade(Level.Math));
			}
		}
		// Taps on a hole with no risen mole leave a miss marker and score nothing.
		[Fact]
		public void WhackAMoleMissesScoreNothing()
		{
			using (Run run = new Run("GameWhackAMole"))
			{
				run.Do("wait 2.2", "click GameWhackAMole BtnRedClicked", "click GameWhackAMole BtnGreenClicked", "click GameWhackAMole BtnBlueClicked");
				Assert.Equal(3, Engine.All().Count(g => g.GetComponents<WAM_Miss>().Length > 0 && g.activeInHierarchy));
				Assert.True(Play.Result(run));
				Assert.Equal((int)Grade.F, Play.Grade(Level.WhackAMole));
				Assert.Equal(0f, Play.Best(Level.WhackAMole));
				Assert.Equal(1, Play.Lock(1));
			}
		}

		// Presses before Go are ignored; each pull drops a hair; a 38th pull fails, and a replay clears the hairs.
		[Fact]
		public void NosePullingOneHairTooManyFails()
		{
			using (Run run = new Run("GameNose"))
			{
				run.Do("wait 1", "click GameNose BtnRedClicked", "wait 1.2");
				for (int i = 0; i < 37; i++) run.Do("click GameNose BtnRedClicked");
				Assert.Equal(37, Engine.All().Count(g => g.GetComponents<NoseHair>().Length > 0 && g.activeInHierarchy));
				Assert.Null(run.Find<DialogOut>());
				run.Do("click GameNose BtnRedClicked", "wait 0.6");
				Assert.NotNull(run.Find<DialogOut>());
				Assert.Equal("Don't pull over 37 times.", Play.Text(run, "lblInstantFailMessage"));
				run.Do("click dialogOut BtnReplayClicked");
				Assert.Equal(0, Engine.All().Count(g => g.GetComponents<NoseHair>().Length > 0 && g.activeInHierarchy));
			}
		}
	}
}
