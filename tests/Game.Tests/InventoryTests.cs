using System.Threading.Tasks;
using Xunit;
using static Harness;

// Job 10: inventory commands, the inventory bar, players and portraits.
public class InventoryTests
{
	static string Items(Player p) { return string.Join(",", p.m_items.ConvertAll(o => o.m_uid)); }

	// The room with items, a dump player and the friend (a player standing in the room; also in the
	// yard), buttons (Harness.Button). Slots: 0 the inventory icon (top left); on the bottom bar
	// 1 up, 2 down, 3 detach, 4-5 items, 6 a portrait.
	static GameDef Game(string start, params (string uid, int x, string script)[] buttons)
	{
		GameDef d = Room(start);
		d.Slots.Add(new SlotDef(4, 0, 24, 24, new Img(24, 24)));
		foreach (int x in new[] { 4, 292, 264, 36, 64, 120 })
			d.Slots.Add(new SlotDef(x, 216, 24, 24));
		d.InvIcon = 0; d.Up = 1; d.Down = 2; d.Detach = 3; d.FirstInv = 4; d.InvCount = 2; d.FirstPortrait = 6;
		d.Portraits = new[] { "", "friend" };
		foreach (string i in new[] { "coin", "gem", "key", "ticket", "ring" })
			d.Objs.Add(new ObjDef { Uid = i, Title = i, HotX = 6, HotY = 6, Icons = new[] { new Img(24, 24), null, null, null }, Anims = { Sample.Anim("STOP", 1, 12, 8, 0xE0C040FF, 2) } });
		d.Objs.Add(new ObjDef { Uid = "friend", Title = "Friend", HotX = 8, HotY = 30, Anims = { Sample.Anim("STOP", 1, 16, 32, 0x30A050FF, 2) } });
		d.Players.Add(new PlayerDef { Id = "friend", Obj = "friend", Scene = "room", Items = new[] { "ring" } });
		d.Players.Add(new PlayerDef { Id = "dump", Dump = true });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "key", X = 200, Y = 200 });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "friend", X = 280, Y = 150, Sheets = { [0] = SheetDef.Grid(0, 8, 20, 7) } });
		d.Scenes.Add(new SceneDef { Uid = "yard", Objs = { new SceneObjDef { Obj = "friend", X = 100, Y = 200 } } });
		foreach (var b in buttons)
			Button(d, b.uid, b.x, b.script);
		return d;
	}

	// A transfer to the same player keeps its items (it must end); take and dump pass over an object
	// that does not exist.
	[Fact]
	public async Task TakeReplaceDumpTransferAndHasMoveTheItems()
	{
		Game g = await Task.Run(() => Harness.Start(Game("take \"\" coin ghost key\nsilentTake \"\" gem\nreplace \"\" key ticket\ndump ghost gem\ntransfer friend \"\"\ntransfer \"\" \"\"\nif has \"\" ring ticket\n set has 1\nend\nifnot has friend ring\n set gone 1\nend"))).WaitAsync(System.TimeSpan.FromSeconds(20));
		Assert.Equal("coin,ticket,ring", Items(g.GetPlayer()));
		Assert.Equal("key,gem", Items(g.GetDumpPlayer()));
		Assert.Equal("", Items(g.FindPlayer("friend")));
		Assert.Equal(0, g.FindSceneObj("", "key").m_visible);
		Assert.Equal(("1", "1"), (Var("has"), Var("gone")));
	}

	// Four items in two slots: down scrolls to the last pair at most, up back; a click holds the
	// item shown; detach raises its event 8; the friend's portrait gives it control.
	[Fact]
	public void BarScrollsHoldsDetachesAndAPortraitSwitchesThePlayer()
	{
		GameDef d = Game("showInventory");
		d.Players[0].Items = new[] { "coin", "gem", "key", "ticket" };
		d.Scenes[0].Events.Add(new EventDef(8, "gem", "", "set detached gem"));
		Game g = Harness.Start(d);
		for (int i = 0; i < 3; i++)
			Click(300, 225);
		Assert.Equal(2, g.GetPlayer().m_inventoryScroll);
		Click(10, 225);
		Click(40, 225);
		Assert.Equal("gem", g.m_heldObj?.m_uid);
		Click(270, 225);
		Assert.Equal("gem", Var("detached"));
		Assert.Null(g.m_heldObj);
		Click(125, 225);
		Assert.Equal("friend", g.GetPlayer().m_uid);
		Click(100, 180);
		Frames(300);
		Assert.Equal((6, 11), (g.GetPlayerSceneObj().m_col, g.GetPlayerSceneObj().m_row));
		Assert.Equal((40000, 200000), (g.FindSceneObj("", "hero").m_posX, g.FindSceneObj("", "hero").m_posY));
	}

	// The friend is sent to the yard: a switch jumps there, the hero's portrait back to where the
	// hero stood; then the hero's player controls the friend's object.
	[Fact]
	public void SwitchJumpsToThePlayersSceneAndBackAndControlTakesAnotherObject()
	{
		Game g = Harness.Start(Game("setPlayerList \"\" friend", ("go", 150, "setPlayerScene friend yard\nswitch friend\nif isPlayer friend\n set p friend\nend"), ("ctl", 240, "control \"\" friend")));
		Click(100, 180);
		Frames(300);
		Click(150, 35);
		Assert.Equal(("yard", "friend"), (g.GetScene().m_uid, Var("p")));
		Assert.Equal(100000, g.GetPlayerSceneObj().m_posX);
		Click(100, 100, 1);
		Click(125, 225);
		Assert.Equal("room", g.GetScene().m_uid);
		Assert.Equal((6, 11), (g.GetPlayerSceneObj().m_col, g.GetPlayerSceneObj().m_row));
		Click(240, 35);
		Assert.Equal("friend", g.GetPlayerSceneObj().m_obj.m_uid);
		Click(100, 200);
		Frames(300);
		Assert.Equal((6, 12), (g.GetPlayerSceneObj().m_col, g.GetPlayerSceneObj().m_row));
		Assert.Equal("", g.GetPlayer().m_uid);
	}

	// Locked, neither the icon nor the right button opens the bar; showInventory keeps it open.
	[Fact]
	public void LockedInventoryStaysShutAndShowInventoryKeepsTheBarOpen()
	{
		GameDef d = Game("", ("lock", 150, "lockInventory"), ("unlock", 180, "unlockInventory\nhideInventoryIcon\nshowInventory"), ("hide", 210, "hideInventory\nshowInventoryIcon"));
		d.Players[0].Items = new[] { "coin" };
		Game g = Harness.Start(d);
		Click(10, 10);
		Click(40, 225);
		Assert.Equal("coin", g.m_heldObj?.m_uid);
		Click(100, 150);
		Assert.Null(g.m_heldObj);
		Click(150, 35);
		Click(10, 10);
		Assert.False(g.m_inventoryOpen);
		Click(100, 100, 1);
		Assert.False(g.m_inventoryOpen);
		Click(180, 35);
		Click(40, 225);
		Assert.Equal("coin", g.m_heldObj?.m_uid);
		Click(100, 150);
		Click(210, 35);
		Click(40, 225);
		Assert.Null(g.m_heldObj);
	}
}
