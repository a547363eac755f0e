using UnityEngine;
using Xunit;
using static Harness;

// Job 5: scenes, jumps and fades, the camera, layers, shaders, labels and doors.
public class SceneTests
{
	[Fact]
	public void JumpFadesOutSwitchesAtBlackAndJumpBackReturns()
	{
		// The room and a hall the hero is in too.
		GameDef d = Room(null, ("go", "jump hall 1000"), ("fade", "fade \"\" 400\nshake x 3 500"));
		SceneObjDef so = new SceneObjDef { Obj = "hero", X = 100, Y = 200 };
		so.Sheets[0] = SheetDef.Grid(0, 8, 20, 7);
		d.Scenes.Add(new SceneDef { Uid = "hall", Objs = { so } });
		d.Scenes[1].Events.Add(new EventDef(20, "back", "", "if isScene hall\n set s 1\nend\nif isOldScene room\n set o 1\nend\njumpBack 200"));
		Game g = Start(d);
		Run("go", 27);
		Assert.Equal(("room", 1, true), (g.GetScene().m_uid, g.m_fade, g.IsFading));
		Frames(6);
		Assert.Equal(("hall", 100), (g.GetScene().m_uid, g.GetPlayerSceneObj().GetX()));
		Frames(30);
		Assert.Equal((0, false), (g.m_fade, g.IsFading));
		Run("back", 20);
		Assert.Equal(("1", "1", "room", 0), (Var("s"), Var("o"), g.GetScene().m_uid, g.m_fade));

		// A fade alone stays in the scene and holds clicks back; the shake moves the picture along x.
		Run("fade", 0);
		Click(200, 200);
		Assert.Equal((1, 0), (g.m_fade, g.GetPlayerSceneObj().m_walking));
		bool shook = false;
		for (int i = 0; i < 40; i++, Frames(1))
			shook |= g.ShakeOffset().x != 0 && g.ShakeOffset().y == 0;
		Assert.True(shook);
		Assert.Equal((0, "room"), (g.m_fade, g.GetScene().m_uid));
		Assert.Equal(Point.Zero, g.ShakeOffset());
	}

	[Fact]
	public void ScriptsSetLayersMasksShadersLabelsAndDoorTitles()
	{
		GameDef d = Room(null, ("a", "hideBackground \"\"\nshowSceneMask \"\" B\nsetSceneMaskOpacity \"\" A 40\nsetSceneShaders \"\" gray\nhideLabel \"\" sign\nsetLabelTitle \"\" sign 1\nsetLabelText \"\" sign 1\nsetDoorTitle \"\" exit 1"),
			("b", "showBackground \"\"\nhideSceneMask \"\" B 500\nsetSceneShaders \"\"\nshowLabel \"\" sign\nreplaceLabelText \"\" sign \"Paid!\""));
		SceneDef s = d.Scenes[0];
		d.Effects.Add(new EffectDef("gray", new[] { 7 }, ("Grayscale", new string[0])));
		d.Effects.Add(new EffectDef("bcs", new[] { 7 }, ("BCS", new[] { "brightness", "1.1", "contrast", "1", "saturation", "1" })));
		s.Shaders = new[] { "bcs" };
		s.Masks[0] = new LayerDef { Img = new Img(320, 240, 0x20402080) };
		s.Masks[1] = new LayerDef { Img = new Img(320, 240, 0x20402080), Visible = false };
		s.Farbacks[0] = new LayerDef { Img = new Img(640, 240), Scroll = 0.5f };
		s.Labels.Add(new LabelDef { Name = "sign", X = 40, Y = 40, W = 80, H = 24, Title = "Sign\nOld sign", Text = "One\nTwo" });
		s.Doors.Add(new DoorDef { Name = "exit", X = 280, Y = 100, W = 40, H = 100, Title = "\nOpen door" });
		s.Events.Add(new EventDef(4, "exit", "", "set opened 1"));
		Game g = Start(d);
		Scene sc = g.GetScene();
		SceneLabel sign = sc.GetLabel("sign");
		Assert.NotNull(sc.m_farbacks[0].m_sprites[0].m_material);
		Assert.Equal((true, false, "bcs"), (sc.m_masks[0].IsVisible(), sc.m_masks[1].IsVisible(), g.GetCurrentShaders().Get(0).m_uid));
		// A door without a title takes no clicks.
		Click(300, 150);
		Assert.Null(Var("opened"));
		Run("a");
		Assert.Equal((false, true, 0.4f, "gray"), (sc.m_layerBack.IsVisible(), sc.m_masks[1].IsVisible(), sc.m_gotoMaskOpacityToValues[0], g.GetCurrentShaders().Get(0).m_uid));
		Assert.Equal((false, "Old sign", "Two"), (sign.m_visible, sign.m_title.Get(), sign.GetText()));
		Click(300, 150);
		Assert.Equal("1", Var("opened"));
		Run("b", 15);
		Assert.True(sc.m_masks[1].IsVisible());
		Frames(30);
		Assert.Equal((true, false, true, "bcs", "Paid!"), (sc.m_layerBack.IsVisible(), sc.m_masks[1].IsVisible(), sign.m_visible, g.GetCurrentShaders().Get(0).m_uid, sign.GetText()));
		Assert.Equal("Paid!", sign.m_lines.Lines[0]);
	}

	// A scene wider than the view scrolls after the player, clicks land through the scroll, and
	// disableScrolling / enableScrolling turn that off and on.
	[Fact]
	public void ScrollingFollowsThePlayerUnlessDisabled()
	{
		GameDef d = Room(null, ("off", "disableScrolling \"\""), ("on", "enableScrolling \"\""), ("field", "setActiveField 20 2"));
		SceneDef s = d.Scenes[0];
		s.W = 640;
		s.Back = new LayerDef { Img = new Img(640, 240) };
		s.Objs[0].Sheets[0] = SheetDef.Grid(0, 8, 40, 7);
		Game g = Start(d);
		Scene sc = g.GetScene();
		SceneObj hero = g.GetPlayerSceneObj();
		Assert.Equal((true, 0), (sc.m_hasScrolling, sc.NScrollXToScrollX()));
		Click(300, 200);
		WalkOut(hero);
		Frames(240);
		Assert.Equal((296, 136), (hero.GetX(), sc.NScrollXToScrollX()));
		Click(250, 200);
		WalkOut(hero);
		Frames(240);
		Assert.Equal((392, 232), (hero.GetX(), sc.NScrollXToScrollX()));
		Run("off");
		Click(48, 200);
		WalkOut(hero);
		Assert.Equal((280, 232), (hero.GetX(), sc.NScrollXToScrollX()));
		Run("on", 90);
		Assert.Equal(120, sc.NScrollXToScrollX());
		// An active field keeps the view on its cell while the player stays within reach of it.
		Run("field", 90);
		Assert.Equal(168, sc.NScrollXToScrollX());
	}

	// A scene narrower than the view is centred in it, and clicks land in the scene.
	[Fact]
	public void ANarrowSceneIsCentredAndClicksLandInIt()
	{
		GameDef d = Room();
		d.Scenes[0].W = 200;
		d.Scenes[0].Back = new LayerDef { Img = new Img(200, 240) };
		Game g = Start(d);
		Assert.Equal((60, false), (g.GetScene().m_rcScene.x, g.GetScene().m_hasScrolling));
		Click(160, 200);
		WalkOut(g.GetPlayerSceneObj());
		Assert.Equal(104, g.GetPlayerSceneObj().GetX());
	}

	// The hero's depth sets the zoom, clicks land through it, and a tracking shot zooms to its
	// target, then moves its goal on.
	[Fact]
	public void ZoomFollowsTheHerosDepthAndATrackingShotMovesItsGoalOn()
	{
		GameDef d = Room(null, ("shot", "startGoal shot a\ntrackingShot hero shot 500 300"));
		SceneDef s = d.Scenes[0];
		s.Objs[0].ZoomLimits = new[] { 150, 230 };
		s.Objs[0].ZoomValues = new[] { 1f, 2f };
		s.Goals.Add(new GoalDef { Name = "shot", States = { new StateDef("a"), new StateDef("b") } });
		Game g = Start(d);
		Scene sc = g.GetScene();
		SceneObj hero = g.GetPlayerSceneObj();
		float z = 1f + 42f / 64f;
		Assert.Equal(z, sc.m_zoom, 3);
		Assert.Equal((int)(320 * z), sc.m_rcZoom.width);
		int x = (int)((200 + sc.m_zoomX) / z), y = (int)((140 + sc.m_zoomY) / z);
		Click(200, 140);
		WalkOut(hero);
		Assert.Equal((x / 16, y / 16), (hero.GetTileX(), hero.GetTileY()));

		Run("shot", 15);
		Assert.True(sc.m_gotoStart);
		Assert.InRange(sc.m_zoom, 1.01f, 2.99f);
		Frames(20);
		Assert.Equal((false, "b"), (sc.m_gotoStart, sc.GetGoal("shot").GetStateName()));
		Assert.Equal(3f, sc.m_zoom, 2);
	}
}
