using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;
using static Harness;

// Job 7: anims, directions, default anims, height, sheet and flags of scene objects.
public class AnimTests
{
	const int LEFT = 0, RIGHT = 1, FRONT = 2, BACK = 3, FL = 4, FR = 5, BL = 6, BR = 7;

	[Fact]
	public void ScriptsPlayAnimsTurnObjectsAndSetTheirDefaults()
	{
		GameDef d = Room(null,
			("wave", "startGoal trip go\nanimWithLock hero WAVE RIGHT trip\nif isAnim hero WAVE\n set a 1\nend\nif isFrame hero 0\n set f 1\nend"),
			("turn", "lookAt hero friend\nif isLookingAt hero friend RIGHT\n set l 1\nend\nfront hero\nif isDir hero FRONT\n set fr 1\nend\nleft hero\nif isLookingAt hero friend\n set l2 1\nend\nback hero\nright friend"),
			("defaults", "setDefaultStop hero IDLE\nsetDefaultWalk hero RUN\nsetDefaultAnims friend \"\" TALK RUN\nsetDefaultTalk hero WAVE"),
			("misc", "setHeight hero 10\nsetSheet hero 1\nsetFlag hero seen\nif hasFlag hero seen\n set h 1\nend"));
		ObjDef hero = d.Objs[0];
		AnimDef wave = Sample.Anim("WAVE", 4, 16, 32, 0x50A0F0FF, RIGHT);
		wave.Loops = 0;
		hero.Anims.Add(wave);
		hero.Anims.Add(Sample.Anim("IDLE", 2, 16, 32, 0x5050F0FF, LEFT, RIGHT, FRONT, BACK));
		hero.Anims.Add(Sample.Anim("RUN", 3, 16, 32, 0x6050F0FF, LEFT, RIGHT));
		d.Objs.Add(new ObjDef { Uid = "friend", Title = "Friend", HotX = 8, HotY = 30, Anims = { hero.Anims[0], hero.Anims[1], hero.Anims[5] } });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "friend", X = 168, Y = 205, Sheets = { [0] = SheetDef.Grid(0, 8, 20, 7) } });
		d.Scenes[0].Objs[0].Sheets[1] = SheetDef.Grid(0, 12, 20, 1);
		d.Scenes[0].Goals.Add(new GoalDef { Name = "trip", States = { new StateDef("go"), new StateDef("back") } });
		Game g = Start(d);
		Scene sc = g.GetScene();
		SceneObj me = g.GetPlayerSceneObj(), friend = sc.GetSceneObj("friend");

		Run("wave", 15);
		Assert.Equal(("1", "1", "WAVE", RIGHT, true), (Var("a"), Var("f"), me.m_anim.m_name, me.m_dir, g.m_animLock));
		Click(200, 150);
		Assert.Equal(0, me.m_walking);
		Frames(20);
		Assert.Equal(("STOP", false, "back"), (me.m_anim.m_name, g.m_animLock, sc.GetGoal("trip").GetStateName()));

		Run("turn");
		Assert.Equal(("1", "1", null, BACK, RIGHT), (Var("l"), Var("fr"), Var("l2"), me.m_dir, friend.m_dir));

		// The defaults replace the anim playing in their role, and walks and stops use them.
		Run("defaults");
		Assert.Equal(("IDLE", "STOP", "WAVE"), (me.m_anim.m_name, friend.m_anim.m_name, me.m_animTalk));
		Click(100, 200);
		Assert.Equal("RUN", me.m_anim.m_name);
		WalkOut(me);
		Assert.Equal("IDLE", me.m_anim.m_name);

		// Height puts the hero after the friend in drawing order; sheet 1 is a single row of cells.
		List<SceneObj> order = sc.m_placements[(int)me.m_placement];
		Assert.True(order.IndexOf(me) < order.IndexOf(friend));
		Run("misc");
		Assert.Equal(("1", 210), (Var("h"), me.GetZ()));
		Assert.True(order.IndexOf(me) > order.IndexOf(friend));
		Click(200, 150);
		WalkOut(me);
		Assert.Equal((12, 12), (me.GetTileX(), me.GetTileY()));
	}

	// Frames run through a partial loop as often as it says, then the whole anim ends in STOP.
	[Fact]
	public void AnAnimRepeatsItsPartialLoopThenEnds()
	{
		GameDef d = Room(null, ("play", "anim hero SWING"));
		AnimDef a = Sample.Anim("SWING", 4, 16, 32, 0x50A0F0FF, RIGHT);
		a.Fps = 10;
		a.Loops = 0;
		a.LoopStart = 1;
		a.LoopEnd = 2;
		a.LoopCount = 1;
		d.Objs[0].Anims.Add(a);
		Game g = Start(d);
		SceneObj me = g.GetPlayerSceneObj();
		List<string> seen = new List<string>();
		Run("play", 0);
		for (int i = 0; i < 60; i++, Frames(1))
			if (seen.Count == 0 || seen[seen.Count - 1] != me.m_anim.m_name + me.m_frame)
				seen.Add(me.m_anim.m_name + me.m_frame);
		Assert.Equal(new[] { "SWING0", "SWING1", "SWING2", "SWING1", "SWING2", "SWING3", "STOP0" }, seen);
	}

	// An object that turns in steps shows each facing between, taking the shorter way round.
	[Fact]
	public void TurningInStepsGoesThroughTheFacingsBetween()
	{
		GameDef d = Room(null, ("go", "walk hero far"), ("back", "walk hero home"));
		d.Scenes[0].Objs[0].Sheets[0].At(17, 12).Name = "far";
		d.Scenes[0].Objs[0].Sheets[0].At(2, 12).Name = "home";
		ObjDef hero = d.Objs[0];
		hero.TurnSteps = true;
		hero.TurnTime = 0.1f;
		hero.Anims[0] = Sample.Anim("STOP", 1, 16, 32, 0x4060A0FF, RIGHT, LEFT, FRONT, BACK, FL, FR, BL, BR);
		Game g = Start(d);
		SceneObj me = g.GetPlayerSceneObj();
		Run("go");
		WalkOut(me);
		List<int> dirs = new List<int>();
		Run("back", 0);
		for (int i = 0; i < 40; i++, Frames(1))
			if (dirs.Count == 0 || dirs[dirs.Count - 1] != me.m_dir)
				dirs.Add(me.m_dir);
		Assert.Equal(new[] { FR, FRONT, FL, LEFT }, dirs);
		Assert.Equal("WALK", me.m_anim.m_name);
	}

	// A profile picks frames at random in three bands: with one frame a band the picks repeat, with
	// fewer than three frames the frame stays.
	[Theory]
	[InlineData(3)]
	[InlineData(2)]
	public async Task ARandomProfileWithFewFramesGoesOn(int frames)
	{
		GameDef d = Room(null, ("play", "anim hero MUMBLE"));
		AnimDef a = Sample.Anim("MUMBLE", frames, 16, 32, 0x50A0F0FF, LEFT, RIGHT, FRONT, BACK);
		a.Profile = 7;
		d.Objs[0].Anims.Add(a);
		Game g = Start(d);
		SceneObj me = g.GetPlayerSceneObj();
		await Task.Run(() => Run("play", 120)).WaitAsync(System.TimeSpan.FromSeconds(20));
		Assert.Equal("MUMBLE", me.m_anim.m_name);
		Assert.InRange(me.m_frame, 0, frames == 3 ? 2 : 0);
	}
}
