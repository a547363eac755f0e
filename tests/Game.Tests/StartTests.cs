using UnityEngine;
using Xunit;

// Job 1: start, frame loop, window fitting, quit.
public class StartTests
{
	[Fact]
	public void SampleGameStartsIntoItsFirstScene()
	{
		Game g = Harness.Start(Sample.Build());
		for (int i = 0; i < 3000 && g.GetScene()?.m_uid != "street"; i++)
			Harness.Frames(1);
		Assert.Equal("street", g.GetScene().m_uid);
		Assert.False(g.m_cinematicPlayer.IsActive());
	}

	// The 320 x 240 view fitted into a window resized while the game runs, with bars where the
	// game's RATIOLESS (window narrower) or RATIOGREAT (window wider) setting puts them; a click goes
	// through the bars to the same place in the view.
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
		Harness.Button(d, "lever", 200, "set looked 1");
		Harness.Start(d);
		Screen.SetResolution(w, h, false);
		Harness.Frames(1);
		Rectangle rc = G.m_rcClient;
		Assert.Equal((x, y, cw, ch), (rc.x, rc.y, rc.width, rc.height));
		Harness.Click(x + 200 * cw / 320, y + 35 * ch / 240);
		Assert.NotNull(Harness.Var("looked"));
	}
}
