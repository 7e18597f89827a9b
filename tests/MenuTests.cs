/*
 * Drives the main menu scene and its pages through Run commands, then checks saved prefs, audio,
 * native dialogs and what a local GameServer records. Box checks the pending dialog's localized
 * text and answers it, and Printed captures console output so that opened addresses can be seen.
 * Post sends form requests the way another device would, and Board seeds two players with scores
 * in two stages. WithFacebook sets the FB_USER and FB_FRIENDS environment variables around a test
 * body. Tests that use a server start it first and hand it to Run. The nested usings dispose of
 * the run before the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The main menu and its pages: settings, shop, leaderboard and Facebook sign-in.</summary>
	public class MenuTests
	{
		// The open message box shows the text of the key; it is answered.
		static void Box(Run run, string key)
		{
			// The null check comes first, so a missing dialog fails here rather than with a
			// NullReferenceException on Message.
			Assert.NotNull(NativeDialogs.Instance.Pending);
			Assert.Equal(Localization.instance.Get(key), NativeDialogs.Instance.Pending.Message);
			// Answering closes the dialog, so each later call to Box needs a new dialog.
			run.Do("answer 0");
		}

		// What the commands printed (addresses opened).
		static string Printed(Run run, params string[] lines)
		{
			// Console output is process-wide, so the old writer is put back in the finally block
			// even when a command throws.
			TextWriter console = Console.Out;
			StringWriter printed = new StringWriter();
			Console.SetOut(printed);
			try { run.Do(lines); }
			finally { Console.SetOut(console); }
			return printed.ToString();
		}

		// Another device's request to the server stand-in: field names and values in turn.
		static void Post(GameServer.GameServer server, string page, params string[] fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			// Fields are read in name and value pairs; a repeated name keeps its last value, and
			// an odd count throws at fields[i + 1].
			for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
			using (HttpClient client = new HttpClient())
				client.PostAsync(server.BaseUrl + page, new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
		}

		// A server of the test's own where two players have scores in whack-a-mole (stage 1, bigger is
		// better) and in 1-to-16 (stage 9, smaller is better).
		static GameServer.GameServer Board()
		{
			GameServer.GameServer server = GameServer.GameServer.Start();
			Post(server, "player_fb.php", "pid", "a", "fbid", "menu-fb-a", "nickname", "Menu A");
			Post(server, "player_fb.php", "pid", "b", "fbid", "menu-fb-b", "nickname", "Menu B");
			// Player b leads stage 1 with 30 against 20, while player a leads stage 9 with 527
			// against 612.
			Post(server, "score_save.php", "pid", "a", "game_id", "0", "score", "20", "bigger_higher", "1");
			Post(server, "score_save.php", "pid", "b", "game_id", "0", "score", "30", "bigger_higher", "1");
			Post(server, "score_save.php", "pid", "a", "game_id", "16", "score", "527", "bigger_higher", "0");
			Post(server, "score_save.php", "pid", "b", "game_id", "16", "score", "612", "bigger_higher", "0");
			return server;
		}

		static string[] Rows(GUIGLB_bar[] bars, int count)
		{
			// Each row is rank, trimmed name and score joined by spaces, for example "1 Menu B
			// 30pts".
			return bars.Take(count).Select(b => b.LblRank.text + " " + b.LblName.text.Trim() + " " + b.LblScore.text).ToArray();
		}

		static void WithFacebook(string user, string friends, Action test)
		{
			// These variables stay set until the finally block clears them, even if the test body
			// throws.
			Environment.SetEnvironmentVariable("FB_USER", user);
			Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
			try { test(); }
			finally
			{
				Environment.SetEnvironmentVariable("FB_USER", null);
				Environment.SetEnvironmentVariable("FB_FRIENDS", null);
			}
		}

		[Fact]
		public void MenuPlaysItsMusicAndPlayOpensStageSelection()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1");
				AudioSource audio = run.Find<AudioSource>("Audio");
				Assert.Equal("commonBGM", audio.clip.name);
				Assert.True(audio.isPlaying);
				run.Do("click GUIMainMenu BtnPlayClicked", "wait 1");
				Assert.Equal("UI_GameSelection", Engine.CurrentScene);
				Assert.NotNull(run.Find<GUIStageSelection>());
				// The Play button leaves arcade mode off.
				Assert.False(GameUtil.GetInstance().isArcadeMode);
			}
		}

		[Theory]
		[InlineData("BtnPlay2Clicked", "GUIArcade")]
		[InlineData("BtnSettingsClicked", "GUISettings")]
		[InlineData("BtnShopClicked", "GUIShop")]
		[InlineData("BtnLeaderboardClicked", "GUIGlobalLeaderBoard")]
		public void MenuButtonsOpenTheirPages(string button, string page)
		{
			using (Run run = new Run())
			{
				run.Do("wait 1", "click GUIMainMenu " + button, "wait 1");
				Assert.Null(run.Find<GUIMainMenu>());
				Assert.NotNull(run.Find<MonoBehaviour>(page));
				// Of the four pages, only the arcade page turns arcade mode on.
				Assert.Equal(page == "GUIArcade", GameUtil.GetInstance().isArcadeMode);
			}
		}

		[Fact]
		public void EscapeOnTheMenuQuits()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1", "key Escape");
				Assert.True(run.Host.Quit);
			}
		}

		[Fact]
		public void SettingsSwitchMusicAndEffectsAndKeepVolumes()
		{
			using (Run run = new Run())
			{
				// Each of the two clicks switches its option off from the default of on.
				run.Do("wait 1", "click GUIMainMenu BtnSettingsClicked", "click GUISettings BtnMusicClicked", "click GUISettings BtnSoundEffectClicked");
				GUISettings settings = run.Find<GUISettings>();
				AudioSource audio = run.Find<AudioSource>("Audio");
				// The default passed is 1, so reading 0 proves that a 0 was stored.
				Assert.Equal(0, PrefsUtil.GetInt("imo", 1));
				Assert.Equal(0, PrefsUtil.GetInt("iso", 1));
				Assert.False(audio.isPlaying);
				Assert.Equal("txt_off", settings.imgMusicStatuc.spriteName);
				Assert.Equal("txt_off", settings.imgSoundEffectStatus.spriteName);
				// With the music off a new volume is kept but not applied.
				run.Do("click scrollBarMusic set_scrollValue 0.6");
				Assert.Equal(0.6f, PrefsUtil.GetFloat("msv"), 3);
				// The volume stays at 0.5 while the music is off.
				Assert.Equal(0.5f, audio.volume, 3);
				run.Do("click GUISettings BtnMusicClicked");
				// The applied volume is half the slider value: 0.6 gives 0.3, and later 0.8 gives
				// 0.4.
				Assert.Equal(0.3f, audio.volume, 3);
				run.Do("click scrollBarMusic set_scrollValue 0.8", "click scrollBarSoundEffect set_scrollValue 0.3");
				// The default passed is 0, so reading 1 proves that a 1 was stored.
				Assert.Equal(1, PrefsUtil.GetInt("imo", 0));
				Assert.True(audio.isPlaying);
				Assert.Equal("txt_on", settings.imgMusicStatuc.spriteName);
				Assert.Equal(0.8f, PrefsUtil.GetFloat("msv"), 3);
				Assert.Equal(0.4f, audio.volume, 3);
				Assert.Equal(0.3f, PrefsUtil.GetFloat("sev"), 3);
				run.Do("click GUISettings BtnCreditClicked");
				// The credit dialog's message is checked as a fixed text.
				Assert.Equal("Bluefield Games", NativeDialogs.Instance.Pending.Message);
				run.Do("answer 0", "click GUISettings BtnHomeClicked");
				Assert.NotNull(run.Find<GUIMainMenu>());
			}
		}

		[Fact]
		public void LanguageCyclesRebuildsGameTextsAndLastsAcrossARestart()
		{
			string dir;
			string english;
			using (Run run = new Run())
			{
				// The data folder is kept so that the second Run starts from the same saved prefs.
				dir = run.DataDir;
				GUIMainMenu menu = run.Find<GUIMainMenu>();
				run.Do("wait 1", "click GUIMainMenu BtnSettingsClicked");
				// The description is captured before any language change.
				english = GameDataUtil.GetInstance().gameDataList[0].description;
				string[] languages = { "ZH-HK", "ZH-CN", "EN-US" };
				string[] privacy = { "lang=zhtw", "lang=zhcn", "lang=enus" };
				// Both Chinese settings use the same login sprite.
				string[] facebook = { "txt_facebook_login_ZH-HK", "txt_facebook_login_ZH-HK", "txt_facebook_login" };
				for (int i = 0; i < languages.Length; i++)
				{
					// Each language click moves to the next language, and the privacy click prints
					// an address with the matching lang value.
					string printed = Printed(run, "click GUISettings BtnLanguageClicked", "click GUISettings BtnPrivacyClicked");
					Assert.Equal(languages[i], PrefsUtil.GetString("lan"));
					Assert.Equal(languages[i], Localization.instance.currentLanguage);
					// The game descriptions are rebuilt from the localization, so they follow each
					// language change.
					Assert.Equal(Localization.instance.Get("lv_WhackAMole_desc"), GameDataUtil.GetInstance().gameDataList[0].description);
					Assert.Contains(privacy[i], printed);
					Assert.Equal(facebook[i], menu.imgFacebook.spriteName);
				}
				// Three clicks bring the language back to English and restore the original text.
				Assert.Equal(english, GameDataUtil.GetInstance().gameDataList[0].description);
				// One more click leaves ZH-HK saved for the restart.
				run.Do("click GUISettings BtnLanguageClicked");
			}
			using (Run again = new Run("MainMenu", dir))
			{
				again.Do("wait 1");
				Assert.Equal("ZH-HK", Localization.instance.currentLanguage);
				Assert.NotEqual(english, GameDataUtil.GetInstance().gameDataList[0].description);
				Assert.Equal("txt_facebook_login_ZH-HK", again.Find<GUIMainMenu>().imgFacebook.spriteName);
				MainController controller = again.Find<MainController>();
				// A Chinese language swaps the reference font's replacement for the Chinese font.
				Assert.Same(controller.fntChinese, controller.fntReference.replacement);
			}
		}

		[Fact]
		public void ShopShowsCoinsAndPricesAndSellsOnlyPaidCoins()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1", "click GUIMainMenu BtnShopClicked", "wait 1");
				GUIShop shop = run.Find<GUIShop>();
				// lblCheats shows the coin count, which starts at 0.
				Assert.Equal("0", shop.lblCheats.text);
				Assert.Equal(new[] { "$0.99", "$1.99", "$2.99", "$3.99", "$4.99", "$5.99" }, shop.lblPriceList.Select(l => l.text));
				run.Do("click GUIShop BtnBuy2Clicked");
				// A purchase made without approval fails and adds no coins.
				Box(run, "purchase_fail");
				Assert.Equal(0, PrefsUtil.GetInt("cns", 0, true));
				// Approval applies to the next purchase only, so the following click succeeds.
				Prime31.GoogleIAB.approveNextPurchase();
				run.Do("click GUIShop BtnBuy2Clicked");
				Box(run, "purchase_success");
				// The second product adds 600 coins, which show on the label and are saved under
				// cns.
				Assert.Equal("600", shop.lblCheats.text);
				Assert.Equal(600, PrefsUtil.GetInt("cns", 0, true));
				run.Do("click GUIShop BtnBackClicked");
				Assert.NotNull(run.Find<GUIMainMenu>());
			}
		}

		[Theory]
		[InlineData("BtnUnlockAllClicked")]
		[InlineData("BtnRemoveAdsClicked")]
		[InlineData("BtnArcadeClicked")]
		public void ApprovedProductsGiveWhatTheySell(string button)
		{
			using (Run run = new Run())
			{
				run.Do("wait 1", "click GUIMainMenu BtnShopClicked", "wait 1");
				GameUtil gameUtil = GameUtil.GetInstance();
				// Before the purchase, the second game in the list reads as locked.
				Assert.Equal(1, gameUtil.GetGameUtilisRoomLock(gameUtil.gameList[1]));
				Prime31.GoogleIAB.approveNextPurchase();
				run.Do("click GUIShop " + button);
				Box(run, "purchase_success");
				// None of these three products adds coins.
				Assert.Equal(0, PrefsUtil.GetInt("cns", 0, true));
				switch (button)
				{
					case "BtnUnlockAllClicked":
						Assert.Equal(1, PrefsUtil.GetInt("ula", 0, true));
						Assert.All(gameUtil.gameList, level => Assert.Equal(0, gameUtil.GetGameUtilisRoomLock(level)));
						break;
					case "BtnRemoveAdsClicked":
						Assert.Equal(0, PrefsUtil.GetInt("dsa", 1, true));
						// With the ads removed, asking for a banner shows none.
						AdsUtil.GetInstance().DisplayBannerAds();
						Assert.False(GoogleMobileAds.Api.BannerView.IsShowing);
						break;
					default:
						Assert.True(PrefsUtil.GetBool("iao"));
						Assert.True(gameUtil.isArcadeOpen);
						break;
				}
			}
		}

		[Fact]
		public void LikeGivesCoinsOnlyOnce()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1", "click GUIMainMenu BtnShopClicked");
				// The first like opens a Facebook page, and the 1.5 s wait lets the reward dialog
				// appear.
				Assert.Contains("[OpenURL] https://www.facebook.com/", Printed(run, "click GUIShop BtnLikeClicked", "wait 1.5"));
				Box(run, "like_success");
				run.Do("click GUIShop BtnLikeClicked", "wait 1.5");
				// The second like gets a different message and adds nothing: the count stays at
				// 200.
				Box(run, "like_got_coins");
				Assert.Equal(200, PrefsUtil.GetInt("cns", 0, true));
				Assert.Equal("200", run.Find<GUIShop>().lblCheats.text);
			}
		}

		[Fact]
		public void LeaderboardShowsMyBestAndTheGlobalRanking()
		{
			using (GameServer.GameServer server = Board())
			using (Run run = new Run("MainMenu", null, server))
			{
				run.Do("wait 1");
				// A whack-a-mole game ended with 25.
				GameUtil gameUtil = GameUtil.GetInstance();
				gameUtil.gameLevel = Level.WhackAMole;
				gameUtil.gameScore = 25;
				// Saves 25 as this player's best for stage 1, which becomes the "my score" value.
				gameUtil.setScoreGradeAndPoint(true);
				run.Do("click GUIMainMenu BtnLeaderboardClicked", "wait 1");
				GUIGlobalLeaderBoard board = run.Find<GUIGlobalLeaderBoard>();
				Assert.Equal("25pts", board.lblMyScore.text.Trim());
				// The global rows come from the server, so the local 25 is not among them.
				Assert.Equal(new[] { "1 Menu B 30pts", "2 Menu A 20pts" }, Rows(board.globalRows, 2));
				// The login button shows while no one is signed in.
				Assert.True(board.btnFacebookLogin.activeSelf);
				run.Do("click GUIGlobalLeaderBoard BtnBackClicked");
				Assert.NotNull(run.Find<GUIMainMenu>());
			}
		}

		[Fact]
		public void ASmallerIsBetterStageRanksTheSmallestFirst()
		{
			using (GameServer.GameServer server = Board())
			using (Run run = new Run("MainMenu", null, server))
			{
				// Dragging the stage list eight stages on.
				run.Do("wait 1", "click GUIMainMenu BtnLeaderboardClicked", "wait 1", "mouse 900 320 down", "mouse -700 320", "mouse -700 320 up", "wait 1");
				GUIGlobalLeaderBoard board = run.Find<GUIGlobalLeaderBoard>();
				Assert.Equal(9, board.currentStage);
				// In this smaller-is-better stage, 527 shows as 5.27s and ranks ahead of 612.
				Assert.Equal(new[] { "1 Menu A 5.27s", "2 Menu B 6.12s" }, Rows(board.globalRows, 2));
			}
		}

		[Theory]
		[InlineData(0, "UI_GameSelection")]
		[InlineData(200, "MainMenu")]
		public void LeaderboardPlaysOnlyAnUnlockedStage(int drag, string scene)
		{
			using (Run run = new Run())
			{
				// A drag of 200 px moves one stage, from stage 1 to stage 2; no drag stays on
				// stage 1.
				run.Do("wait 1", "click GUIMainMenu BtnLeaderboardClicked", "wait 1", "mouse 480 320 down", "mouse " + (480 - drag) + " 320", "mouse " + (480 - drag) + " 320 up", "wait 1");
				// Play shows only on stage 1, which is unlocked; stage 2 is locked, so Play hides
				// and clicking it leaves the board open.
				Assert.Equal(drag == 0, run.Find<GUIGlobalLeaderBoard>().btnPlay.activeSelf);
				run.Do("click GUIGlobalLeaderBoard BtnPlayClicked", "wait 1");
				Assert.Equal(scene, Engine.CurrentScene);
				if (drag == 0)
				{
					Assert.NotNull(run.Find<GUIStageName>());
					Assert.Equal(Level.WhackAMole, GameUtil.GetInstance().gameLevel);
				}
				else
					Assert.NotNull(run.Find<GUIGlobalLeaderBoard>());
			}
		}

		[Fact]
		public void SignedInTheBoardMarksMyRowAndListsMyFriends()
		{
			WithFacebook("menu-fb-me", "menu-fb-a", () =>
			{
				using (GameServer.GameServer server = Board())
				using (Run run = new Run("MainMenu", null, server))
				{
					// The dialog after the login is answered before the board is opened.
					run.Do("wait 2", "click GUIMainMenu BtnFacebookClicked", "answer 0", "wait 1");
					// The score is posted under the player id the game now uses, so it appears as
					// this player's row.
					Post(server, "score_save.php", "pid", GameUtil.GetInstance().PlayerId, "game_id", "0", "score", "25", "bigger_higher", "1");
					run.Do("click GUIMainMenu BtnLeaderboardClicked", "wait 1");
					GUIGlobalLeaderBoard board = run.Find<GUIGlobalLeaderBoard>();
					// The signed-in player's nickname is "Player " plus the Facebook id, and the
					// 25 ranks between 30 and 20.
					Assert.Equal(new[] { "1 Menu B 30pts", "2 Player menu-fb-me 25pts", "3 Menu A 20pts" }, Rows(board.globalRows, 3));
					Assert.Equal("Leaderboard_my_bar", board.globalRows[1].spriteBarBG.spriteName);
					Assert.NotEqual("Leaderboard_my_bar", board.globalRows[0].spriteBarBG.spriteName);
					// The friend list holds this player and menu-fb-a, the only friend set in
					// FB_FRIENDS.
					Assert.Equal(new[] { "1 Player menu-fb-me 25pts", "2 Menu A 20pts" }, Rows(board.friendRows, 2));
					Assert.False(board.btnFacebookLogin.activeSelf);
					// Stage 2, where no friend has a score: the friend rows leave the list.
					run.Do("mouse 480 320 down", "mouse 280 320", "mouse 280 320 up", "wait 1");
					Assert.Equal(2, board.currentStage);
					// A friend row counts as shown only while it hangs under the friend grid.
					Assert.DoesNotContain(board.friendRows, b => b.transform.parent == board.GUIGridFriendUIGrid.transform);
				}
			});
		}

		[Fact]
		public void FacebookLoginSavesAndPostsMyInfoAndLogoutClearsIt()
		{
			WithFacebook("menu-fb-me", null, () =>
			{
				using (GameServer.GameServer server = GameServer.GameServer.Start())
				using (Run run = new Run("MainMenu", null, server))
				{
					run.Do("wait 2", "click GUIMainMenu BtnFacebookClicked");
					Box(run, "fb_login_success");
					run.Do("wait 1");
					GUIMainMenu menu = run.Find<GUIMainMenu>();
					Assert.Equal("menu-fb-me", PrefsUtil.GetString("fbi"));
					// Single throws unless exactly one player on the server has this game's id.
					GameServer.Player me = server.Players.Single(p => p.Id == GameUtil.GetInstance().PlayerId);
					Assert.Equal("menu-fb-me", me.FacebookId);
					Assert.Equal("Player menu-fb-me", me.Nickname);
					Assert.Equal("txt_facebook_logout", menu.imgFacebook.spriteName);
					run.Do("click GUIMainMenu BtnFacebookClicked");
					Box(run, "fb_logout_success");
					// Logging out empties the stored Facebook id as well as the session.
					Assert.Equal("", PrefsUtil.GetString("fbi"));
					Assert.False(Facebook.Unity.FB.IsLoggedIn);
					Assert.Equal("txt_facebook_login", menu.imgFacebook.spriteName);
				}
			});
		}

		[Fact]
		public void ACancelledFacebookLoginSavesNothing()
		{
			using (GameServer.GameServer server = GameServer.GameServer.Start())
			using (Run run = new Run("MainMenu", null, server))
			{
				// With FB_USER unset, the login fails.
				run.Do("wait 2", "click GUIMainMenu BtnFacebookClicked");
				Box(run, "fb_login_fail");
				Assert.Equal("", PrefsUtil.GetString("fbi"));
				// The failed login sets no Facebook id on any player the server holds.
				Assert.All(server.Players, p => Assert.Equal("", p.FacebookId));
				Assert.Equal("txt_facebook_login", run.Find<GUIMainMenu>().imgFacebook.spriteName);
			}
		}

		[Fact]
		public void LogoutOnASecondDeviceUnbindsAndTakesItsOwnIdBack()
		{
			WithFacebook("menu-fb-shared", null, () =>
			{
				using (GameServer.GameServer server = GameServer.GameServer.Start())
				using (Run run = new Run("MainMenu", null, server))
				{
					// The account is bound to a player of another device already.
					Post(server, "player_fb.php", "pid", "first", "fbid", "menu-fb-shared", "nickname", "First");
					run.Do("wait 2");
					// The device's own id is taken before the login so that it can be compared
					// afterwards.
					string mine = GameUtil.GetInstance().PlayerId;
					run.Do("click GUIMainMenu BtnFacebookClicked", "answer 0", "wait 1");
					// Logging in with an account already bound elsewhere switches to that player's
					// id.
					Assert.Equal("first", GameUtil.GetInstance().PlayerId);
					// The device's own id is kept under pdo while the shared id is in use.
					Assert.Equal(mine, PrefsUtil.GetString("pdo", "", true));
					run.Do("click GUIMainMenu BtnFacebookClicked", "answer 0", "wait 1");
					Assert.Equal(mine, PrefsUtil.GetString("pdd", "", true));
					// After logout, pdd holds the device's own id and the game uses that id again.
					Assert.Equal(mine, GameUtil.GetInstance().PlayerId);
				}
			});
		}
	}
}
