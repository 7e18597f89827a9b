/*
 * Drives the game's result flow end to end: a Run hosts a scene, the helpers either play GameNose
 * by clicking or set GameUtil as a finished game would, then poll until the result or leaderboard
 * page appears and read its labels, stored prefs, dialog boxes, ad counters and the server's
 * scores. Save data lives in the run's data directory, so passing one run's DataDir to the next
 * carries records and coins forward. WithFacebook brackets any body that needs a signed-in user,
 * and the static ad and dialog counters are read after a run's commands.
 */
using System;
using System.Globalization;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ResultTests
	{
		/// <summary>GameNose: pulls the 37 hairs and says done after the given seconds of play.</summary>
		static void PlayNose(Run run, float seconds)
		{
			run.Do("wait 2.2");
			for (int i = 0; i < 37; i++) run.Do("click GameNose BtnRedClicked");
			// The 37 clicks are counted as 37/60 s, so the last wait is shortened by that much to
			// make the whole play last the given seconds; for 4.5 it waits about 3.883 s.
			// InvariantCulture keeps a point as the decimal sign whatever the machine's locale.
			run.Do("wait " + (seconds - 37 / 60f).ToString(CultureInfo.InvariantCulture), "click GameNose BtnBlueClicked");
		}

		/// <summary>Leaves GameUtil as GameBase.CalculateScore does after a game of the level, then opens the result page.</summary>
		static void Finish(Level level, float score, Grade grade)
		{
			GameUtil g = GameUtil.GetInstance();
			GameData data = GameDataUtil.GetInstance().gameDataList[(int)level];
			// Saved scores are read before setScoreGradeAndPoint runs, and every field it may read
			// is set first, since it is passed only whether a bigger score is better.
			g.ReadGameScores();
			g.gameLevel = level;
			// Array.IndexOf gives -1 if the level is not in gameList.
			g.currentGameListIndex = Array.IndexOf(g.gameList, (int)level);
			g.gameScorePoint = data.scorePoint;
			g.gameScore = score;
			g.gameScoreUnit = data.scoreUnit;
			g.grade = grade;
			g.setScoreGradeAndPoint(data.biggerScoreIsHigher);
			Engine.LoadScene("UI_GameResult");
		}

		/// <summary>
		/// Polls every 0.05 s of game time, at most seconds × 20 times (400 for the default 20 s).
		/// The condition is checked once more at the end, so a state reached during the last wait
		/// still counts.
		/// </summary>
		static bool Until(Run run, Func<bool> done, float seconds = 20f)
		{
			for (int i = 0; i < seconds * 20 && !done(); i++) run.Do("wait 0.05");
			return done();
		}

		/// <summary>Waits until the dial stops on the grade.</summary>
		static bool Dial(Run run)
		{
			// The dial turns 30 degrees per grade step, so a grade whose enum value is 2 waits for
			// 60; the first Find guards against the page not existing yet.
			return Until(run, () => run.Find<GUIResult>() != null && run.Find<GUIResult>().rotateZ >= 30 * (int)GameUtil.GetInstance().grade);
		}

		/// <summary>Waits until the leaderboard page has opened and started.</summary>
		static bool Leaderboard(Run run) { return Until(run, () => run.Find<GUIResultLeaderboard>() != null) && run.Do("wait 0.05") != null; }

		static bool Active(Run run, string name) { return run.Find<Transform>(name) != null; }

		static string Text(Run run, string name) { return run.Find<UILabel>(name).text; }

		/// <summary>
		/// Null when no native dialog is waiting, otherwise the title of the one on top.
		/// </summary>
		static string Box() { return NativeDialogs.Instance.Pending == null ? null : NativeDialogs.Instance.Pending.Title; }

		/// <summary>
		/// Sets the Facebook user and friends through environment variables and resets FB so it
		/// reads them; the finally block removes both and resets again even when the body throws,
		/// so no later test inherits a user.
		/// </summary>
		static void WithFacebook(string user, string friends, Action body)
		{
			try
			{
				Environment.SetEnvironmentVariable("FB_USER", user);
				Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
				Facebook.Unity.FB.Reset();
				body();
			}
			finally
			{
				Environment.SetEnvironmentVariable("FB_USER", null);
				Environment.SetEnvironmentVariable("FB_FRIENDS", null);
				Facebook.Unity.FB.Reset();
			}
		}

		[Fact]
		public void TheEndOfAGameHidesTheBannerAndLoadsTheResultPage()
		{
			using (Run run = new Run("GameNose"))
			{
				// The banner must still be up at the instant play ends; it goes 0.1 s after the
				// calculating page, and the result scene loads about 0.35 s later.
				PlayNose(run, 6.5f);
				Assert.True(BannerView.IsShowing);
				Assert.True(Until(run, () => run.Find<GUIResultCalculating>() != null, 3f));
				run.Do("wait 0.1");
				Assert.False(BannerView.IsShowing);
				Assert.Equal("GameNose", Engine.CurrentScene);
				run.Do("wait 0.35");
				Assert.Equal("UI_GameResult", Engine.CurrentScene);
			}
		}

		// A friend with 6.5 s, then the player's two games: 4.5 s (S, new record; signs in on the
		// leaderboard) and 7.5 s (C, sent as signed in).
		[Fact]
		public void TwoGamesShowGradeRecordAndRankAndTheServerKeepsBothScores()
		{
			// The first run only stores the friend's 6.5 s score on the server under "r8-friend".
			WithFacebook("r8friend", null, () =>
			{
				using (Run run = new Run("GameNose"))
				{
					PrefsUtil.SaveValue("pdd", "r8-friend", true);
					Finish(Level.Nose, 6.5f, Grade.A);
					Assert.True(Leaderboard(run));
					run.Do("answer No", "click GUIResultLeaderboard BtnFacebookLoginClicked");
				}
			});
			WithFacebook("r8me", "r8friend", () =>
			{
				string dir;
				using (Run run = new Run("GameNose"))
				{
					// Kept so the second run below reopens the same save.
					dir = run.DataDir;
					PrefsUtil.SaveValue("pdd", "r8-me", true);
					PlayNose(run, 4.5f);
					Assert.True(Until(run, () => run.Find<GUIResult>() != null));
					run.Do("wait 0.6");
					// Read while the score is still counting up, so it lies between 0.01 and just
					// under the final value.
					float shown = float.Parse(Text(run, "lblScore1"), CultureInfo.InvariantCulture);
					Assert.InRange(shown, 0.01f, 4.4f);
					Assert.True(Dial(run));
					run.Do("wait 1");
					Assert.Equal("4.51", Text(run, "lblScore1"));
					// Of word0 to word6, only word6 is showing for this S grade.
					Assert.Equal(new[] { "word6" }, Enumerable.Range(0, 7).Select(i => "word" + i).Where(w => Active(run, w)));
					// An x of -80 is where the new-record image sits when shown; the second game
					// checks it is elsewhere.
					Assert.Equal(-80f, run.Find<Transform>("imgNewRecord").localPosition.x);
					run.Do("wait 0.5");
					Assert.True(Active(run, "imgStar1") && Active(run, "imgStar2") && Active(run, "ImgAlphaPurple"));
					Assert.Equal(1, PrefsUtil.GetInt("gst"));
					Assert.True(Leaderboard(run));
					run.Do("answer No", "click GUIResultLeaderboard BtnFacebookLoginClicked");
					Assert.Equal("You are logged in to Facebook.", NativeDialogs.Instance.Pending.Message);
					// Lower seconds rank higher here: 4.51 beats the friend's 6.5, so the player
					// is 1 and the friend 2.
					Assert.Equal("1", Text(run, "lblMyRank"));
					Assert.Equal("Player r8friend", Text(run, "LblName"));
					Assert.Equal("2", Text(run, "LblRank"));
				}
				// Clears the signed-in state of the first run while the environment variables stay
				// set, so the second run starts signed out but reports "sent as signed in" through
				// the saved id.
				Facebook.Unity.FB.Reset();
				using (Run run = new Run("GameNose", dir))
				{
					PlayNose(run, 7.5f);
					Assert.True(Dial(run));
					run.Do("wait 1.5");
					Assert.Equal("7.51", Text(run, "lblScore1"));
					Assert.True(Active(run, "word3"));
					Assert.NotEqual(-80f, run.Find<Transform>("imgNewRecord").localPosition.x);
					Assert.False(Active(run, "ImgAlphaRed") || Active(run, "imgStar1"));
					Assert.True(Leaderboard(run));
					// 7.51 is slower than the friend's 6.5, so the ranks swap, yet the saved best
					// grade and time stay S and 4.51.
					Assert.Equal("2", Text(run, "lblMyRank"));
					Assert.Equal("1", Text(run, "LblRank"));
					Assert.Equal("7.51s", Text(run, "lblMyScore"));
					Assert.Equal((int)Grade.S, PrefsUtil.GetIntArray("sag", true)[(int)Level.Nose]);
					Assert.Equal(4.51f, PrefsUtil.GetFloatArray("sap", true)[(int)Level.Nose], 3);
				}
				// The server stores scores in hundredths, one entry per game: 4.51 s as 451 and
				// 7.51 s as 751.
				Assert.Equal(new[] { 451, 751 }, Run.Server.Scores.Where(s => s.PlayerId == "r8-me" && s.GameId == (int)Level.Nose).Select(s => s.Value));
			});
		}

		// GameCups (list position 5, the last of the first page) below its first threshold of 5
		// points: the fail screen, a tip about the next page, and an interstitial from the second
		// call on, no more than one each three minutes.
		[Fact]
		public void AFailedGradeShowsTheFailScreenTipsAndAnInterstitialAtMostEachThreeMinutes()
		{
			using (Run run = new Run())
			{
				// Lets the scene started with no name settle before the results are forced.
				run.Do("wait 4");
				int[] shown = new int[3];
				for (int i = 0; i < 3; i++)
				{
					Finish(Level.Cups, 2, Grade.F);
					Assert.True(Until(run, () => Active(run, "objFailShadow")));
					shown[i] = InterstitialAd.ShowCount;
				}
				// First fail shows no interstitial, the second shows one, the third falls within
				// three minutes of it and shows none.
				Assert.Equal(new[] { 0, 1, 1 }, shown);
				Assert.True(Active(run, "objFail") && Active(run, "word0") && Active(run, "BtnSkip"));
				Assert.Equal("To pass: \u22655pts", Text(run, "lblPassScore"));
				Assert.Equal("Your score: 2pts", Text(run, "lblPlayerScore"));
				// The next-page tip is queued once per failed game.
				Assert.Equal(3, NativeDialogs.Instance.PendingBoxes.Count(b => b.Message == "Get more S grades to open the next page of games. Try again!"));
			}
		}

		[Theory]
		[InlineData(200, "answer Skip", "UI_GameSelection")]
		[InlineData(199, "answer No", "UI_GameResult")]
		public void SkipSpends200CoinsToOpenTheNextStageOrSaysCoinsAreShort(int coins, string answer, string scene)
		{
			using (Run run = new Run("GameNose"))
			{
				// The skip costs 200: with exactly 200 the balance drops to 0 and the stage after
				// Nose in gameList gets 0 in "irl"; with 199 nothing is spent and the entry stays
				// 1.
				ShopUtil.GetInstance().AddCoins(coins);
				Finish(Level.Nose, 11, Grade.F);
				Assert.True(Until(run, () => Active(run, "objFailShadow")));
				run.Do("click GUIResult BtnSkipClicked");
				Assert.Equal(coins >= 200 ? "Skip stage" : "Not enough coins", Box());
				run.Do(answer, "wait 0.1");
				Assert.Equal(scene, Engine.CurrentScene);
				Assert.Equal(coins >= 200 ? 0 : coins, PrefsUtil.GetInt("cns", 0, true));
				int next = GameUtil.GetInstance().gameList[Array.IndexOf(GameUtil.GetInstance().gameList, (int)Level.Nose) + 1];
				Assert.Equal(coins >= 200 ? 0 : 1, PrefsUtil.GetIntArray("irl", true)[next]);
			}
		}

		[Theory]
		[InlineData("click GUIResult BtnRetryClicked", true)]
		[InlineData("click GUIResult BtnMenuClicked", false)]
		[InlineData("key Escape", false)]
		public void RetryOpensTheGamesNamePageAndMenuTheStageSelection(string command, bool namePage)
		{
			using (Run run = new Run("GameNose"))
			{
				// Grade F on Nose gives the fail screen, whose Retry and Menu buttons are tested;
				// Escape acts as Menu.
				Finish(Level.Nose, 11, Grade.F);
				Assert.True(Until(run, () => Active(run, "objFailShadow")));
				run.Do(command, "wait 0.5");
				Assert.Equal("UI_GameSelection", Engine.CurrentScene);
				Assert.Equal(namePage, Active(run, "GUIStageName"));
				Assert.Equal(namePage, GameUtil.GetInstance().isRetryGame);
			}
		}

		// A signed-in player's 1000 moles are the global top that a signed-out player's page fetches.
		[Fact]
		public void TheLeaderboardShowsTheGlobalTopAndOwnScoreAndOffersTheSignIn()
		{
			WithFacebook("r8top", null, () =>
			{
				using (Run run = new Run("GameWhackAMole"))
				{
					// "pdd" is the id shown on the leaderboard as "Player r8-top"; "fbi" being set
					// marks the player as signed in.
					PrefsUtil.SaveValue("pdd", "r8-top", true);
					PrefsUtil.SaveValue("fbi", "r8top");
					Finish(Level.WhackAMole, 1000, Grade.S);
					Assert.True(Leaderboard(run));
				}
			});
			using (Run run = new Run())
			{
				// A failed game first, so the next interstitial is due; it waits while the sign-in is offered.
				run.Do("wait 4");
				// The fail puts the interstitial due, so its count staying 0 on the leaderboard
				// proves it waits while the sign-in box is up.
				Finish(Level.Nose, 11, Grade.F);
				Assert.True(Until(run, () => Active(run, "objFailShadow")));
				Finish(Level.WhackAMole, 20, Grade.E);
				Assert.True(Leaderboard(run));
				Assert.Equal(0, InterstitialAd.ShowCount);
				Assert.Equal("Player r8-top", Text(run, "lblRank1Name"));
				Assert.Equal("1000pts", Text(run, "lblRank1Score"));
				Assert.Equal("20pts", Text(run, "lblMyScore"));
				// Signed out, friends' scores are unknown and shown as "?".
				Assert.Equal("?pts", Text(run, "lblUnknownFriendScore"));
				Assert.Equal("Log in with Facebook to compare scores with your friends!", NativeDialogs.Instance.Pending.Message);
			}
		}

		// Sharing signed out signs in first (cancelled when no Facebook user is set).
		[Theory]
		[InlineData(null, false, "Could not share your score. Please try again.")]
		[InlineData("r8share", false, "Your score has been shared!")]
		[InlineData("r8share", true, "Your score has been shared!")]
		public void ShareSignsInWhenNeededThenSharesTheScore(string user, bool signedIn, string message)
		{
			WithFacebook(user, null, () =>
			{
				using (Run run = new Run("GameWhackAMole"))
				{
					PrefsUtil.SaveValue("pdd", "r8-share", true);
					if (signedIn) PrefsUtil.SaveValue("fbi", user);
					Finish(Level.WhackAMole, 20, Grade.E);
					Assert.True(Leaderboard(run));
					while (Box() != null) run.Do("answer 0");
					run.Do("click GUIResultLeaderboard BtnFBShareClicked");
					Assert.Equal(message, NativeDialogs.Instance.PendingBoxes.Last().Message);
					// A cancelled sign-in leaves "fbi" empty; a successful one stores the Facebook
					// user.
					Assert.Equal(user ?? "", PrefsUtil.GetString("fbi"));
				}
			});
		}

		// "gst" counts S grades (none saved: none yet) until "com" (rated) is set; leaving the
		// leaderboard after an S that makes it a multiple of five asks for a rating first.
		[Theory]
		[InlineData(0, false, "BtnMainMenuClicked", false)]
		[InlineData(4, false, "BtnMainMenuClicked", true)]
		[InlineData(9, false, "BtnReplayClicked", true)]
		[InlineData(4, true, "BtnMainMenuClicked", false)]
		public void AnSGradeCountsTowardsTheRatePromptShownAfterEveryFifth(int before, bool rated, string button, bool asked)
		{
			using (Run run = new Run("GameWhackAMole"))
			{
				// With 0 nothing is saved, to test the unset case; 4 and 9 reach 5 and 10 with
				// this S, which triggers the prompt.
				if (before > 0) PrefsUtil.SaveValue("gst", before);
				PrefsUtil.SaveValue("com", rated);
				Finish(Level.WhackAMole, 31, Grade.S);
				Assert.True(Leaderboard(run));
				Assert.Equal(rated ? before : before + 1, PrefsUtil.GetInt("gst"));
				while (Box() != null) run.Do("answer 0");
				run.Do("click GUIResultLeaderboard " + button);
				Assert.Equal(asked ? "Rate us" : null, Box());
				if (asked) run.Do("answer Rate now");
				run.Do("wait 0.5");
				Assert.Equal("UI_GameSelection", Engine.CurrentScene);
				Assert.Equal(button == "BtnReplayClicked", Active(run, "GUIStageName"));
				// Answering "Rate now" sets "com", which also stops further counting.
				Assert.Equal(asked || rated, PrefsUtil.GetBool("com"));
			}
		}

		[Fact]
		public void OnceAdsAreRemovedNoBannerOrInterstitialShows()
		{
			string dir;
			using (Run run = new Run("GameNose"))
			{
				dir = run.DataDir;
				// Saving "dsa" as 0 in one run, then reopening its directory, shows ads stay off
				// across sessions.
				PrefsUtil.SaveValue("dsa", 0);
			}
			using (Run run = new Run("GameNose", dir))
			{
				run.Do("wait 3");
				Assert.Equal(0, BannerView.ShownCount);
			}
			using (Run run = new Run("MainMenu", dir))
			{
				run.Do("wait 4");
				for (int i = 0; i < 2; i++)
				{
					// Two fails would show one interstitial with ads on, as the fail-screen test
					// shows; here the count must stay 0.
					Finish(Level.Nose, 11, Grade.F);
					Assert.True(Until(run, () => Active(run, "objFailShadow")));
				}
				Assert.Equal(0, InterstitialAd.ShowCount);
			}
		}
	}
}
