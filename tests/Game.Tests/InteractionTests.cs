using Xunit;
using static Harness;

// Job 9: a click on an object, label or door walks to its cell, then raises its event; a held item used.
public class InteractionTests
{
	// The room with a box (approach cell 12,12), a friend (no cell, also a player), a sign label
	// (cell 8,9), an exit door (cell 18,13); the hero holds a coin and a gem. Slots: the inventory
	// icon, two items on the bottom bar, then a portrait.
	static GameDef Room()
	{
		GameDef d = Harness.Room();
		d.Slots.Add(new SlotDef(4, 0, 24, 24, new Img(24, 24)));
		foreach (int x in new[] { 36, 64, 120 })
			d.Slots.Add(new SlotDef(x, 216, 24, 24));
		d.FirstInv = 1; d.InvCount = 2; d.FirstPortrait = 3; d.Portraits = new[] { "", "friend" };
		d.Objs.Add(new ObjDef { Uid = "box", Title = "Box", HotX = 8, HotY = 16, Anims = { Sample.Anim("STOP", 1, 16, 16, 0x806040FF, 2) }, Events = { new EventDef(1, "box", "", "set looked box"), new EventDef(6, "coin", "box", "set used coinbox") } });
		d.Objs.Add(new ObjDef { Uid = "friend", Title = "Friend", HotX = 8, HotY = 30, Anims = { Sample.Anim("STOP", 1, 16, 32, 0x30A050FF, 2) }, Events = { new EventDef(1, "friend", "", "set looked friend"), new EventDef(6, "coin", "friend", "set used coinfriend") } });
		foreach (string i in new[] { "coin", "gem" })
			d.Objs.Add(new ObjDef { Uid = i, Title = i, Icons = new[] { new Img(24, 24), null, null, null } });
		d.Objs[^1].Events.Add(new EventDef(6, "gem", "coin", "set used gemcoin"));
		d.Players[0].Items = new[] { "coin", "gem" };
		d.Players.Add(new PlayerDef { Id = "friend", Obj = "friend", Scene = "room" });
		SceneDef room = d.Scenes[0];
		room.Objs.Add(new SceneObjDef { Obj = "box", X = 200, Y = 200 });
		room.Objs.Add(new SceneObjDef { Obj = "friend", X = 280, Y = 150 });
		room.Labels.Add(new LabelDef { Name = "sign", Title = "Sign", X = 100, Y = 40, W = 60, H = 20 });
		room.Doors.Add(new DoorDef { Name = "exit", Title = "Exit", X = 290, Y = 180, W = 30, H = 40 });
		room.Events.Add(new EventDef(3, "sign", "", "set read 1"));
		room.Events.Add(new EventDef(4, "exit", "", "set opened 1"));
		room.Events.Add(new EventDef(5, "exit", "", "set closed 1"));
		room.Events.Add(new EventDef(7, "coin", "sign", "set used coinsign"));
		SheetDef sh = room.Objs[0].Sheets[0];
		sh.At(12, 12).Obj = new Near("box");
		sh.At(8, 9).Label = new Near("sign");
		sh.At(18, 13).Door = new Near("exit");
		return d;
	}

	[Fact]
	public void ClickWalksToTheCellThenRaisesTheEventOfObjectLabelOrDoor()
	{
		Game g = Start(Room());
		SceneObj hero = g.GetPlayerSceneObj();
		(int x, int y, string var, int col, int row)[] targets = { (200, 195, "looked", 12, 12), (130, 50, "read", 8, 9), (300, 200, "opened", 18, 13) };
		foreach (var t in targets)
		{
			Click(t.x, t.y);
			Assert.Null(Var(t.var));
			Frames(300);
			Assert.NotNull(Var(t.var));
			Assert.Equal((t.col, t.row), (hero.m_col, hero.m_row));
		}
		Assert.Equal("box", Var("looked"));
	}

	// Without an approach cell the event runs at once; a second tap on the door being walked to closes it.
	[Fact]
	public void NoCellActsAtOnceAndASecondTapOnTheDoorRunsItsCloseEvent()
	{
		Game g = Start(Room());
		SceneObj hero = g.GetPlayerSceneObj();
		Click(280, 140);
		Assert.Equal("friend", Var("looked"));
		Assert.Equal((40000, 200000), (hero.m_posX, hero.m_posY));
		Click(300, 200);
		Click(300, 200);
		Assert.Equal("1", Var("closed"));
		Assert.Null(Var("opened"));
		Frames(300);
		Assert.Equal("1", Var("opened"));
	}

	// The right button shows the bar, a click on an item holds it; used on the box, the sign, the
	// friend's portrait and the other item (params swapped); a click on the floor drops it.
	[Fact]
	public void HeldItemIsUsedOnObjectLabelPortraitAndItem()
	{
		Game g = Start(Room());
		(int x, int y, string used)[] uses = { (200, 195, "coinbox"), (130, 50, "coinsign"), (130, 225, "coinfriend"), (70, 225, "gemcoin") };
		foreach (var u in uses)
		{
			if (!g.m_inventoryOpen)
				Click(100, 100, 1);
			Click(40, 225);
			Assert.Equal("coin", g.m_heldObj?.m_uid);
			Click(u.x, u.y);
			Frames(300);
			Assert.Equal(u.used, Var("used"));
			Assert.Null(g.m_heldObj);
		}
		Click(100, 100, 1);
		Click(40, 225);
		Click(100, 150);
		Assert.Null(g.m_heldObj);
		Assert.Equal(0, g.GetPlayerSceneObj().m_walking);
	}

	// Exact params first, wherever they are (the object's events, tried first, wait with a
	// wildcard); then param1 with "*"; the catch-all last.
	[Theory]
	[InlineData("s:box,|o:*,*", "s")]
	[InlineData("p:box,*|o:*,*", "p")]
	[InlineData("s:*,*", "s")]
	public void ExactEventBeatsWildcardAndParamWildcardBeatsCatchAll(string events, string fired)
	{
		GameDef d = Room();
		d.Scenes[0].Objs[0].Sheets[0].At(12, 12).Obj = null;
		ObjDef box = d.Objs.Find(x => x.Uid == "box");
		box.Events.Clear();
		foreach (string e in events.Split('|'))
		{
			string[] a = e.Substring(2).Split(',');
			(e[0] == 'o' ? box.Events : e[0] == 's' ? d.Scenes[0].Events : d.Players[0].Events).Add(new EventDef(1, a[0], a[1], "cat hit " + e[0]));
		}
		Game g = Start(d);
		Click(200, 195);
		Assert.Equal(fired, Var("hit"));
	}
}
