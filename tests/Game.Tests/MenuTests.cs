using System;
using System.IO;
using Xunit;

// Job 13: menus, popups, the cursor, locks and keys, the end menu.
public class MenuTests
{
	static string V(Game g, string n) { return g.__245(n)?._376; }

	// The room with the in-game menu and buttons: objects at y 40 whose click runs their script.
	static GameDef Game(params (string uid, int x, string script)[] buttons)
	{
		GameDef d = Harness.Room();
		d.MenuSave = true;
		d.Slots.Add(new SlotDef(4, 0, 24, 24, new Img(24, 24)));
		foreach (var b in buttons)
		{
			d.Objs.Add(new ObjDef { Uid = b.uid, Title = b.uid, HotX = 8, HotY = 16, Anims = { Sample.Anim("STOP", 1, 16, 16, 0x808080FF, 2) }, Events = { new EventDef(1, b.uid, "", b.script) } });
			d.Scenes[0].Objs.Add(new SceneObjDef { Obj = b.uid, X = b.x, Y = 40 });
		}
		return d;
	}

	// A click on row i of n rows centred in the view (menus, popups), once it has slid in.
	static void Row(int i, int n, int part = 0, int parts = 1)
	{
		Harness.Frames(20);
		Rectangle r = MessageBox.Row(i, n, false);
		Harness.Click(r.x + r.width * (2 * part + 1) / (2 * parts), r.y + r.height / 2);
	}

	// showMenu opens the in-game menu (Continue, Save, Load, Quit); Save is off while the save menu
	// is locked; Continue closes it, Save writes the save.
	[Fact]
	public void ShowMenuOpensTheMenuWhoseSaveFollowsTheSaveLock()
	{
		Game g = Harness.Start(Game(("lm", 150, "lockSaveMenu\nshowMenu"), ("um", 180, "unlockSaveMenu\nshowMenu")));
		Harness.Click(150, 35);
		Assert.True(g._285.__34());
		Row(1, 4);
		Assert.True(g._285.__34());
		Row(0, 4);
		Assert.False(g._285.__34());
		Harness.Click(180, 35);
		Row(1, 4);
		Assert.False(g._285.__34());
		Assert.True(File.Exists(Path.Combine(Harness.Saves, "save0.json")));
	}

	// A question popup holds every click but its buttons'; an alert goes to the log.
	[Fact]
	public void PopupHoldsTheGameUntilAButtonAndAlertLogs()
	{
		Game g = Harness.Start(Game(("pop", 150, "popup Sign Welcome \"\" question\nalert one two")));
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try { Harness.Click(150, 35); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("one\ntwo", log.ToString().Replace("\r", ""));
		Assert.True(MessageBox._467.__34());
		Harness.Click(100, 200);
		Row(1, 3);
		Assert.Equal(0, g.__251().m_walking);
		Row(2, 3, 1, 2);
		Assert.False(MessageBox._467.__34());
		Harness.Click(100, 200);
		Assert.Equal(1, g.__251().m_walking);
	}

	// lock holds clicks until unlock (from a delay); hideCursor also hides the route; isKey reads
	// the keys held; a user button shown twice changes once.
	[Fact]
	public void LockHoldsClicksUntilUnlockAndCursorKeyAndUserButtonsFollowTheirCommands()
	{
		GameDef d = Game(("lk", 150, "lock\nif isLocked\n set locked 1\nend\ndelay free 500\nhideCursor"),
			("ky", 180, "showCursor\nif isKey q k\n set key 1\nend\nif showUserButton 77\n ifnot showUserButton 77\n  if hideUserButton 77\n   set user 1\n  end\n end\nend"));
		d.Scenes[0].Events.Add(new EventDef(20, "free", "", "unlock"));
		Game g = Harness.Start(d);
		Harness.Click(150, 35);
		Assert.Equal("1", V(g, "locked"));
		Assert.False(g.__219());
		Harness.Click(100, 200);
		Assert.Equal(0, g.__251().m_walking);
		Harness.Frames(30);
		Assert.False(g.__220());
		Assert.False(g.__219());
		UnityEngine.Input.SetKey("k", true);
		Harness.Click(180, 35);
		UnityEngine.Input.SetKey("k", false);
		Assert.Equal(("1", "1"), (V(g, "key"), V(g, "user")));
		Assert.True(g.__219());
	}

	// The END box leaves the scene for the end menu: The End (off), Load (no save: off), Quit.
	[Fact]
	public void TheEndBoxOpensTheEndMenuWhoseQuitEndsTheRun()
	{
		GameDef d = Game();
		d.Boxes.Add(new BoxDef { Type = BoxDef.START, Id = 1, Children = new[] { 2 } });
		d.Boxes.Add(new BoxDef { Type = BoxDef.END, Id = 2, Parents = new[] { 1 } });
		Game g = Harness.Start(d);
		Assert.True(g._285.__34());
		Assert.Null(g.__249());
		Row(0, 3);
		Row(1, 3);
		Assert.True(g._285.__34());
		Assert.False(UnityEngine.Application.isQuitRequested);
		Row(2, 3);
		Assert.True(UnityEngine.Application.isQuitRequested);
	}
}
