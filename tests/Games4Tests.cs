/*
 * Plays levels 27 to 38 through a Run by sending it text commands such as wait, click, touch and
 * mouse, and reads live scene objects to choose the right input for each wave. Until advances the
 * game in 0.0167 s frames until a condition holds, and Obj fetches an active object by name. Most
 * theories pair a quick, clean play with a slow or faulty one, and each play must produce an exact
 * score and grade. AssertResult then checks that score and grade in the result scene, in GameUtil
 * and in the level's slot of the saved prefs arrays. A change to a game's timing or scoring
 * therefore shows up as a change to these data rows.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Levels 27-38, each from its scene, played with the host's commands.</summary>
	public class Games4Tests
	{
		/// <summary>Plays frames (a frame a "wait") until the player sees what he waits for.</summary>
		static void Until(Run run, Func<bool> seen, float max = 20)
		{
			// max is in seconds, so the default of 20 allows at most 1200 frames. The condition is
			// checked before each wait, so a condition that already holds costs no frame.
			for (int i = 0; i < max * 60 && !seen(); i++) run.Do("wait 0.0167");
			// A timeout fails the test here instead of letting the play go on from the wrong
			// state.
			Assert.True(seen());
		}

		/// <summary>
		/// Inactive objects with the same name are skipped, and First throws when no active object
		/// matches, so a missing object fails the test at once.
		/// </summary>
		static GameObject Obj(string name) { return Engine.All().First(g => g.name == name && g.activeInHierarchy); }

		/// <summary>The graded result is saved for the level and the result page loaded.</summary>
		static void AssertResult(Run run, Level level, float score, Grade grade)
		{
			// The six seconds must cover the time from the last input until the result scene is
			// current.
			run.Do("wait 6");
			Assert.Equal("UI_GameResult", Engine.CurrentScene);
			Assert.Equal(score, GameUtil.GetInstance().gameScore, 2);
			Assert.Equal(grade, GameUtil.GetInstance().grade);
			// Both prefs arrays are indexed by the Level value, so only this level's slot is
			// checked.
			Assert.Equal((int)grade, PrefsUtil.GetIntArray("sag", true)[(int)level]);
			Assert.Equal(score, PrefsUtil.GetFloatArray("sap", true)[(int)level], 2);
		}

		static void AssertFailed(Run run)
		{
			run.Do("wait 1");
			// The dialog must exist and hang under GameDialogsController, which is how a failed
			// play is recognised.
			Assert.True(run.Find<DialogOut>() != null);
			Assert.Equal("GameDialogsController", run.Find<DialogOut>().transform.parent.name);
		}

		[Theory]
		[InlineData(false, 20, Grade.S)]
		[InlineData(true, 10, Grade.B)]
		public void SausageSticksWhenBothHandsHitInTheZone(bool sometimesOneHand, int sticks, Grade grade)
		{
			using (Run run = new Run("GameSausageStick_2"))
			{
				Transform sausage = Obj("SpriteSausage").transform;
				for (int i = 0; i < 20; i++)
				{
					// The press is made only while the sausage's local y is strictly between -90
					// and 90.
					Until(run, () => sausage.localPosition.y < 90 && sausage.localPosition.y > -90);
					// With sometimesOneHand, odd rounds press red alone, so only the 10 even
					// rounds of 20 count as sticks.
					if (sometimesOneHand && i % 2 == 1) run.Do("click GameSausage_Stick BtnRedClicked");
					else run.Do("click GameSausage_Stick BtnRedClicked+BtnBlueClicked");
					// The scene may change after the last sausage, so leaving the scene also ends
					// the wait.
					Until(run, () => sausage.localPosition.y > 300 || Engine.CurrentScene != "GameSausageStick_2");
				}
				Assert.Equal(sticks.ToString(), run.Find<GameSausage_Stick>().lblScore.text);
				AssertResult(run, Level.SausageStick, sticks, grade);
			}
		}

		[Theory]
		[InlineData(0f, false, 26f, Grade.S)]
		[InlineData(2f, true, 1048f, Grade.C)]
		public void HopscotchRetracesThePathEachWave(float pause, bool slip, float score, Grade grade)
		{
			using (Run run = new Run("GameHopscotch"))
			{
				// A grid square with two children takes blue and any other square takes red, so
				// the wrong button is always the other one.
				Func<int, string> step = i => Obj("Grid" + i).transform.childCount == 2 ? "BtnBlueClicked" : "BtnRedClicked";
				// A press before Go is not taken.
				run.Do("click GameHopscotch BtnRedClicked", "wait 2.2");
				// The replay clears the path laid so far, single squares too.
				run.Do("click GameHopscotch " + step(0), "wait 0.1", "click GameCommonController BtnPauseClicked", "click dialogPause BtnReplayClicked", "wait 2.2");
				// Once the replay has run, the Hopscotch object is back to a single child.
				Assert.Equal(1, Obj("Hopscotch").transform.childCount);
				// Wave w asks for w + 1 squares, so six waves take 21 presses in all.
				for (int w = 0; w < 6; w++)
				{
					if (slip && w == 3)
					{
						// A double square pressed as a single (and the other way) sends the character back.
						run.Do("click GameHopscotch " + (Obj("Grid0").transform.childCount == 2 ? "BtnRedClicked" : "BtnBlueClicked"), "wait 0.2");
						Assert.Equal(Vector3.zero, Obj("character").transform.localPosition);
					}
					// A press in the frame the path is done waits for the next square.
					for (int i = 0; i <= w; i++)
						run.Do("click GameHopscotch " + step(i) + (i == w ? "+BtnRedClicked+BtnBlueClicked" : ""));
					// The pause lengthens the time between waves, and that time is reflected in
					// the score: 26 with no pause against 1048 with a two-second pause.
					run.Do("wait " + pause);
				}
				AssertResult(run, Level.Hopscotch, score, grade);
			}
		}

		/// <summary>
		/// Indexed by the digit after "eyetestPrefab" in a symbol's name: 0 is blue, 1 is green and
		/// 2 is red.
		/// </summary>
		static string[] Buttons = { "BtnBlueClicked", "BtnGreenClicked", "BtnRedClicked" };

		[Theory]
		[InlineData(0f, 91f, Grade.S)]
		[InlineData(0.5f, 2841f, Grade.B)]
		public void EyetestNamesEachSymbolsDirection(float pause, float score, Grade grade)
		{
			using (Run run = new Run("GameEyetest"))
			{
				run.Do("wait 2.2");
				for (int w = 0; w < 5; w++)
				{
					// Wave w shows 10 + w symbols, so the count identifies the wave that has just
					// been drawn.
					Until(run, () => Symbols().Length == 10 + w);
					foreach (string s in Symbols())
						run.Do("click GameEyetest " + Buttons[s["eyetestPrefab".Length] - '0'], "wait " + pause);
				}
				AssertResult(run, Level.EyeTest, score, grade);
			}
		}

		static string[] Symbols()
		{
			// The symbols are the direct children of GOEyetestPos, taken in child order and
			// filtered by name prefix.
			return Obj("GOEyetestPos").transform.Cast<Transform>().Select(t => t.name).Where(n => n.StartsWith("eyetestPrefab")).ToArray();
		}

		[Fact]
		public void EyetestFailsOnAWrongDirection()
		{
			using (Run run = new Run("GameEyetest"))
			{
				// Adding 1 modulo 3 always picks a button other than the correct one: for digit 2
				// it gives (2 + 1) % 3 = 0, which is blue.
				run.Do("wait 2.2", "click GameEyetest " + Buttons[(Symbols()[0]["eyetestPrefab".Length] - '0' + 1) % 3]);
				AssertFailed(run);
				Assert.Equal("Press the right direction.", run.Find<GameDialogsController>().lblInstantFailMessage.text);
			}
		}

		/// <summary>
		/// Indexed by the digit in a layer's name; digits 0 and 1 have no button here.
		/// </summary>
		static readonly string[] Layers = { null, null, "BtnRedClicked", "BtnGreenClicked", "BtnBlueClicked" };

		[Theory]
		[InlineData(0f, 28f, Grade.S)]
		[InlineData(0.7f, 1220f, Grade.B)]
		public void HamburgerCopiesTheSampleBurger(float pause, float score, Grade grade)
		{
			using (Run run = new Run("GameHamburger"))
			{
				run.Do("wait 2.2");
				for (int w = 0; w < 4; w++)
				{
					// A wave starts once GOHbgDefaultPos holds exactly one child.
					Until(run, () => Obj("GOHbgDefaultPos").transform.childCount == 1);
					int[] sample = Obj("GOHbgSample").transform.Cast<Transform>().Select(t => t.name["burgerLayerPrefab".Length] - '0').ToArray();
					// The sample's first and last layers are skipped, so a sample of six layers
					// gives four presses.
					foreach (int layer in sample.Skip(1).Take(sample.Length - 2)) run.Do("click GameHamburger " + Layers[layer], "wait " + pause);
				}
				AssertResult(run, Level.Hamburger, score, grade);
			}
		}

		[Fact]
		public void HamburgerFailsOnAWrongLayer()
		{
			using (Run run = new Run("GameHamburger"))
			{
				run.Do("wait 2.2", "click GameHamburger BtnRedClicked");
				AssertFailed(run);
				Assert.Equal("Choose the right food.", run.Find<GameDialogsController>().lblInstantFailMessage.text);
			}
		}

		[Fact]
		public void MusicTapAveragesTheHitNotes()
		{
			using (Run run = new Run("GameMusicTap"))
			{
				run.Do("wait 2");
				for (int i = 0; i < 4; i++)
				{
					// It enters the line a frame before it reaches the centre; the last one is pressed three
					// frames late, well off the centre.
					Until(run, () => GameObject.Find("mt_red(Clone)") != null && Obj("mt_red(Clone)").transform.position.y < 12);
					// The first three notes are pressed with no delay, and the fourth 0.05 s late.
					run.Do("touch posBlackLine mt_red(Clone)", i < 3 ? "wait 0" : "wait 0.05", "click posBlackLine BtnRedClicked", "wait 0.6");
				}
				// After the four notes the score shows 81.
				Assert.Equal("81", run.Find<GameMusic_Tap>().lblScore.text);
				// A press with no note in the line shows the cross and scores nothing.
				run.Do("click posBlackLine BtnGreenClicked");
				Assert.True(Obj("ImgCrossGreen").GetComponent<UISprite>().alpha > 0.9f);
				// A blue note touching GameMusic_Tap takes one life and lowers the score from 81
				// to 65.
				run.Do("touch GameMusic_Tap mt_blue(Clone)");
				Assert.Equal("29", run.Find<GameMusic_Tap>().lblLife.text);
				Assert.Equal("65", run.Find<GameMusic_Tap>().lblScore.text);
				// The 90-second wait lets the song run out, which ends the game.
				run.Do("wait 90");
				AssertResult(run, Level.MusicTap, 65, Grade.D);
			}
		}

		[Fact]
		public void MusicTapFailsWhenTheLivesRunOut()
		{
			using (Run run = new Run("GameMusicTap"))
			{
				run.Do("wait 2.2");
				// One touch leaves 29 lives, so 31 touches run past zero.
				for (int i = 0; i < 31; i++) run.Do("touch GameMusic_Tap mt_blue(Clone)");
				AssertFailed(run);
			}
		}

		static readonly string[] Colours = { "BtnRedClicked", "BtnGreenClicked", "BtnBlueClicked" };

		/// <summary>The exit the ghost reaches: from its start column down the steps, across each rung it meets.</summary>
		static int GhostExit()
		{
			// Dividing x by 150 and rounding, then adding 1, maps x of -150, 0 and 150 to columns
			// 0, 1 and 2.
			int col = Mathf.RoundToInt(Obj("ImgGhost").transform.position.x / 150) + 1;
			for (int k = 0; k < 10; k++)
				foreach (Transform rung in Obj("Step" + k).transform)
				{
					// A rung left of x = -1 joins columns 0 and 1; any other rung joins columns 1
					// and 2.
					bool left = rung.position.x < -1;
					// On a left rung, 1 - col swaps 0 and 1; on a right rung, 3 - col swaps 1 and
					// 2. Starting in column 0 and meeting a left rung and then a right rung gives
					// 0, then 1, then 2.
					if (left && col < 2) col = 1 - col;
					else if (!left && col > 0) col = 3 - col;
				}
			return col;
		}

		[Theory]
		[InlineData(0f, 16f, Grade.S)]
		[InlineData(2.5f, 2516f, Grade.B)]
		public void GhostLegPicksTheExitAlongTheRungs(float pause, float score, Grade grade)
		{
			using (Run run = new Run("GameGhostLeg"))
			{
				for (int w = 0; w < 10; w++)
				{
					// The timer starts once the ladder is shown (and is back at 0000 for the next wave).
					Until(run, () => run.Find<GameCommonController>().lblTimer1.text == "0000");
					Until(run, () => run.Find<GameCommonController>().lblTimer1.text != "0000");
					run.Do("wait " + pause, "click GameGhostLeg " + Colours[GhostExit()]);
				}
				AssertResult(run, Level.GhostLeg, score, grade);
			}
		}

		[Fact]
		public void GhostLegFailsOnAWrongExit()
		{
			using (Run run = new Run("GameGhostLeg"))
			{
				Until(run, () => run.Find<GameCommonController>().lblTimer1.text != "0000");
				// The press is made one column off, and six seconds are allowed for the fail
				// dialog.
				run.Do("click GameGhostLeg " + Colours[(GhostExit() + 1) % 3], "wait 6");
				AssertFailed(run);
				Assert.Equal(Localization.instance.Get("lv_Emoji_fail_1"), run.Find<GameDialogsController>().lblInstantFailMessage.text);
			}
		}

		/// <summary>
		/// Gives the hand's distance from twelve in degrees, from 0 to 180: z = 350 gives 10.
		/// </summary>
		static float HandError() { float z = Obj("ImgLongHand").transform.eulerAngles.z; return Math.Min(z, 360 - z); }

		[Theory]
		[InlineData(false, 2.48f, Grade.S)]
		[InlineData(true, 15.15f, Grade.D)]
		public void Clock12StopsTheLongHandAtTwelve(bool missFirst, float score, Grade grade)
		{
			using (Run run = new Run("GameClock12"))
			{
				run.Do("wait 2.2");
				if (missFirst)
				{
					// A replay while the cross shows starts without it.
					Until(run, () => HandError() > 170);
					run.Do("click GameClock12 BtnGreenClicked", "click GameCommonController BtnPauseClicked", "click dialogPause BtnReplayClicked");
					Assert.Null(GameObject.Find("ImgCross"));
					run.Do("wait 2.2");
					Until(run, () => HandError() > 170);
					run.Do("click GameClock12 BtnGreenClicked");
					Assert.True(Obj("ImgCross").activeSelf);
				}
				for (int i = 0; i < 12; i++)
				{
					float stopped = Obj("ImgLongHand").transform.eulerAngles.z;
					// The hand must move again after the previous stop, so the same stop is not
					// counted twice.
					Until(run, () => Obj("ImgLongHand").transform.eulerAngles.z != stopped);
					// The stop is pressed within 6.1 degrees of twelve.
					Until(run, () => HandError() < 6.1f);
					run.Do("click GameClock12 BtnRedClicked");
				}
				AssertResult(run, Level.Clock12, score, grade);
			}
		}

		static void Tap(Run run, Transform t) { Tap(run, t.position); }

		static void Tap(Run run, Vector3 world)
		{
			// Adds 480 and 320, so the world origin becomes the mouse point (480, 320).
			string at = (480 + world.x) + " " + (320 + world.y);
			run.Do("mouse " + at + " down", "mouse " + at + " up");
		}

		[Theory]
		[InlineData(false, 18.65f, Grade.S)]
		[InlineData(true, 27.51f, Grade.B)]
		public void NeurastheniaClearsTheEightPairs(bool mismatchFirst, float score, Grade grade)
		{
			using (Run run = new Run("GameNeurasthenia"))
			{
				run.Do("wait 2.2");
				NU_card[] cards = Engine.All().Where(g => g.name == "NU_card(Clone)").Select(g => g.GetComponent<NU_card>()).ToArray();
				Assert.Equal(16, cards.Length);
				// Cards are grouped by material name, so each group is meant to hold one pair.
				var pairs = cards.GroupBy(c => c.GetComponent<Renderer>().material.name).ToArray();
				if (mismatchFirst)
				{
					// Two different faces turn back down.
					Tap(run, pairs[0].First().transform);
					Tap(run, pairs[1].First().transform);
					run.Do("wait 2.5");
					Assert.False(pairs[0].First().isUp || pairs[1].First().isUp);
				}
				foreach (var pair in pairs)
				{
					Tap(run, pair.First().transform);
					Tap(run, pair.Last().transform);
					// The variant with the mismatch waits 3.3 s after each pair, against 2.4 s,
					// which accounts for its higher score.
					run.Do("wait " + (mismatchFirst ? 3.3 : 2.4));
					// A destroyed Unity object compares equal to null, so this proves both cards
					// were removed.
					Assert.True(pair.All(c => c == null));
				}
				AssertResult(run, Level.Neurasthenia, score, grade);
			}
		}

		static Transform[] Marks()
		{
			// Only marks under GrpPicA that are not yet clicked are returned, so the count falls
			// as marks are found.
			return Obj("GrpPicA").GetComponentsInChildren<FD_Mark>().Where(m => !m.isClick).Select(m => m.transform).ToArray();
		}

		[Theory]
		[InlineData(0f, 0.7f, Grade.S)]
		[InlineData(1.5f, 34.6f, Grade.B)]
		public void FindDifferencesTapsTheFiveMarksOfFivePictures(float pause, float score, Grade grade)
		{
			using (Run run = new Run("GameFindDifferences"))
			{
				run.Do("wait 2.2");
				for (int w = 0; w < 5; w++)
				{
					Until(run, () => Marks().Length == 5);
					if (pause > 0 && w == 1)
					{
						// A tap on the picture away from the marks shows the cross there and finds nothing.
						Tap(run, Obj("PicBG").transform.position + new Vector3(60, 60, 0));
						Assert.True(Obj("ImgCross").activeSelf);
						run.Do("wait 0.7");
						Assert.Equal(5, Marks().Length);
					}
					foreach (Transform mark in Marks()) { Tap(run, mark); run.Do("wait " + pause); }
				}
				AssertResult(run, Level.FindDifferences, score, grade);
			}
		}

		[Theory]
		[InlineData(0f, false, 0.21f, Grade.S)]
		[InlineData(0.4f, true, 6.05f, Grade.D)]
		public void BoxClearClearsTheBoxesInOrder(float pause, bool wrongFirst, float score, Grade grade)
		{
			using (Run run = new Run("GameBoxClear"))
			{
				run.Do("wait 2.2");
				for (int i = 1; i < 15; i++)
				{
					Transform box = Engine.All().First(g => g.activeInHierarchy && g.GetComponent<UISprite>() != null && g.GetComponent<UISprite>().spriteName == "box_clear_box_" + i).transform;
					// Dividing x by 200 and rounding, then adding 1, gives column 0, 1 or 2, which
					// indexes Colours.
					int column = Mathf.RoundToInt(box.position.x / 200) + 1;
					if (wrongFirst && i == 1)
					{
						// A wrong column shows the cross and locks the buttons for 0.6 s.
						run.Do("click GameBoxClear " + Colours[(column + 1) % 3], "click GameBoxClear " + Colours[column]);
						Assert.True(Obj("ImgCross").activeSelf);
						Assert.True(box != null);
						run.Do("wait 0.6");
					}
					run.Do("click GameBoxClear " + Colours[column], "wait " + pause);
					// The box counts as cleared only once it has been destroyed.
					Assert.True(box == null);
				}
				AssertResult(run, Level.BoxClear, score, grade);
			}
		}

		static int[] Notes()
		{
			// Reads the digit after "audioPiano" in the name of each clip heard, in the order the
			// clips were played.
			return AudioSource.Heard.Where(c => c.name.StartsWith("audioPiano")).Select(c => c.name["audioPiano".Length] - '0').ToArray();
		}

		[Theory]
		[InlineData(5, Grade.E)]
		[InlineData(9, Grade.C)]
		public void PianoRepeatsTheMelodyUntilAWrongKey(int waves, Grade grade)
		{
			using (Run run = new Run("GamePiano"))
			{
				// The list is cleared first so that only this run's notes are counted.
				AudioSource.Heard.Clear();
				for (int w = 0; w <= waves; w++)
				{
					// Wave w plays 3 + w notes.
					Until(run, () => Notes().Length == 3 + w);
					int[] notes = Notes();
					if (w == 0)
					{
						// A key pressed while the melody still sounds is not taken.
						run.Do("click GamePiano BtnPianoKey" + notes[0] + "Clicked");
						Assert.Equal(3, Notes().Length);
					}
					run.Do("wait 0.6");
					// After the cleared waves, a key other than the melody's first ends the game.
					if (w == waves) notes = new[] { (notes[0] + 1) % 7 };
					foreach (int n in notes) run.Do("click GamePiano BtnPianoKey" + n + "Clicked");
					// The list is cleared again so that the next wave's count starts from zero.
					AudioSource.Heard.Clear();
				}
				// The timer label shows the number of cleared waves in three digits, so 9 reads
				// "009".
				Assert.Equal(waves.ToString("D3"), run.Find<GameCommonController>().lblTimer1.text);
				AssertResult(run, Level.Piano, waves, grade);
			}
		}
	}
}
