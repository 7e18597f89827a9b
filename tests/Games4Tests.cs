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
			for (int i = 0; i < max * 60 && !seen(); i++) run.Do("wait 0.0167");
			Assert.True(seen());
		}

		static GameObject Obj(string name) { return Engine.All().First(g => g.name == name && g.activeInHierarchy); }

		/// <summary>The graded result is saved for the level and the result page loaded.</summary>
		static void AssertResult(Run run, Level level, float score, Grade grade)
		{
			run.Do("wait 3");
			Assert.Equal("UI_GameResult", Engine.CurrentScene);
			Assert.Equal(score, GameUtil.GetInstance().gameScore, 2);
			Assert.Equal(grade, GameUtil.GetInstance().grade);
			Assert.Equal((int)grade, PrefsUtil.GetIntArray("sag", true)[(int)level]);
			Assert.Equal(score, PrefsUtil.GetFloatArray("sap", true)[(int)level], 2);
		}

		static void AssertFailed(Run run)
		{
			run.Do("wait 1");
			Assert.True(run.Find<DialogOut>() != null);
			Assert.Equal("GameDialogsController", run.Find<DialogOut>().transform.parent.name);
		}

		[Theory]
		[InlineData(false, 21, Grade.S)]
		[InlineData(true, 11, Grade.B)]
		public void SausageSticksWhenBothHandsHitInTheZone(bool sometimesOneHand, int sticks, Grade grade)
		{
			using (Run run = new Run("GameSausageStick_2"))
			{
				Transform sausage = Obj("SpriteSausage").transform;
				for (int i = 0; i < 21; i++)
				{
					Until(run, () => sausage.localPosition.y < 90 && sausage.localPosition.y > -90);
					if (sometimesOneHand && i % 2 == 1) run.Do("click GameSausage_Stick BtnRedClicked");
					else run.Do("click GameSausage_Stick BtnRedClicked+BtnBlueClicked");
					Until(run, () => sausage.localPosition.y > 300 || Engine.CurrentScene != "GameSausageStick_2");
				}
				Assert.Equal(sticks.ToString(), run.Find<GameSausage_Stick>().lblScore.text);
				AssertResult(run, Level.SausageStick, sticks, grade);
			}
		}
			[Theory]
		[InlineData(0f, false, 35f, Grade.S)]
		[InlineData(2f, true, 1056f, Grade.C)]
		public void HopscotchRetracesThePathEachWave(float pause, bool slip, float score, Grade grade)
		{
			using (Run run = new Run("GameHopscotch"))
			{
				run.Do("click GameHopscotch BtnRedClicked", "wait 2.2");
				for (int w = 0; w < 6; w++)
				{
					if (slip && w == 3)
					{
						// A double square pressed as a single (and the other way) sends the character back.
						run.Do("click GameHopscotch " + (Obj("Grid0").transform.childCount == 2 ? "BtnRedClicked" : "BtnBlueClicked"), "wait 0.2");
						Assert.Equal(Vector3.zero, Obj("character").transform.localPosition);
					}
					for (int i = 0; i <= w; i++)
						run.Do("click GameHopscotch " + (Obj("Grid" + i).transform.childCount == 2 ? "BtnBlueClicked" : "BtnRedClicked"));
					run.Do("wait " + pause);
				}
				AssertResult(run, Level.Hopscotch, score, grade);
			}
		}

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
					Until(run, () => Symbols().Length == 10 + w);
					foreach (string s in Symbols())
						run.Do("click GameEyetest " + Buttons[s["eyetestPrefab".Length] - '0'], "wait " + pause);
				}
				AssertResult(run, Level.EyeTest, score, grade);
			}
		}

		static string[] Symbols()
		{
			return Obj("GOEyetestPos").transform.Cast<Transform>().Select(t => t.name).Where(n => n.StartsWith("eyetestPrefab")).ToArray();
		}

		[Fact]
		public void EyetestFailsOnAWrongDirection()
		{
			using (Run run = new Run("GameEyetest"))
			{
				run.Do("wait 2.2", "click GameEyetest " + Buttons[(Symbols()[0]["eyetestPrefab".Length] - '0' + 1) % 3]);
				AssertFailed(run);
				Assert.Equal("Press the right direction.", run.Find<GameDialogsController>().lblInstantFailMessage.text);
			}
		}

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
					Until(run, () => Obj("GOHbgDefaultPos").transform.childCount == 1);
					int[] sample = Obj("GOHbgSample").transform.Cast<Transform>().Select(t => t.name["burgerLayerPrefab".Length] - '0').ToArray();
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
					Until(run, () => Math.Abs(Obj("mt_red(Clone)").transform.position.y) < 4);
					// The last one is pressed three frames late: well off the line's centre.
					run.Do("touch posBlackLine mt_red(Clone)", i < 3 ? "wait 0" : "wait 0.05", "click posBlackLine BtnRedClicked", "wait 0.6");
				}
				Assert.Equal("81", run.Find<GameMusic_Tap>().lblScore.text);
				// A press with no note in the line shows the cross and scores nothing.
				run.Do("click posBlackLine BtnGreenClicked");
				Assert.True(Obj("ImgCrossGreen").GetComponent<UISprite>().alpha > 0.9f);
				run.Do("touch GameMusic_Tap mt_blue(Clone)");
				Assert.Equal("29", run.Find<GameMusic_Tap>().lblLife.text);
				Assert.Equal("65", run.Find<GameMusic_Tap>().lblScore.text);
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
				for (int i = 0; i < 31; i++) run.Do("touch GameMusic_Tap mt_blue(Clone)");
				AssertFailed(run);
			}
		}
	}
}
