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
			using (Run run = new Run("GameGhostLeg"))
			{
				bool done = false; var lbl = run.Find<GameCommonController>().lblTimer1;
				for (int i = 0; i < 1500; i++) {
					if (i % 10 == 0 || (done && i % 2 == 0 && i < 400)) o.WriteLine(Engine.FrameCount + " " + lbl.text + " ghost " + Engine.All().First(g => g.name=="ImgGhost").transform.localPosition + " dlg " + (run.Find<DialogOut>()!=null));
					if (!done && lbl.text != "0000") { done = true; { var e = typeof(Games4Tests).GetMethod("GhostExit", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Static).Invoke(null,null); o.WriteLine("exit " + e); run.Do("click GameGhostLeg " + new[]{"BtnRedClicked","BtnGreenClicked","BtnBlueClicked"}[(int)e]); } }
					run.Do("wait 0.0167"); }
			}
		}
	}
}
