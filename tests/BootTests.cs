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
				Assert.Contains(Run.Server.Players, p => p.Id == pid);
				Assert.Null(NativeDialogs.Instance.Pending);
				Assert.NotEmpty(ShopUtil.GetInstance().priceList);
				Assert.Contains("imgFacebook [txt_facebook_login]", run.Do("show"));
			}
			using (Run again = new Run("MainMenu", dir))
			{
				again.Do("wait 2");
				Assert.Equal("EN-US", Localization.instance.currentLanguage);
				Assert.Equal(pid, PrefsUtil.GetString("pdd"));
			}
		}
	}
}
