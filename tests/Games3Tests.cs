using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Levels 13-25, each played from its scene with the host's commands.</summary>
	public class Games3Tests
	{
		static readonly string[] Btn = { "BtnRedClicked", "BtnGreenClicked", "BtnBlueClicked" };

		static bool Until(Run run, Func<bool> done, float seconds = 30f)
		{
			for (int i = 0; i < seconds * 60 && !done(); i++) run.Do("wait 0.016");
			return done();
		}

		static string Wait(float s) { return "wait " + s.ToString(System.Globalization.CultureInfo.InvariantCulture); }

		static bool Shown(string name) { return GameObject.Find(name) != null; }

		static string Text(Run run, string name) { return run.Find<UILabel>(name).text; }

		/// <summary>The graded result: the result scene loaded, the grade and best score saved for the level.</summary>
		static void Graded(Run run, Level level, Grade grade, float min, float max)
		{
			Assert.True(Until(run, () => Engine.CurrentScene == "UI_GameResult"));
			float best = PrefsUtil.GetFloatArray("sap", true)[(int)level];
			int saved = PrefsUtil.GetIntArray("sag", true)[(int)level];
			Assert.True((int)grade == saved, (Grade)saved + " for " + best);
			Assert.InRange(best, min, max);
		}

		/// <summary>The failure dialog with the game's message; nothing saved.</summary>
		static void Failed(Run run, Level level, string message)
		{
			Assert.True(Until(run, () => run.Find<DialogOut>() != null, 3f));
			Assert.Equal(message, Text(run, "lblInstantFailMessage"));
			Assert.Equal(0f, PrefsUtil.GetFloatArray("sap", true)[(int)level]);
		}

		// Presses before Go and after the fire reaches the line do not count.
		[Theory]
		[InlineData(170, Grade.S)]
		[InlineData(140, Grade.E)]
		public void BombBurningCountsPressesUntilAFireReachesTheDeadLine(int presses, Grade grade)
		{
			using (Run run = new Run("GameBombBurning"))
			{
				run.Do("click GameBombBurning BtnRedClicked", "wait 2.2");
				for (int i = 0; i < presses; i++) run.Do("click GameBombBurning " + Btn[i % 3]);
				run.Do("touch fires1 deadLine", "click GameBombBurning BtnRedClicked");
				Assert.Equal(presses.ToString("D3"), Text(run, "lblTimer1"));
				Graded(run, Level.BombBurning, grade, presses, presses);
			}
		}

		// Red turns the picture until the light shows it upright, blue confirms; a pause before
		// each confirm makes the time longer. A second confirm in the next frame is not taken.
		[Theory]
		[InlineData(0f, 1, Grade.S, 9f, 10f)]
		[InlineData(0.5f, 1, Grade.C, 16.5f, 17.5f)]
		[InlineData(0f, 2, Grade.S, 9f, 10f)]
		public void MonalisaTimesFifteenUprightPictures(float pause, int confirms, Grade grade, float min, float max)
		{
			using (Run run = new Run("GameMonalisa"))
			{
				run.Do("wait 2.2");
				for (int pic = 0; pic < 15; pic++)
				{
					while (!Shown("ImgLightOn"))
					{
						run.Do("click GameMonalisa BtnRedClicked");
						Until(run, () => Shown("ImgLightOn"), pic == 0 ? 1.1f : 0.2f);
					}
					run.Do(Wait(pause));
					for (int c = 0; c < confirms; c++) run.Do("click GameMonalisa BtnBlueClicked");
					run.Do("wait 0.25");
				}
				Graded(run, Level.Monalisa, grade, min, max);
			}
		}

		[Fact]
		public void MonalisaConfirmingATurnedPictureFails()
		{
			using (Run run = new Run("GameMonalisa"))
			{
				run.Do("wait 2.2");
				if (Shown("ImgLightOn")) run.Do("click GameMonalisa BtnRedClicked", "wait 1.1");
				run.Do("click GameMonalisa BtnBlueClicked");
				Failed(run, Level.Monalisa, "That picture was not upright!");
			}
		}

		/// <summary>The sprites of the three newest eggs, left to right.</summary>
		static string[] Eggs()
		{
			return Engine.All().Where(g => g.activeInHierarchy && g.name.StartsWith("prefabEmoji"))
				.Select(g => g.GetComponent<UISprite>().spriteName).Reverse().Take(3).Reverse().ToArray();
		}

		// Once the eggs have arrived (the timer runs) the matching ones are pressed after a delay.
		[Theory]
		[InlineData(0.1f, Grade.S, 100f, 200f)]
		[InlineData(0.55f, Grade.C, 565f, 605f)]
		public void EmojiAveragesTheTimeToPressTheMatchingEggs(float delay, Grade grade, float min, float max)
		{
			using (Run run = new Run("GameEmoji"))
			{
				run.Do("wait 2.2");
				for (int wave = 0; wave < 9; wave++)
				{
					Assert.True(Until(run, () => Text(run, "lblTimer1") == "0000"));
					Assert.True(Until(run, () => Text(run, "lblTimer1") != "0000"));
					string[] eggs = Eggs();
					run.Do(Wait(delay));
					for (int i = 0; i < 3; i++)
						if (eggs.Count(e => e == eggs[i]) > 1) run.Do("click GameEmoji " + Btn[i]);
				}
				Graded(run, Level.Emoji, grade, min, max);
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void EmojiFailsOnTheOddEggOrAPressBeforeTheEggsArrive(bool odd)
		{
			using (Run run = new Run("GameEmoji"))
			{
				run.Do("wait 2.2");
				if (odd)
				{
					Assert.True(Until(run, () => Text(run, "lblTimer1") != "0000"));
					string[] eggs = Eggs();
					run.Do("click GameEmoji " + Btn[Enumerable.Range(0, 3).First(i => eggs.Count(e => e == eggs[i]) == 1)]);
				}
				else run.Do("wait 0.5", "click GameEmoji BtnGreenClicked");
				Failed(run, Level.Emoji, "You tapped the wrong one!");
			}
		}

		// Hold, wait for the red light, let go after a delay; six waves.
		[Theory]
		[InlineData(0.2f, Grade.S, 200f, 240f)]
		[InlineData(0.7f, Grade.C, 700f, 740f)]
		public void HoldButtonAveragesTheReactionToTheRedLight(float delay, Grade grade, float min, float max)
		{
			using (Run run = new Run("GameHoldButton"))
			{
				run.Do("wait 2.2");
				for (int wave = 0; wave < 6; wave++)
				{
					Assert.True(Until(run, () => run.Find<UISprite>("trafficLight").spriteName == "traffic_light_green"));
					run.Do("click GameHoldButton BtnGreenPressed");
					Assert.True(Until(run, () => run.Find<UISprite>("trafficLight").spriteName == "traffic_light_red", 6f));
					run.Do(Wait(delay), "click GameHoldButton BtnGreenReleased");
				}
				Graded(run, Level.HoldButton, grade, min, max);
			}
		}

		[Fact]
		public void HoldButtonLettingGoBeforeTheRedLightFails()
		{
			using (Run run = new Run("GameHoldButton"))
			{
				run.Do("wait 2.2", "click GameHoldButton BtnGreenPressed", "wait 0.5", "click GameHoldButton BtnGreenReleased");
				Failed(run, Level.HoldButton, "You let go too early! Wait for the red light.");
			}
		}

		static readonly Color[] WordColors = { Color.white, new Color(0.4f, 0f, 0f), Color.red, new Color(1f, 0.5f, 0f), Color.yellow,
			Color.green, new Color(0f, 0.517f, 1f), new Color(0.6f, 0.18f, 0.86f) };

		/// <summary>Whether the word shown is written in its own colour.</summary>
		static bool WordMatches()
		{
			GameObject word = GameObject.FindGameObjectsWithTag("clone").FirstOrDefault(g => g.name.StartsWith("PrefabsWord"));
			return word != null && word.GetComponent<UISprite>().color.Equals(WordColors[word.name[11] - '0']);
		}

		// A press as soon as (or a while after) the word matches its colour; six waves.
		[Theory]
		[InlineData(0.2f, Grade.S, 200f, 240f)]
		[InlineData(0.62f, Grade.D, 605f, 640f)]
		public void ColorAveragesTheTimeToPressOnAMatch(float delay, Grade grade, float min, float max)
		{
			using (Run run = new Run("GameColor"))
			{
				run.Do("wait 2.2");
				for (int wave = 0; wave < 6; wave++)
				{
					Assert.True(Until(run, WordMatches));
					run.Do(Wait(delay), "click GameColor BtnBlueClicked");
					Assert.True(Until(run, () => !WordMatches()));
				}
				Graded(run, Level.Color, grade, min, max);
			}
		}

		[Fact]
		public void ColorAPressBeforeTheMatchFails()
		{
			using (Run run = new Run("GameColor"))
			{
				run.Do("wait 2.5");
				Assert.False(WordMatches());
				run.Do("click GameColor BtnRedClicked");
				Failed(run, Level.Color, "That word did not match its color!");
			}
		}

		/// <summary>The number a landed die shows: the face that `show` prints for it.</summary>
		static int Die(Run run, int i)
		{
			string line = run.Do("show").Split('\n').First(l => l.TrimStart().StartsWith("dice" + i + " "));
			return int.Parse(System.Text.RegularExpressions.Regex.Match(line, @"\(face(\d+)\)").Groups[1].Value);
		}

		// The dice land, then the highest is picked after a delay; twelve waves. A wrong pick shows a
		// cross and blocks picks for 0.4 s, without ending the wave.
		[Theory]
		[InlineData(0.3f, false, Grade.S, 380f, 420f)]
		[InlineData(0.3f, true, Grade.A, 800f, 830f)]
		public void DiceAveragesTheTimeToPickTheHighest(float delay, bool wrongFirst, Grade grade, float min, float max)
		{
			using (Run run = new Run("GameDice"))
			{
				run.Do("wait 2.2");
				for (int wave = 0; wave < 12; wave++)
				{
					Assert.True(Until(run, () => run.Find<DC_dice>("dice0").isRolling));
					for (int i = 0; i < 3; i++) run.Do("touch dice" + i + " Top", "touch dice" + i + " Ground");
					int[] shown = { Die(run, 0), Die(run, 1), Die(run, 2) };
					int best = Array.IndexOf(shown, shown.Max());
					run.Do(Wait(delay));
					if (wrongFirst)
					{
						run.Do("click GameDice " + Btn[(best + 1) % 3], "click GameDice " + Btn[best]);
						Assert.True(Shown("ImgCross" + (best + 1) % 3));
						run.Do("wait 0.4");
					}
					run.Do("click GameDice " + Btn[best]);
				}
				Graded(run, Level.Dice, grade, min, max);
			}
		}

		/// <summary>The cans still standing (a shot can drops to depth 0).</summary>
		static int Cans()
		{
			return GameObject.FindGameObjectsWithTag("clone").Count(g => g.name.StartsWith("ImgCan") && g.GetComponent<UISprite>().depth > 0);
		}

		static void ShootCans(Run run, float delay)
		{
			Assert.True(Until(run, () => Cans() > 0));
			run.Do(Wait(delay));
			for (int n = Cans(); n > 0; n--) run.Do("click GameShootCan " + Btn[n % 3]);
		}

		// One shot a standing can, after a delay; twelve waves, each wave's time rated as it ends.
		[Theory]
		[InlineData(0f, Grade.S, 90f, 120f, "txt_awesome")]
		[InlineData(1.6f, Grade.C, 1650f, 1750f, "txt_great")]
		public void ShootCanAveragesTheTimeToShootEveryCan(float delay, Grade grade, float min, float max, string rating)
		{
			using (Run run = new Run("GameShootCan"))
			{
				run.Do("wait 2.2");
				for (int wave = 0; wave < 12; wave++)
				{
					ShootCans(run, delay);
					if (wave < 11)
					{
						Assert.True(Until(run, () => Shown("scoreObj"), 2f));
						Assert.Equal(rating, run.Find<UISprite>("imgScore").spriteName);
					}
				}
				Graded(run, Level.ShootCan, grade, min, max);
			}
		}

		[Fact]
		public void ShootCanAShotMoreThanTheCansFails()
		{
			using (Run run = new Run("GameShootCan"))
			{
				run.Do("wait 2.2");
				ShootCans(run, 0f);
				run.Do("click GameShootCan BtnRedClicked");
				Failed(run, Level.ShootCan, "Too many shots! One shot per can.");
			}
		}

		/// <summary>Drops as many blocks a column as its shape is tall (plus extra in the first), once the shapes show.</summary>
		static void BuildShapes(Run run, float delay, int extra)
		{
			Func<string, GameObject[]> shapes = n => Engine.All().Where(g => g.activeInHierarchy && g.name == n + "(Clone)").ToArray();
			Assert.True(Until(run, () => shapes("shape2Prefab").Length == 3));
			GameObject[] tops = shapes("shape2Prefab");
			float[] xs = { -212f, 0f, 208f };
			run.Do(Wait(delay));
			for (int col = 0; col < 3; col++)
			{
				int blocks = shapes("shape1Prefab").Count(g => g.transform.localPosition.x == xs[col]) + 1 + (col == 0 ? extra : 0);
				for (int i = 0; i < blocks; i++) run.Do("click GameFishBall " + Btn[col]);
			}
			Until(run, () => !tops[0].activeInHierarchy, 3f);
		}

		// Each wave's shape built column by column, after a delay; eight waves.
		[Theory]
		[InlineData(0f, Grade.S, 3.5f, 3.6f)]
		[InlineData(1f, Grade.A, 11.5f, 11.6f)]
		public void FishBallTimesBuildingEachWavesShape(float delay, Grade grade, float min, float max)
		{
			using (Run run = new Run("GameFishBall"))
			{
				run.Do("wait 2.2");
				for (int wave = 0; wave < 8; wave++) BuildShapes(run, delay, 0);
				Graded(run, Level.FishBall, grade, min, max);
			}
		}

		[Fact]
		public void FishBallABlockTooManyFails()
		{
			using (Run run = new Run("GameFishBall"))
			{
				run.Do("wait 2.2");
				BuildShapes(run, 0f, 1);
				Failed(run, Level.FishBall, "Too many ice blocks in a column!");
			}
		}

		// The device tilted one way and back every frame (or every other frame) for 8 s; a tilt of
		// 0.2 or less is no shake.
		[Theory]
		[InlineData("1", 1, Grade.S, 100f)]
		[InlineData("1", 2, Grade.D, 66f)]
		[InlineData("0.05", 1, Grade.F, 0f)]
		public void BatteryChargesWithShakesForEightSeconds(string tilt, int every, Grade grade, float percent)
		{
			using (Run run = new Run("GameBattery"))
			{
				run.Do("wait 2.2");
				for (int f = 0; !Shown("imgTimesUp"); f++)
					run.Do(f % every > 0 ? "wait 0.016" : "tilt " + (f / every % 2 == 0 ? "" : "-") + tilt + " 0 0");
				Assert.Equal(percent.ToString(), Text(run, "lblPercentage"));
				Graded(run, Level.Battery, grade, percent, percent);
			}
		}

		// A swipe down the tissue (screen y 560 to 130) pulls it out, at once or after a delay.
		[Theory]
		[InlineData(0f, Grade.S, 2.5f, 3.5f)]
		[InlineData(8f, Grade.B, 10.5f, 11.5f)]
		public void TissueTimesPullingTheTissueOut(float delay, Grade grade, float min, float max)
		{
			using (Run run = new Run("GameTissue"))
			{
				run.Do("wait 2.2", Wait(delay), "mouse 420 560 down", "mouse 420 130", "mouse 420 130 up");
				Graded(run, Level.Tissue, grade, min, max);
			}
		}

		[Fact]
		public void TissueMovesOnlyForASwipeDownOnIt()
		{
			using (Run run = new Run("GameTissue"))
			{
				Func<float> x = () => run.Find<Transform>("ImgTissue_drag-part").localPosition.x;
				run.Do("wait 2.2", "mouse 420 150 down", "mouse 420 500", "mouse 420 500 up");
				run.Do("mouse 800 560 down", "mouse 800 130", "mouse 800 130 up", "wait 1");
				Assert.Equal(-64.5f, x());
				run.Do("mouse 420 400 down", "mouse 420 300", "mouse 420 300 up", "wait 1");
				Assert.InRange(x(), -118f, -65f);
			}
		}

		// Red and blue in turn; a second red in a row or a green does not count, nor presses after 8 s.
		[Theory]
		[InlineData(new[] { "Red", "Blue" }, 48, Grade.S, 96f)]
		[InlineData(new[] { "Red", "Red", "Green", "Blue" }, 24, Grade.E, 48f)]
		public void PushupCountsAlternatePressesForEightSeconds(string[] presses, int times, Grade grade, float count)
		{
			using (Run run = new Run("GamePushup"))
			{
				run.Do("wait 2.2");
				for (int i = 0; i < times; i++)
					foreach (string p in presses) run.Do("click GamePushup Btn" + p + "Clicked");
				run.Do("wait 6.5", "click GamePushup BtnRedClicked");
				Assert.Equal(count.ToString(), Text(run, "lblScore"));
				Graded(run, Level.PushUp, grade, count, count);
			}
		}

		/// <summary>Once the timer runs, picks the label showing the coins' total (a "22" coin doubles it), or another one.</summary>
		static void PickTotal(Run run, float delay, bool right)
		{
			Func<string> timer = () => Text(run, "lblTimer1") + Text(run, "lblTimer2");
			Assert.True(Until(run, () => timer() == "0000"));
			Assert.True(Until(run, () => timer() != "0000"));
			int total = 0;
			for (int i = 0; Shown("coin" + i); i++)
				total = Text(run, "coin" + i) == "22" ? total * 2 : total + int.Parse(Text(run, "coin" + i));
			string[] labels = { "lblBtnRed", "lblBtnGreen", "lblBtnBlue" };
			run.Do(Wait(delay), "click GameSaveMoney " + Btn[Enumerable.Range(0, 3).First(b => (Text(run, labels[b]) == total.ToString()) == right)]);
		}

		// Five waves of coins, each total picked at once or after a delay; the score is the time in hundredths.
		[Theory]
		[InlineData(0f, Grade.S, 5f, 10f)]
		[InlineData(1.5f, Grade.C, 750f, 760f)]
		public void SaveMoneyTimesPickingEachTotal(float delay, Grade grade, float min, float max)
		{
			using (Run run = new Run("GameSaveMoney"))
			{
				run.Do("wait 2.2", "click GameSaveMoney BtnRedClicked");
				for (int wave = 0; wave < 5; wave++) PickTotal(run, delay, true);
				Graded(run, Level.SaveMoney, grade, min, max);
			}
		}

		[Fact]
		public void SaveMoneyAWrongTotalFails()
		{
			using (Run run = new Run("GameSaveMoney"))
			{
				run.Do("wait 2.2");
				PickTotal(run, 0f, false);
				Failed(run, Level.SaveMoney, "Choose the right number.");
			}
		}
	}
}
