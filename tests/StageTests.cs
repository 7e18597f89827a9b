/*
 * Exercises the stage selection scene: the helpers move the mouse onto stage buttons and call the
 * owning page's click, drag the list a page at a time, read button sprites and record grades
 * through GameUtil as the result page does. Each test opens a Run on a scene, and several reuse
 * one DataDir so grades, unlocks and coins saved in one run shape the buttons, tier and tutorial
 * flow seen in the next. Taps only work after the first swipe removes the swipe hint, which is why
 * several tests swipe away and back first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StageTests
	{
		/// <summary>A player's tap on stage button i (0-23) of the page on screen: the mouse to the button, then the page's click.</summary>
		static void Tap(Run run, int i)
		{
			// Button offsets are relative to the screen's centre, hence +480 and +320 for a 960 by
			// 640 screen; six buttons make a page, so button 7 clicks Page2.
			Vector3 p = Host.SceneTable.Positions["GUIStageSelection.buttonList[" + i + "]"];
			run.Do("mouse " + (int)(480 + p.x) + " " + (int)(320 + p.y), "click Page" + (i / 6 + 1) + " OnClick");
		}

		/// <summary>Drags the stage list by dx pixels (960 a page, the screen's width) and lets it settle.</summary>
		static void Swipe(Run run, int dx)
		{
			// Press at x 600, drag by dx, release, then wait a second for the list to snap to a
			// page; -960 moves to the next page.
			run.Do("mouse 600 320 down", "mouse " + (600 + dx) + " 320", "mouse " + (600 + dx) + " 320 up", "wait 1");
		}

		static UISprite Sprite(Run run, int button, string part)
		{
			return run.Find<Transform>("buttonList" + button).Find(part).GetComponent<UISprite>();
		}

		static bool Shown(Run run, string name) { return run.Find<Transform>(name) != null; }

		/// <summary>Records a played stage as the result page does.</summary>
		static void Record(int index, Grade grade)
		{
			GameUtil u = GameUtil.GetInstance();
			u.currentGameListIndex = index;
			u.gameLevel = (Level)u.gameList[index];
			u.grade = grade;
			// Score is fixed at 10 and bigger counts as better, so only the grade varies between
			// calls.
			u.gameScore = 10;
			u.setScoreGradeAndPoint(true);
		}

		[Fact]
		public void FreshSaveOpensStageOneThroughNameDescriptionAndTutorialToItsGame()
		{
			using (Run run = new Run())
			{
				run.Do("click GUIMainMenu BtnPlayClicked", "wait 1");
				Assert.Equal("icon_dice", Sprite(run, 1, "icon").spriteName);
				Assert.Equal("stage_cover", Sprite(run, 0, "cover").spriteName);
				// Only the first stage is open, marked new; the unlock badge sits on the second,
				// the one that coins can open.
				Assert.True(Sprite(run, 0, "new").enabled);
				Assert.All(Enumerable.Range(1, 23), i => Assert.Equal("stage_cover_lock", Sprite(run, i, "cover").spriteName));
				Assert.Equal(new[] { 1 }, Enumerable.Range(0, 24).Where(i => Sprite(run, i, "unlock").enabled));
				Assert.True(Shown(run, "dragTur"));
				Tap(run, 0);
				// A tap while the swipe hint is showing opens nothing.
				Assert.False(Shown(run, "GUIStageName"));

				// The swipe hint goes with the first swipe; the next page's goal bar rises for an Easy player.
				Swipe(run, -960);
				Assert.False(Shown(run, "dragTur"));
				Assert.Equal("dot_active", run.Find<UISprite>("dot1").spriteName);
				// For an Easy player the second page's goal bar stands at 39; the tier test
				// expects -39 once a tier is reached.
				Assert.Equal(39f, run.Find<Transform>("ImgGoalBar0").localPosition.y, 3);
				Swipe(run, 960);
				Assert.Equal("dot_active", run.Find<UISprite>("dot0").spriteName);

				Tap(run, 0);
				Assert.Equal("Stage 1", run.Find<UILabel>("lblStage").text);
				Assert.Equal(new[] { "Whack", "a", "Mole" }, new[] { "lblRow1", "lblRow2", "lblRow3" }.Select(n => run.Find<UILabel>(n).text));
				run.Do("wait 3.5");
				Assert.False(Shown(run, "GUIStageName"));
				Assert.Equal("Stage 1", run.Find<UILabel>("lblStageNum").text);
				Assert.Equal("Hit as many moles as you can in 10 seconds.", run.Find<UILabel>("lblDescrption").text);
				Assert.Equal(new[] { "7pts", "15pts", "24pts", "26pts", "28pts", "30pts" }, Enumerable.Range(0, 6).Select(i => run.Find<UILabel>("lblScore" + i).text));
				// With no grade yet the pointer sits at the sixth mark.
				Assert.Equal(run.Find<Transform>("ImgScore6").localPosition.x, run.Find<Transform>("ImgPointer").localPosition.x);
				Assert.False(Shown(run, "arcadeTarget"));

				run.Do("click GUIStageDescription BtnPlayClicked");
				Assert.False(Shown(run, "GUIStageDescription"));
				run.Do("click DialogTutorial BtnPlayClicked");
				Assert.Equal("GameWhackAMole", Engine.CurrentScene);
				Assert.NotNull(run.Find<GameWhackAMole>());
			}
		}

		[Fact]
		public void GradedStageOpensTheNextWhoseSecondPlaySkipsTheTutorial()
		{
			string dir;
			using (Run run = new Run("UI_GameSelection"))
			{
				dir = run.DataDir;
				run.Do("wait 1");
				// A B on stage 0 opens stage 1 and moves the unlock badge on to stage 2.
				Record(0, Grade.B);
			}
			using (Run run = new Run("UI_GameSelection", dir))
			{
				run.Do("wait 1");
				Assert.False(Shown(run, "dragTur"));
				Assert.Equal("score_b", Sprite(run, 0, "grade").spriteName);
				Assert.Equal("stage_cover", Sprite(run, 1, "cover").spriteName);
				Assert.Equal(new[] { 2 }, Enumerable.Range(0, 24).Where(i => Sprite(run, i, "unlock").enabled));
				Tap(run, 1);
				Assert.Equal("Stage 2", run.Find<UILabel>("lblStage").text);
				run.Do("wait 3", "click GUIStageDescription BtnPlayClicked", "click DialogTutorial BtnPlayClicked");
				Assert.Equal("GameDice", Engine.CurrentScene);
				Record(1, Grade.C);
			}
			using (Run run = new Run("UI_GameSelection", dir))
			{
				run.Do("wait 1");
				Tap(run, 1);
				run.Do("wait 3.5");
				// The pointer now marks the C grade, and Play goes straight to the game because
				// the tutorial was seen once.
				Assert.Equal(run.Find<Transform>("ImgScore2").localPosition.x, run.Find<Transform>("ImgPointer").localPosition.x);
				run.Do("click GUIStageDescription BtnPlayClicked");
				Assert.Equal("GameDice", Engine.CurrentScene);
			}
		}

		[Fact]
		public void EveryStageIsChosenByATapOnItsButton()
		{
			string dir;
			using (Run run = new Run("UI_GameSelection"))
			{
				dir = run.DataDir;
				// Unlocks every stage so all 24 buttons answer taps.
				PrefsUtil.SaveValue(PrefsUtil.UnlockAll, 1, true);
			}
			using (Run run = new Run("UI_GameSelection", dir))
			{
				run.Do("wait 1");
				for (int i = 0; i < 24; i++)
				{
					// Moves to the next page before buttons 6, 12 and 18.
					if (i > 0 && i % 6 == 0) Swipe(run, -960);
					Tap(run, i);
					Assert.Equal("Stage " + (i + 1), run.Find<UILabel>("lblStage").text);
					Assert.Equal(GameUtil.GetInstance().gameList[i], (int)GameUtil.GetInstance().gameLevel);
					run.Do("click GUIStageName BtnHomeClicked");
				}
			}
		}

		[Theory]
		[InlineData(200, 1)]
		[InlineData(200, 0)]
		[InlineData(0, 1)]
		public void UnlockBadgeSpendsTwoHundredCoinsOrLeadsToTheShop(int coins, int button)
		{
			using (Run run = new Run("UI_GameSelection"))
			{
				ShopUtil.GetInstance().AddCoins(coins);
				run.Do("wait 1");
				// Swiping away and back removes the swipe hint so the tap opens the unlock dialog.
				Swipe(run, -960);
				Swipe(run, 960);
				Tap(run, 1);
				string title = coins < 200 ? "Dialog_not_enough_cheats_title" : "Dialog_stage_selection_unlock_title";
				Assert.Equal(Localization.instance.Get(title), NativeDialogs.Instance.Pending.Title);
				run.Do("answer " + button, "wait 1");
				bool spent = coins >= 200 && button == 1;
				Assert.Equal(spent ? 0 : coins, PrefsUtil.GetInt(PrefsUtil.Coins, 0, true));
				Assert.Equal(spent ? 0 : 1, PrefsUtil.GetIntArray("irl", true)[(int)Level.Dice]);
				// Only answering 1 without enough coins leaves for the main menu with the shop
				// open; otherwise the badge stays on stage 1 or, after paying, moves to stage 2.
				Assert.Equal(coins < 200 && button == 1 ? "MainMenu" : "UI_GameSelection", Engine.CurrentScene);
				if (Engine.CurrentScene == "MainMenu") Assert.True(Shown(run, "GUIShop"));
				else Assert.Equal(spent ? 2 : 1, Enumerable.Range(0, 24).Single(i => Sprite(run, i, "unlock").enabled));
			}
		}

		[Theory]
		[InlineData(3, 5, PlayerLevel.Normal)]
		[InlineData(8, 11, PlayerLevel.Hard)]
		[InlineData(14, 17, PlayerLevel.Insane)]
		public void SGradesRaiseTheTierAndOpenTheNextPage(int sGrades, int lastOfPage, PlayerLevel tier)
		{
			string dir;
			GameUtil u;
			using (Run run = new Run("UI_GameSelection"))
			{
				dir = run.DataDir;
				run.Do("wait 1");
				u = GameUtil.GetInstance();
				// For example 3 S and lastOfPage 5: stages 0 to 2 get S, 3 and 4 get E, and the
				// first stage of the next page, gameList[6], stays locked until stage 5 is
				// recorded.
				for (int i = 0; i < lastOfPage; i++) Record(i, i < sGrades ? Grade.S : Grade.E);
				Assert.Equal(1, u.GetGameUtilisRoomLock(u.gameList[lastOfPage + 1]));
				Record(lastOfPage, Grade.E);
				Assert.Equal(0, u.GetGameUtilisRoomLock(u.gameList[lastOfPage + 1]));
			}
			using (Run run = new Run("UI_GameSelection", dir))
			{
				run.Do("wait 1");
				Assert.Equal(tier, GameUtil.GetInstance().currentPlayerLevel);
				Assert.True(Sprite(run, 0, "star1").enabled && Sprite(run, 0, "star2").enabled && !Sprite(run, 0, "new").enabled);
				Assert.Equal("score_e", Sprite(run, lastOfPage, "grade").spriteName);
				Assert.Equal("stage_cover", Sprite(run, lastOfPage + 1, "cover").spriteName);
				Assert.True(Sprite(run, lastOfPage + 2, "unlock").enabled);
				// Each tier marker shows only while that tier is not yet reached.
				Assert.Equal(new[] { tier < PlayerLevel.Normal, tier < PlayerLevel.Hard, tier < PlayerLevel.Insane },
					new[] { "img3s", "img10s", "imgInsaneS" }.Select(n => Shown(run, n)));
				// The tier's enum value counts pages, so the swipe lands on the page whose goal
				// bar has been lowered.
				Swipe(run, -960 * (int)tier);
				Assert.Equal(-39f, run.Find<Transform>("ImgGoalBar" + ((int)tier - 1)).localPosition.y, 3);
			}
		}

		[Theory]
		[InlineData(false, false, "GUIStageSelection")]
		[InlineData(true, false, "GUIStageName")]
		[InlineData(false, true, "GUIArcade")]
		[InlineData(true, true, "GUIStageName")]
		public void SelectionSceneOpensThePageItsFlagsAskFor(bool namePage, bool arcadePage, string page)
		{
			using (Run run = new Run("UI_GameSelection"))
			{
				run.Do("wait 1");
				GameUtil.GetInstance().GoToSelectionPage(null, run.Find<Transform>("guiLoading").gameObject, namePage, arcadePage);
				run.Do("wait 1");
				Assert.Equal(new[] { page }, new[] { "GUIStageSelection", "GUIStageName", "GUIArcade" }.Where(n => Shown(run, n)));
				// The flag that opened the page is cleared once it is used; with both set, the
				// name page wins.
				Assert.False(namePage ? GameUtil.GetInstance().isGoingToGameNamePage : GameUtil.GetInstance().isGoingToArcadePage);
			}
		}

		[Theory]
		[InlineData(2, false, "GameFootball")]
		[InlineData(0, true, "GameWhackAMole")]
		public void UntutoredStageOrArcadeModeLoadsTheGameAtOnce(int index, bool arcade, string scene)
		{
			using (Run run = new Run("UI_GameSelection"))
			{
				run.Do("wait 1");
				GameUtil u = GameUtil.GetInstance();
				u.currentGameListIndex = index;
				u.gameLevel = (Level)u.gameList[index];
				u.GoToGameNamePage(null, run.Find<Transform>("guiLoading").gameObject, arcade);
				run.Do("wait 4");
				// Stage 2 has no tutorial, and arcade mode shows its target instead of the score
				// plate; both go from Play straight to the game.
				Assert.Equal(arcade, Shown(run, "arcadeTarget"));
				Assert.Equal(!arcade, Shown(run, "scorePlate"));
				run.Do("click GUIStageDescription BtnPlayClicked");
				Assert.Equal(scene, Engine.CurrentScene);
			}
		}

		[Fact]
		public void HomeButtonsGoBackAndBackLeavesForTheMenu()
		{
			using (Run run = new Run("UI_GameSelection"))
			{
				run.Do("wait 1");
				Swipe(run, -960);
				Swipe(run, 960);
				Tap(run, 0);
				// The wait lets the name page close before checking that the description page did
				// not open behind it.
				run.Do("click GUIStageName BtnHomeClicked", "wait 3");
				Assert.True(Shown(run, "GUIStageSelection"));
				Assert.False(Shown(run, "GUIStageDescription"));
				Tap(run, 0);
				run.Do("wait 3", "click GUIStageDescription BtnHomeClicked");
				Assert.True(Shown(run, "GUIStageSelection"));
				run.Do("key Escape", "wait 1");
				Assert.Equal("MainMenu", Engine.CurrentScene);
			}
		}
	}
}
