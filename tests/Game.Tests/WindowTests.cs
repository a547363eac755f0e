using UnityEngine;
using Xunit;

// Job 1: the 320 x 240 view fitted into a window resized while the game runs, with bars where the
// game's RATIOLESS (window narrower) or RATIOGREAT (window wider) setting puts them; a click goes
// through the bars to the same place in the view.
public class WindowTests
{
	[Theory]
	[InlineData(1, 1, 640, 240, 160, 0, 320, 240)]
	[InlineData(1, 2, 640, 240, 320, 0, 320, 240)]
	[InlineData(1, 3, 640, 240, 0, 0, 320, 240)]
	[InlineData(1, 0, 640, 240, 0, 0, 640, 240)]
	[InlineData(1, 1, 320, 480, 0, 120, 320, 240)]
	[InlineData(2, 1, 320, 480, 0, 240, 320, 240)]
	[InlineData(3, 1, 320, 480, 0, 0, 320, 240)]
	[InlineData(0, 1, 320, 480, 0, 0, 320, 480)]
	public void TheViewIsFittedIntoTheWindow(int less, int great, int w, int h, int x, int y, int cw, int ch)
	{
		GameDef d = Harness.Room();
		(d.RatioLess, d.RatioGreat) = (less, great);
		ObjDef lever = new ObjDef { Uid = "lever", Title = "Lever", HotX = 8, HotY = 16, IgnoreTransparent = true, Anims = { Sample.Anim("STOP", 1, 16, 16, 0xC0C0C0FF, 2) } };
		lever.Events.Add(new EventDef(1, "lever", "", "set looked 1"));
		d.Objs.Add(lever);
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "lever", X = 200, Y = 120 });
		Game g = Harness.Start(d);
		Screen.SetResolution(w, h, false);
		Harness.Frames(1);
		Rectangle rc = G.m_rcClient;
		Assert.Equal((x, y, cw, ch), (rc.x, rc.y, rc.width, rc.height));
		Harness.Click(x + 200 * cw / 320, y + 112 * ch / 240);
		Assert.NotNull(g.__245("looked"));
	}
}
