/*
 * Boots the game twice on one data directory. The first Run waits on the main menu and checks the
 * language, music, player registration and product prices it saves, then writes prefs in an older
 * save's shape. The second Run reopens that directory and checks that the language and player id
 * survive, and that whack-a-mole is marked played with its score kept.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		[Fact]
		public void MainMenuStartSavesSettingsRegistersAndQueriesProducts()
		{
			string dir;
			string pid;
			using (Run run = new Run())
			{
				dir = run.DataDir;
				run.Do("wait 11");
				Assert.Equal("EN-US", PrefsUtil.GetString("lan"));
				Assert.True(AudioUtil.GetInstance().isMusicOn);
				Assert.True(PrefsUtil.GetBool("red", false));
				pid = PrefsUtil.GetString("pdd");
				// The saved player id must be one that Run.Server registered.
				Assert.Contains(Run.Server.Players, p => p.Id == pid);
				Assert.Null(NativeDialogs.Instance.Pending);
				Assert.NotEmpty(ShopUtil.GetInstance().priceList);
				Assert.Contains("imgFacebook [txt_facebook_login]", run.Do("show"));
				// An older build's save: fewer games and no played flags; whack-a-mole has a score.
				PrefsUtil.SaveIntegerArray("sag", new int[30], true);
				PrefsUtil.SaveFloatArray("sap", Enumerable.Range(0, 30).Select(i => i == 0 ? 25f : 0f).ToArray(), true);
				PrefsUtil.SaveStringArray("sau", Enumerable.Repeat("pts", 30).ToArray(), true);
				PrefsUtil.SaveIntegerArray("irl", new int[30], true);
				ES2.Delete("data?tag=ipl&encrypt=true");
			}
			// Passing dir makes this Run load the first one's saves.
			using (Run again = new Run("MainMenu", dir))
			{
				again.Do("wait 2");
				Assert.Equal("EN-US", Localization.instance.currentLanguage);
				Assert.Equal(pid, PrefsUtil.GetString("pdd"));
				Assert.True(GameUtil.GetInstance().GetGameUtilIsPlayed((int)Level.WhackAMole));
				Assert.Equal(25f, GameUtil.GetInstance().GetGameUtilScoreAllPoint((int)Level.WhackAMole));
			}
		}
	}
}
