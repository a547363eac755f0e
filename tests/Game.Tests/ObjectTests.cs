using UnityEngine;
using Xunit;
using static Harness;

// Job 8: objects' life, visibility, colour, title and icon, reset, sub-objects.
public class ObjectTests
{
	// The room with a key on the floor (two icons, two titles) and a box with a lid and a lock.
	static GameDef Things(params (string Name, string Script)[] scripts)
	{
		GameDef d = Room(null, scripts);
		d.Objs.Add(new ObjDef { Uid = "key", Title = "Key\nOld key", HotX = 6, HotY = 6, Icons = new[] { new Img(24, 24), new Img(24, 24, 0xFF0000FF), null, null }, Anims = { Sample.Anim("STOP", 1, 12, 8, 0xE0C040FF, 2) } });
		ObjDef box = new ObjDef { Uid = "box", Title = "Box", HotX = 16, HotY = 20, Subs = { ("lid", "Lid"), ("lock", "Lock") } };
		box.Anims.Add(new AnimDef { Name = "STOP", DefaultDir = 2 });
		box.Anims[0].Dirs[2] = new[] { new FrameDef { Img = new Img(32, 20), SubRects = new[] { new[] { 0, 0, 32, 8 }, new[] { 12, 10, 8, 8 } } } };
		box.Events.Add(new EventDef(1, "box", "*", "if isSubObj lid\n set lid 1\nelseif isSubObj lock\n set lock 1\nend"));
		d.Objs.Add(box);
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "key", X = 100, Y = 210 });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "box", X = 160, Y = 200 });
		return d;
	}

	[Fact]
	public void ScriptsHideKillReviveAndRetitleObjects()
	{
		Game g = Start(Things(
			("a", "hide key\nif isVisible key\n set v 1\nend\nshow key\nif isVisible key\n set v2 1\nend\nsetColor key \"255,0,0\"\nsetTitle key 1\nsetIcon key 1\nsetFlag key x"),
			("kill", "killNow key"),
			("revive", "reviveNow key\nshow key"),
			("reset", "resetObjects"),
			("blank", "setIcon key 2")));
		Obj key = g.GetObj("key");
		SceneObj so = g.GetScene().GetSceneObj("key");
		Sprite frame = so.GetFrame().m_sprite;
		Assert.Equal((1, "Key"), (so.m_visible, key.m_title.Get()));
		Run("a");
		Assert.Equal((null, "1", 1, "Old key", new Color(1f, 0f, 0f)), (Var("v"), Var("v2"), so.m_visible, key.m_title.Get(), key.m_textColor));
		Assert.Equal((1, true), (key.m_icon, key.m_icons[1].m_material != null));
		Run("kill");
		Assert.Equal((0, true, false), (so.m_visible, key.m_killed, frame.m_material != null));
		Run("revive");
		Assert.Equal((1, false, true), (so.m_visible, key.m_killed, frame.m_material != null));
		Run("reset");
		Assert.Equal(("Key", "", 1), (key.m_title.Get(), so.m_flag, so.m_visible));
		// An icon slot with no icon can be chosen.
		Run("blank");
		Assert.Equal(2, key.m_icon);

		// A click on a part of the box tells which sub-object the look event is for.
		Click(160, 184);
		Click(160, 194);
		Assert.Equal(("1", "1"), (Var("lid"), Var("lock")));
	}

	// kill takes effect when the scene is entered again.
	[Fact]
	public void AKilledObjectIsGoneOnTheNextVisit()
	{
		GameDef d = Things(("kill", "kill key\njump hall 0"));
		d.Scenes.Add(new SceneDef { Uid = "hall", Events = { new EventDef(20, "back", "", "jump room 0") } });
		Game g = Start(d);
		SceneObj so = g.GetScene().GetSceneObj("key");
		Run("kill", 3);
		Assert.Equal(("hall", 1), (g.GetScene().m_uid, so.m_visible));
		Run("back", 3);
		Assert.Equal(("room", true, 0), (g.GetScene().m_uid, g.GetObj("key").m_killed, so.m_visible));
	}

	// A motion trail keeps the frames and places of its length, however long the object stays.
	[Fact]
	public void ATrailKeepsItsLength()
	{
		GameDef d = Room();
		d.Objs[0].Trail = true;
		Game g = Start(d);
		Frames(60);
		Assert.Equal((8, 8), (g.GetPlayerSceneObj().m_trailFrames.Count, g.GetPlayerSceneObj().m_trailRects.Count));
	}
}
