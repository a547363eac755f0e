/*
 * Each test builds the harness room through Walks, reshapes the hero's first cell sheet, the
 * scene's objects, spot paths or events, and starts the game. It then drives the game with clicks,
 * pointer moves, named scripts and frame steps. Results are read back as cells, pixels, animation
 * names, script variables and goal states. Obj looks through G.m_game's current scene, so it only
 * works after Start.
 */
using System.Collections.Generic;
using Xunit;
using static Harness;

// Job 6: walking on the scene's cells, the moving and cell commands, spot paths.
public class WalkTests
{
	// The room, the hero's route shown.
	static GameDef Walks(params (string Name, string Script)[] scripts)
	{
		GameDef d = Room(null, scripts);
		d.Players[0].Route = true;
		return d;
	}

	/// <summary>
	/// The tests edit this object's Sheets[0] cells to shape where walking can go.
	/// </summary>
	static SceneObjDef Hero(GameDef d) { return d.Scenes[0].Objs[0]; }
	static SceneObj Obj(string uid) { return G.m_game.GetScene().GetSceneObj(uid); }

	// The pointer at window pixels, for a frame.
	static void Pointer(int x, int y)
	{
		// Unity's mouse y counts from the bottom, so the top-down window y is flipped against
		// Screen.height.
		UnityEngine.Input.SetMousePosition(x, UnityEngine.Screen.height - y);
		Frames(1);
	}

	[Fact]
	public void ClickOnTheFloorWalksThePlayerThereWithTheRouteShown()
	{
		Game g = Start(Walks());
		SceneObj hero = g.GetPlayerSceneObj();
		Click(200, 200);
		Assert.Equal(1, hero.m_walking);
		Assert.Equal("WALK", hero.m_anim.m_name);
		List<int> route = g.GetRouter().m_path;
		// The path ends with the target's column and row; with 16 px cells, a click at 200,200
		// gives 200/16 = 12 for both.
		Assert.Equal((12, 12), (route[^2], route[^1]));
		WalkOut(hero);
		Assert.Equal((12, 12, "STOP", 1), (hero.GetTileX(), hero.GetTileY(), hero.m_anim.m_name, hero.m_dir));
		// The route to the pointer follows it and goes when it leaves the view.
		Pointer(104, 216);
		// The pointer route starts at the hero's cell and ends at 104/16 = 6, 216/16 = 13.
		Assert.Equal((12, 12, 6, 13), (route[0], route[1], route[^2], route[^1]));
		Pointer(400, 100);
		// The same list object is held, so this sees it cleared once the pointer is past the 320
		// px view.
		Assert.Empty(route);
	}

	// An object with no anim still walks and turns.
	[Fact]
	public void AnObjectWithoutAnimsWalks()
	{
		GameDef d = Walks();
		d.Objs[0].Anims.Clear();
		Game g = Start(d);
		SceneObj hero = g.GetPlayerSceneObj();
		Click(8, 200);
		WalkOut(hero);
		Assert.Equal((0, 12), (hero.GetTileX(), hero.GetTileY()));
	}

	[Fact]
	public void ScriptsMoveObjectsAndAskAboutCells()
	{
		GameDef d = Walks(
			("a", "moveInCells hero 5 12\npositionInCells hero cx cy\nmoveInPixels hero 100 180\npositionInPixels hero px py\nmove hero spot\nif isCell hero spot\n set on 1\nend\nif isCurCellFlag hero wet\n set wet 1\nend\npush hero 1 0\nif isSameCell hero friend 1\n set near 1\nend\nhover h"),
			("b", "startGoal trip go\nwalk hero far trip LEFT"),
			("c", "stop hero"),
			("d", "chase friend hero 1 0"));
		// Cell 8,10 gets the name and flag that move, isCell and isCurCellFlag use in script a.
		CellDef spot = Hero(d).Sheets[0].At(8, 10);
		spot.Name = "spot";
		spot.Flag = "wet";
		Hero(d).Sheets[0].At(15, 12).Name = "far";
		d.Scenes[0].Goals.Add(new GoalDef { Name = "trip", States = { new StateDef("go"), new StateDef("there") } });
		d.Objs.Add(new ObjDef { Uid = "friend", Title = "Friend", HotX = 8, HotY = 30, Anims = { Sample.Anim("STOP", 1, 16, 32, 0x30A050FF, 0, 1), Sample.Anim("WALK", 4, 16, 32, 0x30B060FF, 0, 1) } });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "friend", X = 168, Y = 168, Sheets = { [0] = SheetDef.Grid(0, 8, 20, 7) } });
		Game g = Start(d);
		SceneObj hero = g.GetPlayerSceneObj();
		// Holding the pointer over the friend's sprite before script a is what makes hover h store
		// "friend".
		Pointer(168, 150);
		Run("a");
		Assert.Equal(("5", "12", "100", "180"), (Var("cx"), Var("cy"), Var("px"), Var("py")));
		Assert.Equal(("1", "1", "1"), (Var("on"), Var("wet"), Var("near")));
		// After the spot cell 8,10, push 1 0 leaves the hero on cell 9,10, whose centre is 9*16+8
		// = 152, 10*16+8 = 168.
		Assert.Equal((152, 168), (hero.GetX(), hero.GetY()));
		Assert.Equal("friend", Var("h"));

		Run("b", 30);
		Assert.Equal(1, hero.m_walking);
		// The far cell is at column 15, right of the hero, so x grows while walking.
		Assert.True(hero.GetX() > 152);
		Run("c");
		Assert.Equal(0, hero.m_walking);
		int x = hero.GetX();
		Frames(10);
		Assert.Equal(x, hero.GetX());

		Run("d");
		SceneObj friend = Obj("friend");
		WalkOut(friend);
		// chase with 1 0 ends one column right of the hero's cell.
		Assert.Equal((hero.GetTileX() + 1, hero.GetTileY()), (friend.GetTileX(), friend.GetTileY()));
		Run("b");
		WalkOut(hero);
		Assert.Equal((0, "there"), (hero.m_dir, g.GetScene().GetGoal("trip").GetStateName()));
		WalkOut(friend);
		// The friend keeps chasing and ends one column right of far, at 16,12.
		Assert.Equal((16, 12), (friend.GetTileX(), friend.GetTileY()));
	}

	[Fact]
	public void SpotPathsRunPauseAndStopByScript()
	{
		GameDef d = Walks(("start", "startPath bird 1"), ("pause", "pausePath bird"), ("resume", "resumePath bird"), ("go", "continuePath bird"), ("stop", "stopPath bird"), ("other", "setPath bird 1\nstartPath bird"));
		d.Objs.Add(new ObjDef { Uid = "bird", Title = "Bird", HotX = 6, HotY = 6, Anims = { Sample.Anim("STOP", 2, 12, 8, 0xF0F0F0FF, 1) } });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "bird", X = 100, Y = 60, Paths = { [0] = new List<SpotDef> { new SpotDef("SPOT", 100, 60, 60), new SpotDef("perch", 160, 60, 60, -1f), new SpotDef("SPOT", 220, 60, 60) }, [1] = new List<SpotDef> { new SpotDef("SPOT", 40, 30, 60), new SpotDef("SPOT", 80, 30, 60) } } });
		d.Scenes[0].Events.Add(new EventDef(12, "bird", "perch", "set perched 1"));
		Game g = Start(d);
		SceneObj bird = Obj("bird");
		Frames(30);
		Assert.Equal(100, bird.GetX());
		Run("start", 30);
		// After 30 frames the bird is about halfway from the first spot (100) to perch (160).
		Assert.InRange(bird.GetX(), 125, 135);
		Run("pause", 30);
		Assert.InRange(bird.GetX(), 125, 135);
		Run("resume", 60);
		Assert.Equal((160, "1"), (bird.GetX(), Var("perched")));
		// Here continuePath is what moves the bird on past perch after the resumed path reached
		// it.
		Run("go", 30);
		Assert.InRange(bird.GetX(), 185, 195);
		Frames(120);
		Assert.False(bird.m_pathStarted);
		Assert.Equal(100, bird.GetX());
		Run("start", 30);
		Run("stop", 30);
		Assert.Equal((100, false), (bird.GetX(), bird.m_pathStarted));
		Run("other", 30);
		Assert.Equal((70, 30), (bird.GetX(), bird.GetY()));
	}

	// The router goes around missing cells by the shortest way, and a cell it cannot reach is no route.
	[Fact]
	public void RoutesGoAroundBlockedCellsAndNoneReachesAnIsland()
	{
		GameDef d = Walks();
		SheetDef sheet = Hero(d).Sheets[0];
		// Column 10 is open only from row 14 down, and column 16 is gone, so cells right of it
		// form an island.
		sheet.Cells.RemoveAll(c => c.Col == 10 && c.Row < 14 || c.Col == 16);
		// Event 19 returning 1 refuses clicks in this area, which the click at 16,100 falls in.
		d.Scenes[0].Events.Add(new EventDef(19, "room", "0,0,32,120", "return 1"));
		Game g = Start(d);
		SceneObj hero = g.GetPlayerSceneObj();
		Click(200, 168);
		List<(int, int)> tiles = WalkOut(hero);
		Assert.Equal((12, 10), (hero.GetTileX(), hero.GetTileY()));
		Assert.Contains((10, 14), tiles);
		Assert.DoesNotContain(tiles, t => sheet.At(t.Item1, t.Item2) == null);
		Click(296, 200);
		Assert.Equal(0, hero.m_walking);
		Click(16, 100);
		Assert.Equal(0, hero.m_walking);
		Frames(30);
		Assert.Equal((12, 10), (hero.GetTileX(), hero.GetTileY()));
	}

	// Flag cells raise enter and exit events; an enter event returning non-zero stops the walker.
	[Fact]
	public void FlagCellsRaiseEventsAndCanBlockTheWay()
	{
		GameDef d = Walks();
		// The extra puddle cell at 8,12 lies on the row walked in both directions.
		Hero(d).Sheets[0].Extra.Add(new CellDef { Col = 8, Row = 12, Name = "puddle" });
		d.Scenes[0].Events.Add(new EventDef(10, "hero", "puddle", "add n 1\nif greater %n% 1\n return 1\nend"));
		d.Scenes[0].Events.Add(new EventDef(11, "hero", "puddle", "set out 1"));
		Game g = Start(d);
		SceneObj hero = g.GetPlayerSceneObj();
		Click(200, 200);
		WalkOut(hero);
		Assert.Equal((12, 12, "1", "1"), (hero.GetTileX(), hero.GetTileY(), Var("n"), Var("out")));
		Click(40, 200);
		WalkOut(hero);
		// The second entry makes n 2, so the enter event returns 1 and the hero stops on 9,12, the
		// cell before the puddle.
		Assert.Equal((9, 12, "2"), (hero.GetTileX(), hero.GetTileY(), Var("n")));
	}
}
