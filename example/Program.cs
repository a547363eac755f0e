// Plays the Unity player's part: the scene's GameObjects, then frames until the game quits or the frame count is reached.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

if (args.Length < 2)
{
	Console.Error.WriteLine("usage: Example <data folder> <save folder> [--frames N] [--input script] [--size WxH]");
	return 1;
}
Application.SetFolders(Path.GetFullPath(args[0]), Path.GetFullPath(args[1]));
int frames = 0;
InputScript input = new InputScript();
for (int i = 2; i + 1 < args.Length; i += 2)
{
	if (args[i] == "--frames")
		frames = int.Parse(args[i + 1]);
	else if (args[i] == "--input")
		input = new InputScript(File.ReadAllLines(args[i + 1]));
	else if (args[i] == "--size")
		Screen.SetResolution(int.Parse(args[i + 1].Split('x')[0]), int.Parse(args[i + 1].Split('x')[1]), false);
}

// The player runs in the game's folder, where the Steam library looks for steam_appid.txt.
Directory.SetCurrentDirectory(Application.streamingAssetsPath);
new GameObject("Analytics").AddComponent<AnalyticsBehavior>();
new GameObject("Steamworks").AddComponent<SteamworksBehavior>();
new GameObject("WebForm").AddComponent<WebForm>();
new GameObject("Game").AddComponent<GameBehavior>();
GameObject main = new GameObject("Main");
main.AddComponent<FileBehavior>();
main.AddComponent<InitBehavior>();

Stopwatch clock = Stopwatch.StartNew();
for (int frame = 1; (frames == 0 || frame <= frames) && !Application.isQuitRequested; frame++)
{
	input.Apply(frame);
	PlayerLoop.RunFrame(1f / 60f);
	// Paced at 60 frames a second like the player, so InitBehavior's thread ends within a frame as it would there.
	int wait = frame * 1000 / 60 - (int)clock.ElapsedMilliseconds;
	if (wait > 0)
		Thread.Sleep(wait);
}
PlayerLoop.Reset();
return 0;
