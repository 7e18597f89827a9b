using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
	public class ArcadeTests
	{
		readonly ITestOutputHelper output;
		public ArcadeTests(ITestOutputHelper o) { output = o; }

		static bool Until(Run run, Func<bool> done, float seconds = 30f)
		{
			for (int i = 0; i < seconds * 60 && !done(); i++) run.Do("wait 0.016");
			return done();
		}

		// Clicks the slot of the cup with the coin, or another one once enough waves are won.
		static void Cup(Run run, bool right)
		{
			CUPS_Cup coin = Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<CUPS_Cup>()).FirstOrDefault(c => c.hasCoin);
			if (coin == null) return;
			int slot = Mathf.RoundToInt(coin.transform.localPosition.x / 250f) + 1;
			string[] btn = { "BtnRedClicked", "BtnGreenClicked", "BtnBlueClicked" };
			run.Do("click GameCups " + btn[right ? slot : (slot + 1) % 3]);
		}

		[Fact]
		public void Explore()
		{
			using (Run run = new Run())
			{
				run.Do("wait 3", "click GUIMainMenu BtnPlay2Clicked");
				Assert.True(Until(run, () => Time.timeScale == 7f));
				output.WriteLine(Engine.CurrentScene + " t=" + Time.time);
				run.Do("touch stage_bubble(Clone) timeScale_trigger", "touch stage_bubble(Clone) exit_trigger");
				output.WriteLine("ts " + Time.timeScale + " level " + GameUtil.GetInstance().gameLevel);
				Assert.True(Until(run, () => run.Find<GUIStageDescription>() != null));
				run.Do("wait 1", "click GUIStageDescription BtnPlayClicked");
				Assert.True(Until(run, () => Engine.CurrentScene.StartsWith("Game")));
				output.WriteLine(Engine.CurrentScene + " t=" + Time.time);
				Assert.True(Until(run, () => { Cup(run, run.Find<UILabel>("lblTimer1").text != "007"); return Engine.CurrentScene == "UI_GameResult"; }, 120));
				GameUtil g = GameUtil.GetInstance();
				output.WriteLine("t=" + Time.time + " pass " + g.isPassStage + " score " + g.gameScore + " arc " + PrefsUtil.GetInt("arc", -1, true) + " cas " + PrefsUtil.GetInt("cas", -1, true));
				Assert.True(Until(run, () => Engine.CurrentScene == "UI_GameSelection" && Time.timeScale == 7f, 60));
				output.WriteLine("t=" + Time.time);
				run.Do("touch stage_bubble(Clone) exit_trigger");
				output.WriteLine("level2 " + GameUtil.GetInstance().gameLevel);
			}
		}
	}
}
