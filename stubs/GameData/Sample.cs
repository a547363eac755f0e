// Stands in for the authoring editor's export: the sample game. A street and a shop joined by a door;
// the player finds a key, opens the shop's box with it, then a choice decides the ending.
using System.Collections.Generic;
using System.Linq;

public static class Sample
{
	const int LEFT = 0, RIGHT = 1, FRONT = 2, BACK = 3, FL = 4, FR = 5;

	static EventDef E(int type, string p1, string p2, string script) { return new EventDef(type, p1, p2, script); }

	// An anim of n frames of w x h in each direction given, each frame its own image.
	public static AnimDef Anim(string name, int n, int w, int h, uint color, params int[] dirs)
	{
		AnimDef a = new AnimDef { Name = name, DefaultDir = dirs[0] };
		foreach (int d in dirs)
			a.Dirs[d] = Enumerable.Range(0, n).Select(i => new FrameDef { Img = new Img(w, h, color + (uint)((d * 16 + i * 8) << 8)), Number = i }).ToArray();
		return a;
	}

	static ObjDef Item(string uid, string title, uint color)
	{
		return new ObjDef { Uid = uid, Title = title, HotX = 6, HotY = 6, Icons = new[] { new Img(24, 24, color), null, null, null }, Anims = { Anim("STOP", 1, 12, 8, color, FRONT) } };
	}

	static SentenceDef Line(int id, string speaker, string text, string script = null)
	{
		return new SentenceDef { Id = id, Speaker = speaker, Text = text, Script = script };
	}

	static SentenceDef Choice(int id, string text, params SentenceDef[] lines)
	{
		return new SentenceDef { Id = id, Choice = true, Text = text, Children = lines.ToList() };
	}

	public static GameDef Build()
	{
		GameDef g = new GameDef
		{
			FirstScene = "street", SteamAppId = "480", FirstPlayer = "", Steam = true, Analytics = true,
			TextLangs = new[] { "EN", "JA" }, AudioLangs = new[] { "EN", "JA" },
			Fonts = new[] { new FontDef(0, 1f, 16, 256), new FontDef(1, 1f, 16, 128) },
			Cursor = new Img(16, 16, 0xFFFFFFFF), Marker = new Img(8, 8, 0xFFFF00FF), Lut = new Img(256, 16, 0x808080FF), Noise = new Img(64, 64, 0x404040FF),
			LutStyles = { ["none"] = 0, ["warm"] = 1, ["cold"] = 2 },
			Symbols = new[] { "SAMPLE" }, Domains = new[] { "example.org" }, Shaders = new[] { "gray" },
			Portraits = new[] { "", "friend" }, Vars = { ["visits"] = "0" },
			InvIcon = 0, MenuButton = 1, Up = 2, Down = 3, Detach = 4, FirstInv = 5, InvCount = 5, FirstPortrait = 10,
		};
		g.Slots.Add(new SlotDef(4, 0, 24, 24, new Img(24, 24, 0xA08040FF)));
		g.Slots.Add(new SlotDef(236, 214, 24, 24, new Img(24, 24, 0x4080A0FF)));
		g.Slots.Add(new SlotDef(4, 214, 24, 24, new Img(24, 24, 0x808080FF)));
		g.Slots.Add(new SlotDef(292, 214, 24, 24, new Img(24, 24, 0x808080FF)));
		g.Slots.Add(new SlotDef(264, 214, 24, 24, new Img(24, 24, 0xC04040FF)));
		for (int i = 0; i < 5; i++)
			g.Slots.Add(new SlotDef(36 + i * 28, 214, 24, 24));
		g.Slots.Add(new SlotDef(180, 214, 24, 24));
		g.Slots.Add(new SlotDef(208, 214, 24, 24));

		// One effect of each kind; targets: 0 BACK, 1 SCENE_FARBACK, 7 SCENE_BACK, 8 SCENE_OBJECT, 9 SCENE_MASK, 10 CINEMATIC_IMAGE
		g.Effects.Add(new EffectDef("bcs", new[] { 7 }, ("BCS", new[] { "brightness", "1.1", "contrast", "1", "saturation", "0.8" })));
		g.Effects.Add(new EffectDef("sepia", new[] { 8 }, ("Colorization", new[] { "shadow", "40,20,0", "highlight", "255,220,160", "smooth", "50", "gain", "20", "dynamic", "false", "fusion", "Mask" })));
		g.Effects.Add(new EffectDef("fire", new[] { 1 }, ("Fire", new[] { "speed", "1.5" })));
		g.Effects.Add(new EffectDef("gray", new[] { 10 }, ("Grayscale", new[] { "fusion", "Addition" })));
		g.Effects.Add(new EffectDef("lut", new[] { 9 }, ("LUT", new[] { "Style", "warm" })));
		g.Effects.Add(new EffectDef("rain", new[] { 0, 7 }, ("Rain", new[] { "count", "50", "distance", "300", "color", "200,200,255" }), ("BCS", new[] { "brightness", "0.9", "contrast", "1.1", "saturation", "1" })));

		g.Sounds.Add(new SoundDef("door", "door.wav"));
		g.Sounds.Add(new SoundDef("pickup", "pickup.wav"));
		g.Sounds.Add(new SoundDef("bird", "bird.wav"));
		foreach (string s in new[] { "door", "pickup", "bird", "intro", "street", "shop", "shop2", "hello_en", "hello_ja" })
			g.Files["sounds/" + s + ".wav"] = GameWriter.Wav(s.StartsWith("s") ? 2f : s == "intro" ? 1.2f : 0.4f, 200 + s.Length * 60);
		g.Files["cinematics/intro.agev"] = GameWriter.Agev(1, 64, 48, 10, 12);
		g.Files["cinematics/outro.agev"] = GameWriter.Agev(2, 32, 24, 8, 8);
		g.Files["steam_appid.txt"] = System.Text.Encoding.ASCII.GetBytes("480\n");
		g.Files["steam_achievements.txt"] = System.Text.Encoding.ASCII.GetBytes("STARTED\nGOT_KEY\nBOX\n");

		// Objects
		ObjDef hero = new ObjDef { Uid = "hero", Title = "Me|わたし", HotX = 8, HotY = 32, TextColor = 0xFFFFA0FF };
		hero.Anims.Add(Anim("STOP", 1, 16, 32, 0x3060C0FF, RIGHT, LEFT, FRONT, BACK));
		hero.Anims.Add(Anim("WALK", 4, 16, 32, 0x3070D0FF, RIGHT, LEFT, FRONT, BACK));
		AnimDef talk = Anim("TALK", 6, 16, 32, 0x4080E0FF, RIGHT, LEFT, FRONT);
		talk.Profile = 7;	// NEUTRAL: random frames, in three bands of two at least
		hero.Anims.Add(talk);
		AnimDef wave = Anim("WAVE", 4, 16, 32, 0x50A0F0FF, RIGHT);
		wave.Loops = 0;
		wave.Action = 2;
		hero.Anims.Add(wave);

		ObjDef friend = new ObjDef { Uid = "friend", Title = "Friend|友達", HotX = 8, HotY = 32, TurnSteps = true, TextColor = 0xA0FFA0FF };
		friend.Anims.Add(Anim("STOP", 1, 16, 32, 0x30A050FF, LEFT, RIGHT, FL, FR));
		friend.Anims.Add(Anim("WALK", 4, 16, 32, 0x30B060FF, LEFT, RIGHT, FL, FR));
		friend.Anims.Add(Anim("TALK", 3, 16, 32, 0x40C070FF, LEFT, RIGHT));
		foreach (FrameDef f in friend.Anims.SelectMany(a => a.Dirs[LEFT]))
			f.Flipped = true;
		friend.Events.Add(E(1, "friend", "", "talk talkFriend 0"));
		friend.Events.Add(E(6, "coin", "friend", "if has \"\" coin\n replace \"\" coin ticket\nend"));

		ObjDef key = Item("key", "Key|鍵", 0xE0C040FF);
		key.Events.Add(E(2, "key", "", "talk lines 10"));
		key.Events.Add(E(1, "key", "", "take \"\" key\nplaySound pickup\nsuccess 4\nshowInventory\nsteamworksUnlockAchievement GOT_KEY\nanalyticsCustom key found 1"));
		ObjDef coin = Item("coin", "Coin|硬貨", 0xD0D0D0FF);
		ObjDef ticket = Item("ticket", "Ticket|切符", 0xF08080FF);
		ObjDef gem = Item("gem", "Gem|宝石", 0x40F0F0FF);

		ObjDef box = new ObjDef { Uid = "box", Title = "Box|箱", HotX = 16, HotY = 20, Layers = new[] { 0xC03030FFu }, Subs = { ("lid", "Lid|蓋"), ("lock", "Lock|錠") } };
		box.Anims.Add(new AnimDef { Name = "STOP", DefaultDir = FRONT });
		box.Anims[0].Dirs[FRONT] = new[] { new FrameDef { Img = new Img(32, 20, 0x806040FF), Mask = true, SubRects = new[] { new[] { 0, 0, 32, 8 }, new[] { 12, 10, 8, 8 } } } };
		box.Anims.Add(new AnimDef { Name = "OPEN", DefaultDir = FRONT });
		box.Anims[1].Dirs[FRONT] = new[] { new FrameDef { Img = new Img(32, 24, 0x907050FF), Layer = 0, SubRects = new[] { new[] { 0, 0, 32, 8 }, new[] { 12, 14, 8, 8 } } } };
		box.Events.Add(E(6, "key", "box", "startGoal boxGoal closed\nnextState boxGoal\nsuccess 5\ndump key"));
		box.Events.Add(E(1, "box", "lid", "if isSubObj lid\n talk lines 12\nend"));
		box.Events.Add(E(1, "box", "lock", "talk lines 13"));
		box.Events.Add(E(1, "box", "*", "if isGoal boxGoal\n if isState boxGoal open\n  silentTake \"\" gem\n  toState boxGoal empty 500\n else\n  firstState boxGoal\n end\nelse\n talk lines 13\nend"));

		ObjDef jukebox = new ObjDef { Uid = "jukebox", Title = "Jukebox|ジュークボックス", HotX = 12, HotY = 40, Anims = { Anim("STOP", 2, 24, 40, 0xA040A0FF, FRONT) } };
		jukebox.Events.Add(E(6, "coin", "jukebox", "random tune 1 3\nif var tune 1\n crossfadeSong shop2.wav 1000 80\nelse\n playSong shop.wav 80\nend\nsetSongVolume 60 500"));
		jukebox.Events.Add(E(6, "ticket", "jukebox", "silentReplace \"\" ticket coin\nsuccess 9"));
		jukebox.Events.Add(E(2, "jukebox", "", "shutup\ncrossfadeLastSong 500\nif isPlayer \"\"\n walk friend jukeboxspot \"\" hero\nelse\n switch \"\"\nend"));
		jukebox.Events.Add(E(1, "jukebox", "", string.Join("\n", "selectEx \"\" jukebox",
			"if isGoal boxGoal", " prevState boxGoal", " lastState boxGoal 200", " nextState boxGoal 300", " stopGoal boxGoal", "end",
			"if isKey q", " quit", "elseif isKey m", " showMenu", "elseif isKey l", " load", "elseif isKey c", " loadChapter 1",
			"elseif isKey x", " clearGameValues", "elseif isKey r", " resetObjects", "elseif isKey u", " openUrl https://example.org", "end",
			"if hasSound bird", " stopSound bird", "end", "stopSong 1000", "talk lines 14")));

		ObjDef bird = new ObjDef { Uid = "bird", Title = "Bird|鳥", HotX = 6, HotY = 6, Trail = true, Anims = { Anim("STOP", 2, 12, 8, 0xF0F0F0FF, RIGHT, LEFT) } };
		ObjDef crow = new ObjDef { Uid = "crow", Parent = "bird", Title = "Crow|カラス", HotX = 6, HotY = 6, Narrator = true, Anims = bird.Anims };
		ObjDef lamp = new ObjDef { Uid = "lamp", Title = "Lamp|街灯", HotX = 8, HotY = 48, ColorMesh = true, IgnoreTransparent = true };
		Img mesh = new Img(16, 48) { Divider = 1, Meshes = { new MeshDef(0xFFE080FF, 1, new[] { 0, 0, 0, 16, 0, 0, 8, 48, 0 }) } };
		lamp.Anims.Add(new AnimDef { Name = "STOP", DefaultDir = FRONT });
		lamp.Anims[0].Dirs[FRONT] = new[] { new FrameDef { Img = mesh } };
		lamp.Events.Add(E(1, "lamp", "", "setColor lamp \"255,200,100\"\nsetTitle lamp 0\nsetIcon coin 0\nkill lamp\nrevive lamp\nreviveNow lamp\nhideBackground \"\"\nshowBackground \"\"\nselectEx \"\" lamp"));
		lamp.Events.Add(E(2, "lamp", "", "selectEx \"\" key"));
		g.Objs.AddRange(new[] { hero, friend, key, coin, ticket, gem, box, jukebox, bird, crow, lamp });

		g.Players.Add(new PlayerDef { Obj = "hero", Scene = "street", Items = new[] { "coin" }, Route = true, Portrait = new Img(24, 24, 0x3060C0FF),
			Events = { E(25, "hum", "on", "set n 7\nmul n 3\ndiv n 2\nmod n 4\nsub n 1\nadd n 5\ncat n !\nlog %n%") } });
		g.Players.Add(new PlayerDef { Id = "friend", Obj = "friend", Scene = "shop", Portrait = new Img(24, 24, 0x30A050FF), Smooth = false });
		g.Players.Add(new PlayerDef { Id = "dump", Dump = true });

		// The street: wider than the view, so it scrolls
		SheetDef walk = SheetDef.Grid(1, 11, 29, 4);
		walk.At(12, 13).Obj = new Near("key", 0, "*STOP", FRONT);
		walk.At(6, 11).Obj = new Near("bird", 0, "", BACK);
		walk.At(5, 11).Label = new Near("sign", 0, "", BACK);
		walk.At(5, 12).UseLabel = new Near("coin", 0, "", BACK, "sign");
		CellDef doorstep = walk.At(28, 12);
		doorstep.Door = new Near("shopdoor", 0, "", RIGHT);
		doorstep.Name = "doorstep";
		doorstep.Snap = true;
		foreach (CellDef c in walk.Cells.Where(c => c.Row == 13 && c.Col >= 19 && c.Col <= 21))
		{
			c.Flag = "wet";
			c.SpeedX = c.SpeedY = 0.5f;
			c.Anim = "*WALK";
			c.Facings = 1 << LEFT | 1 << RIGHT;
		}
		walk.Extra.Add(new CellDef { Col = 20, Row = 13, Name = "puddle" });
		SceneDef street = new SceneDef
		{
			Uid = "street", W = 480, H = 240, Song = "street.wav", Shaders = new[] { "rain", "fire" },
			Back = new LayerDef { Img = new Img(480, 240, 0x405060FF) },
			Masks = { [0] = new LayerDef { Img = new Img(480, 240, 0x20402080), MinOpacity = 0.6f, OpacitySpeed = 2f }, [1] = new LayerDef { Img = new Img(480, 240, 0xC0C0C040), Visible = false } },
			Farbacks = { [0] = new LayerDef { Img = new Img(640, 240, 0x6080C0FF), Scroll = 0.5f }, [1] = new LayerDef { Img = new Img(320, 240, 0x203040FF) } },
			Dark = new SceneObjDef { X = 240, Y = 40 },
		};
		street.Objs.Add(new SceneObjDef { Obj = "hero", X = 80, Y = 200, Sheets = { [0] = walk, [1] = SheetDef.Grid(1, 12, 29, 1) }, ScaleLimits = new[] { 176, 232 }, ScaleValues = new[] { 0.8f, 1f }, ZoomLimits = new[] { 176, 232 }, ZoomValues = new[] { 1f, 1.25f } });
		street.Objs.Add(new SceneObjDef { Obj = "key", X = 200, Y = 216, Placement = 4 });
		street.Objs.Add(new SceneObjDef { Obj = "bird", X = 100, Y = 60, Blend = 1, Placement = 1, Paths = { [0] = new List<SpotDef> { new SpotDef("SPOT", 100, 60, 40), new SpotDef("perch", 200, 50, 40, 1f), new SpotDef("SPOT", 300, 70, 60, 0f, 1.2f), new SpotDef("SPOT", 150, 80, 40, 0f, 1.2f) } } });
		street.Objs.Add(new SceneObjDef { Obj = "crow", X = 300, Y = 50, Placement = 6 });
		street.Objs.Add(new SceneObjDef { Obj = "lamp", X = 420, Y = 200, Hero = true, FixedZ = true });
		street.Labels.Add(new LabelDef { Name = "sign", X = 40, Y = 110, W = 80, H = 24, Title = "Sign|看板", Text = "To the shop\nOpen!|店へ\n開店!", FontPx = 16, Color = 0xFFFF80FF, Align = 17 });
		street.Labels.Add(new LabelDef { Name = "title", X = 0, Y = 24, W = 320, H = 16, Text = "Old Street|古い通り", Fixed = true, Forward = true, Align = 16 });
		street.Doors.Add(new DoorDef { Name = "shopdoor", X = 440, Y = 100, W = 40, H = 100, Title = "Shop\nShop (open)|店\n店(開店)" });
		street.Events.AddRange(new[]
		{
			E(3, "sign", "", "popup Sign Welcome! \"\"\nif isResolving 4\n log find_the_key\nend\nsetLabelText \"\" sign 1\nsetLabelTitle \"\" sign 0\nhideLabel \"\" title\nshowLabel \"\" title\nsetSheet hero 0\nif isStep street\n alert \"In the street\"\nend\nif isGoal weather\n nextState weather\nend"),
			E(4, "shopdoor", "", "playSound door\nadd visits 1\nif greater %visits% 3\n log many\nelseif greaterEqual %visits% 2\n log again\nelseif lessEqual %visits% 1\n log first\nend\nif less %visits% 2\n setDoorTitle \"\" shopdoor 1\nend\nif isScene street\n jump shop 1000\nend"),
			E(5, "shopdoor", "", "setSheet hero 1\nmove hero doorstep"),
			E(10, "hero", "puddle", "log splash\nshake x 2 500 1000 0\nreturn 0"),
			E(11, "hero", "puddle", "log dry"),
			E(12, "bird", "perch", "playSound bird 50\nif hasSound bird\n pausePath bird\n delay fly 1000\nend"),
			E(20, "fly", "", "resumePath bird\ncontinuePath bird"),
			E(20, "rainstop", "", "toState weather clear 0"),
			E(9, "hero", "EXIT", "if isCurCellFlag hero wet\n log wet\nend\npositionInCells hero cx cy\npositionInPixels hero px py\nif isCell hero doorstep\n right hero\nend"),
			E(7, "coin", "sign", "replaceLabelText \"\" sign \"Paid!\""),
			E(13, "bird", "sing", "log tweet"),
			E(19, "street", "0,0,16,240", "return 0"),
			E(1, "bird", "", "animWithLock hero WAVE RIGHT \"\" lines 11\npost bird sing \"\" STOP RIGHT 0\ntrackingShot bird weather 1500 150\nif isLookingAt hero bird RIGHT\n log looking\nend"),
			E(1, "crow", "", string.Join("\n", "hover h", "log %h%", "front hero", "if isDir hero FRONT", " back hero", "end", "left crow", "if isAnim crow STOP", " if isFrame crow 0 1", "  setDefaultStop crow STOP", " end", "end",
				"hide crow", "show crow", "if isVisible crow", " setFlag hero seen", "end", "if hasFlag hero seen", " setHeight crow 10", "end", "if isSameCell hero crow 3", " chase crow hero 1 0", "end",
				"moveInPixels crow 300 50", "push crow 1 0", "moveInCells crow 18 3", "stop crow", "whilenot greaterEqual %visits% 1", " add visits 1", "end", "while less %visits% 1", "end", "goto done", "log skipped", ":done")),
			E(2, "crow", "", "killNow crow"),
		});
		street.Goals.Add(new GoalDef { Name = "weather", States = { new StateDef("rain", "setSceneShaders \"\" rain fire\nshowSceneMask \"\" B 1000"), new StateDef("clear", "setSceneShaders \"\" bcs fire\nhideSceneMask \"\" B 1000\nsetSceneMaskOpacity \"\" A 80\nstopPath bird", "log cleared") } });

		// The shop
		SheetDef floor = SheetDef.Grid(1, 11, 18, 4);
		floor.At(10, 13).Obj = new Near("box", 0, "*STOP", BACK);
		floor.At(10, 13).Use = new Near("key", 0, "", BACK, "box");
		floor.At(13, 13).Obj = new Near("friend", 0, "", RIGHT);
		floor.At(13, 13).Use = new Near("coin", 0, "", RIGHT, "friend");
		floor.At(5, 13).Obj = new Near("jukebox", 0, "", LEFT);
		floor.At(5, 13).Use = new Near("coin", 0, "", LEFT, "jukebox");
		floor.At(5, 12).Name = "jukeboxspot";
		floor.At(1, 12).Door = new Near("streetdoor", 0, "", LEFT);
		floor.At(8, 12).Detach = new Near("coin", 0, "", FRONT);
		SceneDef shop = new SceneDef { Uid = "shop", Song = "shop.wav", Shaders = new[] { "sepia", "lut" }, Back = new LayerDef { Img = new Img(320, 240, 0x604030FF) }, Dark = new SceneObjDef { X = 160, Y = 40 } };
		shop.Objs.Add(new SceneObjDef { Obj = "friend", X = 240, Y = 208, Sheets = { [0] = floor } });
		shop.Objs.Add(new SceneObjDef { Obj = "box", X = 160, Y = 200, Placement = 4 });
		shop.Objs.Add(new SceneObjDef { Obj = "jukebox", X = 56, Y = 200 });
		shop.Objs.Add(new SceneObjDef { Obj = "hero", X = 40, Y = 200, Sheets = { [0] = floor } });
		shop.Doors.Add(new DoorDef { Name = "streetdoor", X = 0, Y = 100, W = 24, H = 110, Title = "Street|通り" });
		shop.Events.Add(E(4, "streetdoor", "", "success 8\nplaySound door\nif isOldScene street\n jumpBack 1000\nend"));
		shop.Goals.Add(new GoalDef { Name = "boxGoal", States = { new StateDef("closed", "anim box STOP"), new StateDef("open", "anim box OPEN FRONT\nlog opened"), new StateDef("empty", "log empty") } });
		g.Scenes.AddRange(new[] { street, shop });

		// Dialogs
		DialogDef talkTo = new DialogDef { Uid = "talkFriend", Start = "lockInventory\nlookAt hero friend\nlookAt friend hero\nif hasChoice talkFriend 4\n log news\nend", End = "unlockInventory\nif said talkFriend 3\n showChoice talkFriend 4\nend\nif isTalking\n log still\nend" };
		SentenceDef who = Line(3, "friend", "I keep this shop.|この店の主だ。", "if isSubChoice 1\n hideChoice talkFriend 2\nend");
		who.Unlocks = new[] { 4 };
		who.Voices = new[] { new[] { "hello_en.wav" }, new[] { "hello_ja.wav" } };
		talkTo.Root.Children.AddRange(new[]
		{
			Choice(2, "Who are you?|あなたは誰?", who),
			Choice(4, "Any news?|何か知らせは?", Line(5, "friend", "The box is locked.|箱には鍵がかかっている。")),
			Choice(7, "I opened it!|開けた!", Line(8, "friend", "Then go, and be happy.|では、行きなさい。", "destiny 7 8")),
			Choice(9, "I will stay.|ここに残る。", Line(10, "friend", "Play some music then.|では音楽を。", "destiny 7 9")),
			new SentenceDef { Id = 11, Choice = true, Exit = true, Text = "Bye.|さようなら。" },
		});
		talkTo.Root.Children[1].Children[0].Children.Add(Line(6, "VOICE-OVER", "He looks tired.|彼は疲れているようだ。"));	// a line's next line is its child
		talkTo.Root.Children[1].Visible = false;
		talkTo.Root.Children[2].Visible = talkTo.Root.Children[3].Visible = false;
		talkTo.Root.Children[2].OnSuccess = talkTo.Root.Children[3].OnSuccess = 5;
		DialogDef lines = new DialogDef { Uid = "lines" };
		lines.Root.Children.AddRange(new[] { Line(10, "hero", "It's a key.|鍵だ。"), Line(11, "hero", "A bird.|鳥だ。"), Line(12, "hero", "The lid is shut.|蓋が閉まっている。"), Line(13, "hero", "Locked.|鍵がかかっている。"), Line(14, "hero", "A jukebox.|ジュークボックスだ。") });
		g.Dialogs.AddRange(new[] { talkTo, lines });

		g.Cinematics.Add(new CinematicDef { Uid = "intro", Skip = true, Videos = new[] { "intro.agev", "intro.agev" }, Sounds = new[] { "intro.wav", "intro.wav" }, Subtitles = { new SubtitleDef(0f, 0.6f, "A quiet street.|静かな通り。"), new SubtitleDef(0.6f, 1.2f, "A key was lost.|鍵が落ちていた。") } });
		g.Cinematics.Add(new CinematicDef { Uid = "outro", Videos = new[] { "outro.agev", "outro.agev" }, Subtitles = { new SubtitleDef(0f, 1f, "The end.|おわり。") } });

		// The scenario: start, intro, a step, two puzzles, a destiny with two endings, outro, end
		string start = string.Join("\n", "setPlayerList \"\" friend", "setPlayerScene friend shop", "control \"\" hero", "transfer friend \"\"", "enableScrolling \"\"", "disableScrolling friend",
			"setDefaultAnims hero STOP TALK WALK", "setDefaultWalk hero WALK", "setDefaultTalk hero TALK", "setPath bird 0", "startPath bird -1",
			"hideCursor", "showCursor", "hideInventory", "hideInventoryIcon", "showInventoryIcon", "showUserButton 1", "hideUserButton 1", "setActiveField -1 16", "startGoal weather rain", "delay rainstop 8000", "setShaders gray",
			"analyticsEnter game mode 1", "steamworksResetAchievements", "steamworksLockAchievement BOX", "steamworksUnlockAchievement STARTED", "callback init 1",
			"if isDebug", " log debug", "end", "if isEarlyAccess", " log early", "end", "if hasSymbol SAMPLE", " log sample", "end", "ifnot isAllowedDomain", " log offline", "end",
			"if textLanguage JA", " log ja", "elseifnot audioLanguage JA", " log en", "end", "if isWindows", " log windows", "elseif isMac", "elseif isLinux", "elseif isIOS", "elseif isAndroid", "elseif isUWP", "elseif isWeb", "elseif isMobile", "end",
			"writeGameValue started yes", "readGameValue first started", "if equal %first% yes", " task hum on", "end", "fade \"\" 500");
		g.Boxes.AddRange(new[]
		{
			new BoxDef { Type = BoxDef.START, Id = 1, Children = new[] { 2 }, Exit = start },
			new BoxDef { Type = BoxDef.CINEMATIC, Id = 2, Name = "intro", Cinematic = "intro", Parents = new[] { 1 }, Children = new[] { 3 }, Enter = "lockSaveMenu" },
			new BoxDef { Type = BoxDef.STEP, Id = 3, Step = "street_in", Parents = new[] { 2 }, Children = new[] { 4 }, Enter = "unlockSaveMenu" },
			new BoxDef { Type = BoxDef.PUZZLE, Id = 4, Parents = new[] { 3 }, Children = new[] { 5 }, Exit = "analyticsExit key found 1" },
			new BoxDef { Type = BoxDef.PUZZLE, Id = 5, Parents = new[] { 4 }, Children = new[] { 6 }, Exit = "steamworksUnlockAchievement BOX" },
			new BoxDef { Type = BoxDef.STEP, Id = 6, Step = "street_out", Parents = new[] { 5 }, Children = new[] { 7 } },
			new BoxDef { Type = BoxDef.DESTINY, Id = 7, Parents = new[] { 6 }, Children = new[] { 8, 9 } },
			new BoxDef { Type = BoxDef.PUZZLE, Id = 8, Path = "a.1", Parents = new[] { 7 }, Children = new[] { 10 }, Exit = "log happy" },
			new BoxDef { Type = BoxDef.PUZZLE, Id = 9, Path = "a.2", Parents = new[] { 7 }, Children = new[] { 10 }, Exit = "log stay" },
			new BoxDef { Type = BoxDef.CINEMATIC, Id = 10, Name = "outro", Cinematic = "outro", Parents = new[] { 8, 9 }, Children = new[] { 11 }, Enter = "lock" },
			new BoxDef { Type = BoxDef.END, Id = 11, Parents = new[] { 10 }, Enter = "if isLocked\n unlock\nend\nif isResolved 5\n save\nend\nhideInventory\nanalyticsExit game end 1\nif steamworksHasAchievement BOX\n kongregateScore 100\nend\nshowAds" },
		});
		return g;
	}
}
