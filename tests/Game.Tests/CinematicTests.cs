using UnityEngine;
using Xunit;

// Job 15: the cinematic box plays its AGEV file with its sound and subtitles, then completes.
public class CinematicTests
{
	// Start, the cinematic box "intro" (1.2 s: 12 frames at 10 fps, a sound as long), then a puzzle.
	static GameDef Def(int format, bool skip, string sound, string start = "")
	{
		GameDef d = Harness.Room(start);
		d.Boxes[0].Children = new[] { 2 };
		d.TextLangs = new[] { "EN", "FR" };
		d.TextLang = 1;
		d.Cinematics.Add(new CinematicDef { Uid = "intro", Skip = skip, Videos = new[] { "intro.agev" }, Sounds = new[] { sound },
			Subtitles = { new SubtitleDef(0f, 0.5f, "One|Un"), new SubtitleDef(0.5f, 1.2f, "Two|Deux") } });
		d.Boxes.Add(new BoxDef { Type = BoxDef.CINEMATIC, Id = 2, Name = "intro", Cinematic = "intro", Parents = new[] { 1 }, Children = new[] { 3 } });
		d.Boxes.Add(new BoxDef { Type = BoxDef.PUZZLE, Id = 3, Parents = new[] { 2 }, Enter = "set after 1" });
		d.Files["cinematics/intro.agev"] = GameWriter.Agev(format, 64, 48, 10, 12);
		d.Files["sounds/intro.wav"] = GameWriter.Wav(1.2f);
		return d;
	}

	static bool After() { return Harness.Var("after") != null; }

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void PlaysInStepWithItsSoundWithSubtitlesThenCompletesItsBox(int format)
	{
		Game g = Harness.Start(Def(format, false, "intro.wav"));
		CinematicPlayer c = g.m_cinematicPlayer;
		Assert.True(c.IsActive());
		// A slow frame of 0.3 s: the game's clock takes 0.1 s of it, the pictures follow the sound.
		Harness.Frames(20);
		PlayerLoop.RunFrame(0.3f);
		Assert.True(c.m_sound.m_source.isPlaying);
		Assert.InRange(c.m_time, 0.7f, 0.8f);
		Assert.Equal(c.m_sound.m_source.time, c.m_time);
		Assert.Equal((int)(c.m_time * 10), c.m_frame);
		if (format == 1)
			Assert.Equal(64, c.m_texture.width);
		else
			Assert.Equal(64 * 48 * 3, c.m_frameData.Length);
		Assert.Equal(1, c.m_subtitle);
		Assert.Equal("Deux", c.m_cinematic.GetText(c.m_time, c.m_subtitle).m_term.Get());
		Assert.False(After());
		Harness.Frames(40);
		Assert.False(c.IsActive());
		Assert.True(g.m_scenario.GetBox(2).m_success);
		Assert.True(After());
	}

	// A click skips only a cinematic that allows it, and not while the game is locked.
	[Theory]
	[InlineData(true, "", false)]
	[InlineData(false, "", true)]
	[InlineData(true, "lock", true)]
	public void AClickSkipsOnlyWhenAllowed(bool skip, string start, bool playing)
	{
		Game g = Harness.Start(Def(1, skip, "intro.wav", start));
		Harness.Click(160, 120);
		Assert.Equal(playing, g.m_cinematicPlayer.IsActive());
		Assert.Equal(!playing, After());
	}

	// A sound that fails to load, or a missing video file, leaves no box waiting; a cinematic reached
	// during a fade starts when the fade is over.
	[Fact]
	public void FailuresAndFadesDoNotHoldTheBox()
	{
		Game g = Harness.Start(Def(1, false, "missing.wav"));
		Assert.True(g.m_cinematicPlayer.IsActive());
		Harness.Frames(70);
		Assert.True(After());

		GameDef d = Def(1, false, "intro.wav");
		d.Cinematics[0].Videos = new[] { "gone.agev" };
		Harness.Start(d);
		Assert.True(After());

		g = Harness.Start(Def(1, false, "intro.wav", "fade \"\" 1000"));
		Assert.False(g.m_cinematicPlayer.IsActive());
		Harness.Frames(85);
		Assert.True(g.m_cinematicPlayer.IsActive());
		Harness.Frames(80);
		Assert.True(After());
	}

	// Saved while it plays, loaded by the next box's script: the load plays it again, and the next
	// box is entered (its script run) again once it completes.
	[Fact]
	public void ASaveMadeWhileItPlaysPlaysItAgainOnLoad()
	{
		GameDef d = Def(1, false, "intro.wav");
		d.Boxes[1].Enter = "save";
		d.Boxes[2].Enter = "readGameValue n loads\nifnot equal %n% 1\n writeGameValue loads 1\n load\nelse\n set after 1\nend";
		Game g = Harness.Start(d);
		Harness.Frames(70);
		Assert.True(g.m_cinematicPlayer.IsActive());
		Assert.False(g.m_scenario.GetBox(2).m_success);
		Assert.False(After());
		Harness.Frames(80);
		Assert.True(After());
	}
}
