using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Tests
{
	public class Games4Dbg
	{
		readonly ITestOutputHelper o;
		public Games4Dbg(ITestOutputHelper o) { this.o = o; }
		[Fact]
		public void Dbg()
		{
			using (Run run = new Run("GameSausageStick_2"))
			{
				Transform s = Engine.All().First(g => g.name == "SpriteSausage").transform;
				bool done=false; for (int i = 0; i < 200; i++) { if (!done && s.localPosition.y < 90) { done=true; o.WriteLine(run.Do("click GameSausage_Stick BtnRedClicked", "click GameSausage_Stick BtnBlueClicked")); } o.WriteLine(Engine.FrameCount + " " + s.localPosition+run.Find<GameSausage_Stick>().lblScore.text); run.Do("wait 0.0167"); }
				o.WriteLine(run.Do("show"));
			}
		}
	}
}
