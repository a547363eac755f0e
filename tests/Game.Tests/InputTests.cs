using System;
using UnityEngine;
using Xunit;
using static Harness;

// Job 19: the mouse, touch and keys as the InputManager reads them each frame.
public class InputTests
{
	// Fingers at window pixels from the top left, for one frame.
	static void Touch(params (TouchPhase phase, int x, int y)[] t)
	{
		Input.SetTouches(Array.ConvertAll(t, v => new Touch { phase = v.phase, position = new Vector2(v.x, Screen.height - v.y) }));
		Frames(1);
	}

	static void Tap(int x, int y)
	{
		Touch((TouchPhase.Began, x, y));
		Touch((TouchPhase.Ended, x, y));
		Touch();
	}

	// The room with a lever (Harness.Button) and a coin carried; the inventory icon in the top bar
	// (slot 0), two item slots in the bottom bar.
	static GameDef Def(string start = "", params (string, string)[] events)
	{
		GameDef d = Room(start, events);
		d.Slots.Add(new SlotDef(4, 0, 24, 24));
		d.Slots.Add(new SlotDef(36, 214, 24, 24));
		d.Slots.Add(new SlotDef(64, 214, 24, 24));
		(d.InvIcon, d.FirstInv, d.InvCount) = (0, 1, 2);
		d.Objs.Add(new ObjDef { Uid = "coin", Title = "Coin", Icons = new[] { new Img(24, 24), null, null, null }, Anims = { Sample.Anim("STOP", 1, 12, 8, 0xD0D0D0FF, 2) } });
		d.Players[0].Items = new[] { "coin" };
		Button(d, "lever", 200, "add looks 1");
		d.Objs[^1].Events.Add(new EventDef(6, "coin", "lever", "set used 1"));
		return d;
	}

	[Fact]
	public void MouseTouchAndKeysAct()
	{
		Game g = Start(Def("delay k 50", ("k", "if isKey q space\n set key 1\nend\ndelay k 50")));
		Click(200, 35);
		Assert.Equal("1", Var("looks"));
		Click(100, 100, 1);
		Assert.True(g.m_inventoryOpen);
		Click(100, 100, 1);
		Assert.False(g.m_inventoryOpen);

		// Touch: a tap acts where the finger lifts; a tap on the inventory icon opens the bar, a
		// finger down on an item takes it, a second finger closes the bar, a drag drops the item
		// on the lever, four fingers open the menu.
		Tap(200, 35);
		Assert.Equal("2", Var("looks"));
		Tap(16, 12);
		Assert.True(g.m_inventoryOpen);
		Touch((TouchPhase.Began, 48, 226));
		Assert.Equal("coin", g.m_heldObj.m_uid);
		Touch((TouchPhase.Stationary, 48, 226), (TouchPhase.Began, 100, 100));
		Assert.False(g.m_inventoryOpen);
		Touch((TouchPhase.Moved, 150, 150));
		Touch((TouchPhase.Ended, 200, 35));
		Touch();
		Assert.Equal("1", Var("used"));
		Assert.Null(g.m_heldObj);

		// isKey holds for any key named that is down.
		Input.SetKey("space", true);
		Frames(5);
		Input.SetKey("space", false);
		Assert.Equal("1", Var("key"));

		Assert.False(g.m_menu.IsActive());
		Touch((TouchPhase.Began, 10, 100), (TouchPhase.Began, 50, 100), (TouchPhase.Began, 90, 100), (TouchPhase.Began, 130, 100));
		Assert.True(g.m_menu.IsActive());
	}

	// The debug skip of a line (Z, or three fingers) works only in a game built for debugging.
	[Theory]
	[InlineData(true, false)]
	[InlineData(false, false)]
	[InlineData(true, true)]
	[InlineData(false, true)]
	public void OnlyADebugGameSkipsLines(bool debug, bool touch)
	{
		GameDef d = Def("talk lines 10");
		d.Debug = debug;
		DialogDef lines = new DialogDef { Uid = "lines" };
		lines.Root.Children.Add(new SentenceDef { Id = 10, Speaker = "hero", Text = "A long line that lasts a while" });
		d.Dialogs.Add(lines);
		Game g = Start(d);
		Assert.True(g.m_menuDialog.IsActive());
		if (touch)
			Touch((TouchPhase.Stationary, 10, 100), (TouchPhase.Stationary, 50, 100), (TouchPhase.Stationary, 90, 100));
		else
			Input.SetKey("z", true);
		Frames(2);
		Assert.Equal(!debug, g.m_menuDialog.IsActive());
	}
}
