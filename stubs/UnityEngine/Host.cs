// Stand-in for the Unity engine: time, input, screen, application and log, with the host's setters.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { X, Z }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		static bool[] m_buttons = new bool[3];
		static HashSet<string> m_keys = new HashSet<string>(), m_keysDown = new HashSet<string>();
		static Touch[] m_touches = new Touch[0];

		// Pixels with the origin at the bottom left.
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return m_touches.Length; } }

		public static bool GetMouseButton(int button) { return m_buttons[button]; }
		public static Touch GetTouch(int index) { return m_touches[index]; }
		// A key name as Unity spells it ("z", "space"); a name never set is not held.
		public static bool GetKey(string name) { return m_keys.Contains(name); }
		public static bool GetKey(KeyCode key) { return m_keys.Contains(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return m_keysDown.Contains(Name(key)); }

		static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }

		// Host hooks, not Unity API.
		public static void SetMouseButton(int button, bool down) { m_buttons[button] = down; }
		public static void SetMousePosition(float x, float y) { mousePosition = new Vector3(x, y, 0f); }
		public static void SetTouches(params Touch[] touches) { m_touches = touches; }
		public static void SetKey(string name, bool down)
		{
			if (down && m_keys.Add(name))
				m_keysDown.Add(name);
			else if (!down)
				m_keys.Remove(name);
		}

		internal static void EndFrame() { m_keysDown.Clear(); }

		internal static void Clear()
		{
			Array.Clear(m_buttons);
			m_keys.Clear();
			m_keysDown.Clear();
			m_touches = new Touch[0];
			mousePosition = new Vector3();
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; private set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		public static string streamingAssetsPath { get; private set; } = "";
		public static string persistentDataPath { get; private set; } = "";
		// Off a web page the player has no URL.
		public static string absoluteURL { get { return ""; } }

		// Host hook, not Unity API: set by Quit, read by the host to end the run.
		public static bool isQuitRequested { get; internal set; }

		public static void Quit() { isQuitRequested = true; }

		// The player has no browser to open: nothing is shown.
		public static void OpenURL(string url) { }

		// Host hook, not Unity API: the game data folder (streaming assets, with its Resources folder) and the save folder.
		public static void SetFolders(string dataPath, string persistentPath)
		{
			streamingAssetsPath = dataPath;
			persistentDataPath = persistentPath;
			Directory.CreateDirectory(persistentPath);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
