using Xunit;

// Job 17: sounds and songs, streamed from sounds/ through FileBehavior into audio sources.
public class SoundTests
{
	static Sound S(string name) { return G._140.__232(name); }
	static bool Playing(Sound s) { return s != null && s._722 != null && s._722.isPlaying; }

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
		Assert.Equal((true, 0.5f, 0.4f), (door._722.loop, door._722.volume, door._723.length));
		Sound a = g._345;
		Assert.Equal(("a.wav", 0.8f), (a._358, a._722.volume));
		Assert.Equal("amb.wav", g._347);
		Assert.Same(a._722, g.m_musicSource);

		Harness.Frames(27);
		Assert.Equal("1", Harness.Var("had"));
		Assert.False(Playing(door));
		Sound b = g._345;
		Assert.Equal("b.wav", b._358);
		Assert.True(Playing(a) && Playing(b));
		Assert.InRange(b._722.volume, 0.1f, 0.5f);
		Assert.InRange(a._722.volume, 0.1f, 0.7f);
		Harness.Frames(60);
		Assert.False(Playing(a));
		Assert.Equal(0.6f, b._722.volume, 3);

		Harness.Frames(30);
		Assert.Same(a, g._345);
		Assert.True(Playing(a) && !Playing(b));
		Assert.InRange(a._722.volume, 0.31f, 0.79f);
		Harness.Frames(30);
		Assert.Equal(0.3f, a._722.volume, 3);
		Harness.Frames(60);
		Assert.Null(g._345);
		Assert.False(Playing(a));
	}

	// hasSound is true while the file loads; one stopped before it has loaded stays silent, one
	// that fails to load stops, one not looping stops at its end.
	[Fact]
	public void SoundsLoadingStoppedMissingOrEnded()
	{
		Game g = Harness.Start(Def("playSound door\nif hasSound door\n set loading 1\nend\nstopSound door\nplaySound gone\nplaySound bird"));
		Assert.Equal("1", Harness.Var("loading"));
		Assert.NotNull(S("door")._723);
		Assert.False(S("door").__678());
		Assert.False(S("gone").__678());
		Assert.True(S("bird").__678());
		Harness.Frames(40);
		Assert.False(S("bird").__678());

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
		Assert.True(Playing(g._345));
		Harness.Frames(20);
		Assert.Equal("hall", g.__249().m_uid);
		Assert.Equal(after, g._345?._358);
		Assert.Equal(after != null, Playing(g._345));
	}
}
