// Stand-in for the Steam client library: a client valid when steam_appid.txt in the working folder holds its app id.
using System;
using System.Collections.Generic;
using System.IO;

namespace Facepunch.Steamworks
{
	public static class Config
	{
		// The real library picks its native binaries for the platform here; the stand-in has none.
		public static void ForUnity(string platform) { }
	}

	public class Client : IDisposable
	{
		public bool IsValid { get; private set; }
		public Achievements Achievements { get; }

		// The achievements are the names listed in steam_achievements.txt beside steam_appid.txt, all locked at the start.
		public Client(uint appId)
		{
			IsValid = File.Exists("steam_appid.txt") && uint.TryParse(File.ReadAllText("steam_appid.txt").Trim(), out uint id) && id == appId;
			List<Achievement> all = new List<Achievement>();
			if (IsValid && File.Exists("steam_achievements.txt"))
				foreach (string line in File.ReadAllLines("steam_achievements.txt"))
					if (line.Trim() != "")
						all.Add(new Achievement(this, line.Trim()));
			Achievements = new Achievements(all.ToArray());
		}

		// There are no Steam callbacks to pump.
		public void Update() { }

		public void Dispose() { IsValid = false; }

		// Outside Steam, the SDK asks for a relaunch through Steam unless steam_appid.txt is present.
		public static bool RestartIfNecessary(uint appId) { return !File.Exists("steam_appid.txt"); }
	}

	public class Achievements
	{
		public Achievement[] All { get; }

		internal Achievements(Achievement[] all) { All = all; }

		public Achievement Find(string identifier) { return Array.Find(All, a => a.Id == identifier); }
	}

	// Trigger(true) unlocks, Trigger(false) locks; the state is kept for the run. Each answers whether the client could store it.
	public class Achievement
	{
		Client m_client;

		internal string Id { get; }
		public bool State { get; private set; }

		internal Achievement(Client client, string id) { m_client = client; Id = id; }

		public bool Trigger(bool unlock)
		{
			if (m_client.IsValid)
				State = unlock;
			return m_client.IsValid;
		}

		public bool Reset() { return Trigger(false); }
	}
}
