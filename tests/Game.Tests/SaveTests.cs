using System.Globalization;
using System.IO;
using Xunit;
using static Harness;

// Job 14: save, load, loadChapter and the game values, through the JSON files they write and read.
public class SaveTests
{
	// The room and a hall, both with the hero; a lever in the hall whose look runs a script.
	static GameDef Def(string start, params (string, string)[] events)
	{
		GameDef d = Room(start, events);
		d.Objs.Add(new ObjDef { Uid = "key", Title = "Key", HotX = 6, HotY = 6, Anims = { Sample.Anim("STOP", 1, 12, 8, 0xE0C040FF, 2) } });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "key", X = 120, Y = 200 });
		SceneDef hall = new SceneDef { Uid = "hall" };
		SceneObjDef hero = new SceneObjDef { Obj = "hero", X = 40, Y = 200 };
		hero.Sheets[0] = SheetDef.Grid(0, 8, 20, 7);
		hall.Objs.Add(hero);
		ObjDef lever = new ObjDef { Uid = "lever", Title = "Lever", HotX = 8, HotY = 16, IgnoreTransparent = true, Anims = { Sample.Anim("STOP", 1, 16, 16, 0xC0C0C0FF, 2) } };
		lever.Events.Add(new EventDef(1, "lever", "", "load"));
		d.Objs.Add(lever);
		hall.Objs.Add(new SceneObjDef { Obj = "lever", X = 200, Y = 120 });
		d.Scenes.Add(hall);
		return d;
	}

	[Fact]
	public void SaveThenLoadRestoresVariablesSceneInventoryAndPlace()
	{
		Game g = Start(Def("set score 5\nset name Zoë\"日本\\\ntake \"\" key\nmoveInCells hero 10 12\nsave\ndelay mess 100",
			("mess", "set score 9\nset extra 1\ndump key\njump hall")));
		string saved = File.ReadAllText(Path.Combine(Saves, "save0.json"));
		Assert.Contains("\"score\"", saved);
		Frames(20);
		Assert.Equal("hall", g.GetScene().m_uid);
		Assert.Equal("9", Var("score"));
		Assert.Empty(g.GetPlayer().m_items);

		Click(200, 112);
		Assert.Equal("room", g.GetScene().m_uid);
		Assert.Equal("5", Var("score"));
		Assert.Equal("Zoë\"日本\\", Var("name"));
		Assert.Null(Var("extra"));
		Assert.Equal("key", Assert.Single(g.GetPlayer().m_items).m_uid);
		Assert.Equal(0, g.FindSceneObj("", "key").m_visible);
		Assert.Equal(10, g.GetPlayerSceneObj().GetTileX());
		Assert.Equal(12, g.GetPlayerSceneObj().GetTileY());
	}

	// No save: load answers false. Game values live beside the saves, outside the game's state; a
	// chapter is a save document shipped in the data folder, where a box led to one that is gone
	// keeps its own.
	[Fact]
	public void GameValuesAndChapters()
	{
		GameDef d = Def("if load\n set bad 1\nend\nwriteGameValue best 7\nreadGameValue got best\nclearGameValues\nreadGameValue gone best\nwriteGameValue kept 1\ndelay ch 500",
			("ch", "loadChapter 2"));
		d.Files["chapter2.json"] = System.Text.Encoding.UTF8.GetBytes("{\"scene\":\"hall\",\"variables\":{\"ch\":\"2\"},\"scenario\":{\"boxes\":[{\"id\":1,\"target\":99}]}}");
		d.Scenes[1].Events.Add(new EventDef(20, "sv", "", "save"));
		Game g = Start(d);
		Assert.Null(Var("bad"));
		Assert.Equal("7", Var("got"));
		Assert.Equal("", Var("gone"));
		string values = File.ReadAllText(Path.Combine(Saves, "values.json"));
		Assert.Contains("kept", values);
		Assert.DoesNotContain("best", values);
		Frames(30);
		Assert.Equal("hall", g.GetScene().m_uid);
		Assert.Equal("2", Var("ch"));
		Assert.Null(Var("got"));
		Assert.Equal("1", g.ReadGameValue("kept"));
		Run("sv", 3);
		Assert.Contains("\"target\":-1", File.ReadAllText(Path.Combine(Saves, "save0.json")).Replace(" ", ""));
	}

	// Numbers are written with a point and a plain minus whatever the culture; an escaped text unescapes to itself.
	[Fact]
	public void JsonNumbersAndEscapesReadBack()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		string text = "";
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
			JsonObj o = new JsonObj();
			o.AddDouble("x", 1.5);
			o.AddInt("n", -1);
			o.Serialize(ref text);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		JsonObj back = Json.AsObj(Json.Parse(ref text));
		Assert.Equal((1.5, -1), (back.GetDouble("x"), back.GetInt("n")));
		Assert.Equal("a\"\n\tb\\", Json.Unescape(Json.Escape("a\"\n\tb\\")));
	}

	// With autosave, a puzzle solved saves; a load brings back the song that was playing, not the
	// scene's own.
	[Fact]
	public void AutosaveAndTheSongComeBack()
	{
		GameDef d = Def("playSong a.wav 70\ndelay s 500", ("s", "success 2\ndelay l 300"), ("l", "stopSong\nload"));
		d.AutoSave = true;
		d.Scenes[0].Song = "amb.wav";
		d.Files["sounds/a.wav"] = d.Files["sounds/amb.wav"] = GameWriter.Wav(5f);
		d.Boxes[0].Children = new[] { 2 };
		d.Boxes.Add(new BoxDef { Type = BoxDef.PUZZLE, Id = 2, Parents = new[] { 1 } });
		Game g = Start(d);
		string path = Path.Combine(Saves, "save0.json");
		Assert.False(File.Exists(path));
		Frames(25);
		Assert.True(File.Exists(path));
		Frames(25);
		Assert.Equal(("a.wav", 0.7f), (g.m_currentSong.m_name, g.m_currentSong.m_volume));
		Assert.True(g.m_currentSong.m_source.isPlaying);
	}
}
