// Starts a game the way the example does: the Unity scene's GameObjects, InitBehavior to G.Done, then
// frames through the stand-in player loop, with input set as the example's input script sets it.
// Each test class names its job (JOBS.md) at its top; its first test is that job's test, the others
// test the rules, branches and error paths the job rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Harness
{
	public const float Step = 1f / 60f;
	public static string Data, Saves;

	// A game of one 320 x 240 scene "room" with the hero, the player "", on a grid of cells; a start box
	// whose exit runs `start` when one is given; scene events of type 20 (what `delay` raises), name -> script.
	public static GameDef Room(string start = null, params (string Name, string Script)[] events)
	{
		GameDef g = new GameDef { FirstScene = "room", FirstPlayer = "" };
		ObjDef hero = new ObjDef { Uid = "hero", Title = "Hero", HotX = 8, HotY = 30 };
		foreach (string a in new[] { "STOP", "WALK", "TALK" })
			hero.Anims.Add(Sample.Anim(a, a == "STOP" ? 1 : 6, 16, 32, 0x4060A0FF, 0, 1, 2, 3));
		g.Objs.Add(hero);
		g.Players.Add(new PlayerDef { Id = "", Obj = "hero", Scene = "room" });
		SceneDef room = new SceneDef { Uid = "room", Back = new LayerDef { Img = new Img(320, 240) } };
		SceneObjDef so = new SceneObjDef { Obj = "hero", X = 40, Y = 200 };
		so.Sheets[0] = SheetDef.Grid(0, 8, 20, 7);
		room.Objs.Add(so);
		foreach (var e in events)
			room.Events.Add(new EventDef(20, e.Name, "", e.Script));
		g.Scenes.Add(room);
		if (start != null)
			g.Boxes.Add(new BoxDef { Type = BoxDef.START, Id = 1, Exit = start });
		return g;
	}

	// An object at x, y 40 whose look (a click on it) runs the script.
	public static void Button(GameDef d, string uid, int x, string script)
	{
		d.Objs.Add(new ObjDef { Uid = uid, Title = uid, HotX = 8, HotY = 16, Anims = { Sample.Anim("STOP", 1, 16, 16, 0x808080FF, 2) }, Events = { new EventDef(1, uid, "", script) } });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = uid, X = x, Y = 40 });
	}

	public static Game Start(GameDef def)
	{
		PlayerLoop.Reset();
		string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Data = Path.Combine(root, "data");
		Saves = Path.Combine(root, "saves");
		def.Write(Data);
		Directory.SetCurrentDirectory(Data);
		Application.SetFolders(Data, Saves);
		Screen.SetResolution(def.ViewWidth, def.ViewHeight, false);
		new GameObject("Analytics").AddComponent<AnalyticsBehavior>();
		new GameObject("Steamworks").AddComponent<SteamworksBehavior>();
		new GameObject("WebForm").AddComponent<WebForm>();
		new GameObject("Game").AddComponent<GameBehavior>();
		GameObject main = new GameObject("Main");
		main.AddComponent<FileBehavior>();
		main.AddComponent<InitBehavior>();
		// InitBehavior's thread moves it on: frames go on until G.Done has begun the game or quit it.
		for (int i = 0; i < 1000 && (G.m_game == null || G.m_game.m_inputManager == null) && !Application.isQuitRequested; i++)
		{
			PlayerLoop.RunFrame(Step);
			Thread.Sleep(2);
		}
		Frames(10);
		return G.m_game;
	}

	public static string Var(string name) { return G.m_game.GetVariable(name)?.m_value; }

	// Raises the scene's event of type 20 (as a `delay` that ends), then runs the frames.
	public static void Run(string name, int frames = 1) { G.m_game.GetScene().CheckEvent(20, name, ""); Frames(frames); }

	// Frames until the object stops walking; the tiles it was on.
	public static List<(int, int)> WalkOut(SceneObj so)
	{
		List<(int, int)> tiles = new List<(int, int)>();
		for (int i = 0; i < 600 && (i == 0 || so.m_walking != 0); i++)
		{
			Frames(1);
			tiles.Add((so.GetTileX(), so.GetTileY()));
		}
		return tiles;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			PlayerLoop.RunFrame(Step);
	}

	// A press of one frame at window pixels from the top left, then time for the game to take it.
	public static void Click(int x, int y, int button = 0)
	{
		Input.SetMousePosition(x, Screen.height - y);
		Frames(1);
		Input.SetMouseButton(button, true);
		Frames(1);
		Input.SetMouseButton(button, false);
		Frames(10);
	}
}
