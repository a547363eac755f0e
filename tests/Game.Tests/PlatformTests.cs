using System.Linq;
using UnityEngine;
using Xunit;

// Job 20: platform checks, services (analytics, Steam achievements, URL, ads) and the checks that
// answer from the game's data; quit through AgePlugin.
public class PlatformTests
{
	static readonly string[] Checks =
	{
		"isWindows", "isMac", "isLinux", "isIOS", "isAndroid", "isUWP", "isWeb", "isMobile",
		"analyticsEnter game mode 1", "analyticsExit game mode 1", "analyticsCustom key found 1",
		"steamworksResetAchievements", "steamworksUnlockAchievement WIN", "steamworksHasAchievement WIN",
		"steamworksLockAchievement WIN", "steamworksHasAchievement WIN", "steamworksUnlockAchievement NONE",
		"kongregateScore 100", "showAds", "openUrl https://example.org",
		"isEarlyAccess", "hasSymbol X DEMO", "isAllowedDomain", "isDebug",
	};

	// With the services, early access and a symbol in the data, or none of them and debug; Steam
	// on in the data but the client not valid for the game's app id answers false; Steam on and
	// no steam_appid.txt: the start quits and plays nothing, not even the start box's delay.
	[Theory]
	[InlineData(true, "480", "10000000" + "111" + "111100" + "011" + "1100")]
	[InlineData(false, "480", "10000000" + "000" + "000000" + "011" + "0001")]
	[InlineData(true, "999", "10000000" + "111" + "000000" + "011" + "1100")]
	[InlineData(true, null, "00000000" + "000" + "000000" + "000" + "0000")]
	public void ChecksAndServicesAnswerFromTheData(bool on, string steamId, string expected)
	{
		GameDef d = Harness.Room("delay late 500\n" + string.Join("\n", Checks.Select((c, i) => "if " + c + "\n set v" + i + " 1\nend")) + "\nquit", ("late", "set late 1"));
		(d.Steam, d.Analytics, d.EarlyAccess, d.Debug) = (on, on, on, !on);
		(d.SteamAppId, d.Domains) = ("480", new[] { "example.org" });
		d.Symbols = on ? new[] { "DEMO" } : new string[0];
		if (steamId != null)
			d.Files["steam_appid.txt"] = System.Text.Encoding.ASCII.GetBytes(steamId);
		d.Files["steam_achievements.txt"] = System.Text.Encoding.ASCII.GetBytes("WIN\n");
		Harness.Start(d);
		Harness.Frames(40);
		Assert.Equal(expected, string.Concat(Checks.Select((c, i) => Harness.Var("v" + i) == null ? "0" : "1")));
		Assert.Equal(on, GameObject.Find("Analytics") != null);
		Assert.Equal(on, GameObject.Find("Steamworks") != null);
		Assert.Equal(steamId == null ? null : "1", Harness.Var("late"));
		Assert.True(Application.isQuitRequested);
	}
}
