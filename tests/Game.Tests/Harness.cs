// Starts a game the way the example does: the Unity scene's GameObjects, InitBehavior to G.Done, then
// frames through the stand-in player loop, with input set as the example's input script sets it.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Harness
{
	public const float Step = 1f / 60f;
	public static string Data, Saves;

	// A game of one 320 x 240 scene "room" with the hero, the player "", on a grid of cells.
	public static GameDef Room()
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
		g.Scenes.Add(room);
		return g;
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
		// InitBehavior's thread moves it on: frames go on until G.Done has begun the game.
		for (int i = 0; i < 1000 && (G._140 == null || G._140._149 == null); i++)
		{
			PlayerLoop.RunFrame(Step);
			Thread.Sleep(2);
		}
		Frames(10);
		return G._140;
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
