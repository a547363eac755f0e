using System.IO;
using Xunit;
using static Harness;

// Job 13: menus, popups, the cursor, locks, the end menu (isKey is in InputTests).
public class MenuTests
{
	// The room with the in-game menu and buttons (Harness.Button).
	static GameDef Game(params (string uid, int x, string script)[] buttons)
	{
		GameDef d = Room();
		d.MenuSave = true;
		d.Slots.Add(new SlotDef(4, 0, 24, 24, new Img(24, 24)));
		foreach (var b in buttons)
			Button(d, b.uid, b.x, b.script);
		return d;
	}

	// A click on row i of n rows centred in the view (menus, popups), once it has slid in.
	static void Row(int i, int n, int part = 0, int parts = 1)
	{
		Frames(20);
		Rectangle r = MessageBox.Row(i, n, false);
		Click(r.x + r.width * (2 * part + 1) / (2 * parts), r.y + r.height / 2);
	}

	// showMenu opens the in-game menu (Continue, Save, Load, Quit); Save is off while the save menu
	// is locked; Continue closes it, Save writes the save.
	[Fact]
	public void ShowMenuOpensTheMenuWhoseSaveFollowsTheSaveLock()
	{
		Game g = Harness.Start(Game(("lm", 150, "lockSaveMenu\nshowMenu"), ("um", 180, "unlockSaveMenu\nshowMenu")));
		Click(150, 35);
		Assert.True(g.m_menu.IsActive());
		Row(1, 4);
		Assert.True(g.m_menu.IsActive());
		Row(0, 4);
		Assert.False(g.m_menu.IsActive());
		Click(180, 35);
		Row(1, 4);
		Assert.False(g.m_menu.IsActive());
		Assert.True(File.Exists(Path.Combine(Saves, "save0.json")));
	}

	// A question popup holds every click but its buttons'.
	[Fact]
	public void PopupHoldsTheGameUntilAButton()
	{
		Game g = Harness.Start(Game(("pop", 150, "popup Sign Welcome \"\" question")));
		Click(150, 35);
		Assert.True(MessageBox.Instance.IsActive());
		Click(100, 200);
		Row(1, 3);
		Assert.Equal(0, g.GetPlayerSceneObj().m_walking);
		Row(2, 3, 1, 2);
		Assert.False(MessageBox.Instance.IsActive());
		Click(100, 200);
		Assert.Equal(1, g.GetPlayerSceneObj().m_walking);
	}

	// lock holds clicks until unlock (from a delay); hideCursor also hides the route; a user button
	// shown twice changes once.
	[Fact]
	public void LockHoldsClicksUntilUnlockAndCursorAndUserButtonsFollowTheirCommands()
	{
		GameDef d = Game(("lk", 150, "lock\nif isLocked\n set locked 1\nend\ndelay free 500\nhideCursor"),
			("ky", 180, "showCursor\nif showUserButton 77\n ifnot showUserButton 77\n  if hideUserButton 77\n   set user 1\n  end\n end\nend"));
		d.Scenes[0].Events.Add(new EventDef(20, "free", "", "unlock"));
		Game g = Harness.Start(d);
		Click(150, 35);
		Assert.Equal("1", Var("locked"));
		Assert.False(g.CanShowRoute());
		Click(100, 200);
		Assert.Equal(0, g.GetPlayerSceneObj().m_walking);
		Frames(30);
		Assert.False(g.IsLocked());
		Assert.False(g.CanShowRoute());
		Click(180, 35);
		Assert.Equal("1", Var("user"));
		Assert.True(g.CanShowRoute());
	}

	// The END box leaves the scene for the end menu: The End (off), Load (no save: off), Quit.
	[Fact]
	public void TheEndBoxOpensTheEndMenuWhoseQuitEndsTheRun()
	{
		GameDef d = Game();
		d.Boxes.Add(new BoxDef { Type = BoxDef.START, Id = 1, Children = new[] { 2 } });
		d.Boxes.Add(new BoxDef { Type = BoxDef.END, Id = 2, Parents = new[] { 1 } });
		Game g = Harness.Start(d);
		Assert.True(g.m_menu.IsActive());
		Assert.Null(g.GetScene());
		Row(0, 3);
		Row(1, 3);
		Assert.True(g.m_menu.IsActive());
		Assert.False(UnityEngine.Application.isQuitRequested);
		Row(2, 3);
		Assert.True(UnityEngine.Application.isQuitRequested);
	}
}
