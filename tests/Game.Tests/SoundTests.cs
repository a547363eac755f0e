using Xunit;

// Job 17: sounds and songs, streamed from sounds/ through FileBehavior into audio sources.
public class SoundTests
{
	static Sound S(string name) { return G.m_game.GetSound(name); }
	static bool Playing(Sound s) { return s != null && s.m_source != null && s.m_source.isPlaying; }

	// The room's own song (ambience) is amb.wav unless none is given; a hall without a song.
	static GameDef Def(string start, params (string, string)[] events) { return Def("amb.wav", start, events); }

	static GameDef Def(string song, string start, params (string, string)[] events)
	{
		GameDef d = Harness.Room(start, events);
		d.Sounds.Add(new SoundDef("door", "door.wav"));
		d.Sounds.Add(new SoundDef("bird", "bird.wav"));
		d.Sounds.Add(new SoundDef("gone", "gone.wav"));
		foreach (string f in new[] { "door", "bird", "amb", "a", "b" })
			d.Files["sounds/" + f + ".wav"] = GameWriter.Wav(f.Length == 1 ? 5f : 0.4f);
		d.Scenes[0].Song = song;
		d.Scenes.Add(new SceneDef { Uid = "hall" });
		return d;
	}

	[Fact]
	public void SoundsAndSongsPlayStopAndCrossfade()
	{
		Game g = Harness.Start(Def("playSound door 50 1\nplaySong a.wav 80\ndelay x 300",
			("x", "if hasSound door\n set had 1\nend\nstopSound door\ncrossfadeSong b.wav 1000 60\ndelay y 1500"),
			("y", "crossfadeLastSong 0\nsetSongVolume 30 500\ndelay z 1000"),
			("z", "stopSong 500")));
		Sound door = S("door");
		Assert.True(Playing(door));
		Assert.Equal((true, 0.5f, 0.4f), (door.m_source.loop, door.m_source.volume, door.m_clip.length));
		Sound a = g.m_currentSong;
		Assert.Equal(("a.wav", 0.8f), (a.m_name, a.m_source.volume));
		Assert.Equal("amb.wav", g.m_lastSong);
		Assert.Same(a.m_source, g.m_musicSource);

		Harness.Frames(27);
		Assert.Equal("1", Harness.Var("had"));
		Assert.False(Playing(door));
		Sound b = g.m_currentSong;
		Assert.Equal("b.wav", b.m_name);
		Assert.True(Playing(a) && Playing(b));
		Assert.InRange(b.m_source.volume, 0.1f, 0.5f);
		Assert.InRange(a.m_source.volume, 0.1f, 0.7f);
		Harness.Frames(60);
		Assert.False(Playing(a));
		Assert.Equal(0.6f, b.m_source.volume, 3);

		Harness.Frames(30);
		Assert.Same(a, g.m_currentSong);
		Assert.True(Playing(a) && !Playing(b));
		Assert.InRange(a.m_source.volume, 0.31f, 0.79f);
		Harness.Frames(30);
		Assert.Equal(0.3f, a.m_source.volume, 3);
		Harness.Frames(60);
		Assert.Null(g.m_currentSong);
		Assert.False(Playing(a));
	}

	// hasSound is true while the file loads; one stopped before it has loaded stays silent, one
	// that fails to load stops, one not looping stops at its end.
	[Fact]
	public void SoundsLoadingStoppedMissingOrEnded()
	{
		Game g = Harness.Start(Def("playSound door\nif hasSound door\n set loading 1\nend\nstopSound door\nplaySound gone\nplaySound bird"));
		Assert.Equal("1", Harness.Var("loading"));
		Assert.NotNull(S("door").m_clip);
		Assert.False(S("door").IsPlaying());
		Assert.False(S("gone").IsPlaying());
		Assert.True(S("bird").IsPlaying());
		Harness.Frames(40);
		Assert.False(S("bird").IsPlaying());

		// A load queued with no sound leaves the queue once done.
		FileBehavior.Instance.OpenAudioFile(null, Harness.Data + "/sounds/door.wav");
		Harness.Frames(3);
		Assert.False(FileBehavior.Instance.IsBusy());
	}

	// A scene's own song stops when it is left; a song a script started goes on into a scene
	// without one.
	[Theory]
	[InlineData("amb.wav", "", null)]
	[InlineData("", "playSong a.wav", "a.wav")]
	public void LeavingASceneStopsOnlyItsOwnSong(string song, string start, string after)
	{
		Game g = Harness.Start(Def(song, start + "\ndelay j 300", ("j", "jump hall")));
		Assert.True(Playing(g.m_currentSong));
		Harness.Frames(20);
		Assert.Equal("hall", g.GetScene().m_uid);
		Assert.Equal(after, g.m_currentSong?.m_name);
		Assert.Equal(after != null, Playing(g.m_currentSong));
	}
}
