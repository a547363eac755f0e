/*
 * Reads game.dat as one forward-only stream of typed values, through the short reader helpers at
 * the end, and builds settings, texts, fonts, objects, players, scenes, dialogs and cinematics in
 * a fixed order that must match the file exactly. Later sections refer to earlier ones by index:
 * players and scene objects point into m_objs, and frames point into sprite arrays. The order of
 * reads therefore also fixes what each section may reference. m_data and m_texts are only used
 * during the load and are dropped once the scenario has read its part, after which scenes are
 * initialised. A second pass opens the graphics file and initialises fonts, the LUT texture and
 * the sprites the game keeps loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The loader of the game's definitions (game.dat, laid out in README.md), then of the graphics the
// game keeps loaded (graphics.dat): font atlases, the LUT, the rain noise, the cursor, the route
// marker, slot icons and portraits.
public partial class Game
{
	/// <summary>
	/// The open game.dat stream that every read helper pulls from; it is null outside LoadData.
	/// </summary>
	Asset m_data;
	/// <summary>
	/// Text table indexed by entry, then by text language, giving a string list; T() hands out its
	/// rows, so it must stay set until the last T() call.
	/// </summary>
	string[][][] m_texts;

	/// <summary>
	/// Returns false if either file cannot be opened; when only the graphics file fails, every
	/// game.dat section has already been loaded.
	/// </summary>
	public bool LoadData()
	{
		m_data = G.GetAsset(Application.streamingAssetsPath + "/game.dat", false);
		if (m_data == null)
			return false;

		// Settings
		m_firstScene = Str();
		m_steamAppId = Str();
		// The view size is read as width, then height, and placed at the origin.
		G.m_rcView = new Rectangle(0, 0, S(), S());
		G.m_rcViewUI = Rc();
		m_ratioLess = (RATIOLESS)B();
		m_ratioGreat = (RATIOGREAT)B();
		// Layout runs as soon as both view rectangles and both ratio modes are set, before the
		// remaining settings are read.
		G.Layout();
		// Nine flags, which must be read in exactly this order.
		m_showSpeechText = Q(); m_earlyAccess = Q(); m_alphaOnlyOpacity = Q(); m_debug = Q(); m_drawTextBack = Q(); m_inGameMenu = Q(); m_autoSave = Q(); m_analyticsEnabled = Q(); m_steamEnabled = Q();
		m_subtitleMode = B();
		m_textColor = Col();
		m_iconWidth = S(); m_iconHeight = S();
		// The slot count is one byte, so there are at most 255 slots; each slot is a rectangle
		// followed by an optional sprite.
		m_rcSlots = new Rectangle[B()];
		m_slotSprites = new Sprite[m_rcSlots.Length];
		for (int i = 0; i < m_rcSlots.Length; i++)
		{
			m_rcSlots[i] = Rc();
			m_slotSprites[i] = Opt();
		}
		m_inventorySlotCount = S(); m_detachSlot = S(); m_upSlot = S(); m_firstItemSlot = S(); m_downSlot = S(); m_firstPortraitSlot = S(); m_menuSlot = S(); m_inventoryIconSlot = S();
		// When the data has no cursor sprite, the cursor already held is kept.
		m_cursor = Opt() ?? m_cursor;
		m_routeMarker = Opt();
		m_allowedDomains = Strs();
		m_symbols = Strs();

		// Languages and texts
		m_textLanguages = Strs();
		m_audioLanguages = Strs();
		m_textLanguageIndex = B();
		m_audioLanguageIndex = B();
		// Each of the S() entries holds one string list per text language; with 3 text languages,
		// each entry takes three Strs() reads.
		m_texts = Arr(S(), () => Arr(m_textLanguages.Length, Strs));

		// Fonts: the built-in one, then per text language the game's own or none
		m_defaultFont = new FontType();
		m_defaultFont.LoadBuiltIn(F());
		// One entry per text language: a flag, then a font only if the flag is set; null means
		// that language has no font of its own.
		m_fonts = Arr(m_textLanguages.Length, () =>
		{
			if (!Q())
				return null;
			FontType font = new FontType();
			font.Load(m_data, F(), (Localization.ALPHABET)B());
			return font;
		});

		// The LUT (image in the graphics file, style rows), the rain noise, the effects
		int lutOffset = I(), lutSize = I();
		// Counted loops read their count once, then count down to zero; a repeated style name
		// overwrites the earlier row.
		for (int n = B(); n > 0; n--)
			m_lutStyleRows[Str()] = B();
		G.m_noiseSprite = Opt();
		m_effects = Arr(B(), () => { Effect e = new Effect(); e.Load(m_data); return e; });
		ReadFx(m_scriptShaders);

		m_sounds = Arr(S(), () => new Sound(Sound.TYPE.SOUND) { m_name = Str(), m_file = Str() });

		// Objects are read before players and scenes because both refer to them by index into
		// m_objs.
		m_objs = new Obj[S()];
		for (int i = 0; i < m_objs.Length; i++)
			m_objs[i] = ReadObj();

		m_players = new Player[S()];
		// Last scenes are held as names until every scene exists, and are then resolved with
		// FindScene.
		string[] lastScenes = new string[m_players.Length];
		for (int i = 0; i < m_players.Length; i++)
		{
			Player p = m_players[i] = new Player { m_uid = Str(), m_dump = Q(), m_icon = Opt(), m_showRoute = Q(), m_routeColor = Col(), m_defaultScrolling = Q(), m_defaultSmoothScrolling = Q() };
			// The state loaded is the new game's (Begin): scroll and smooth start as their defaults.
			p.m_scrolling = p.m_defaultScrolling;
			p.m_smoothScrolling = p.m_defaultSmoothScrolling;
			int obj = S();
			// An index of -1 means the player has no object.
			p.m_obj = obj < 0 ? null : m_objs[obj];
			for (int n = B(); n > 0; n--)
				p.m_items.Add(m_objs[S()]);
			lastScenes[i] = Str();
			p.m_userEvents = Events();
			p.Init();
		}
		// Each entry indexes m_players; -1 gives a null entry.
		m_playerList = Arr(B(), () => { int i = S(); return i < 0 ? null : m_players[i]; });
		m_playerIndex = S();
		for (int n = S(); n > 0; n--)
		{
			Variable v = new Variable { m_name = Str(), m_value = Str() };
			// Variables are keyed by name, so a repeated name keeps its last value.
			m_variables[v.m_name] = v;
		}

		m_scenes = Arr(S(), ReadScene);
		for (int i = 0; i < m_players.Length; i++)
			m_players[i].m_lastScene = FindScene(lastScenes[i]);

		m_dialogs = Arr(S(), () =>
		{
			Dialog d = new Dialog { m_uid = Str(), m_startScript = Sc(), m_endScript = Sc() };
			d.m_root = ReadSentence(d, null);
			return d;
		});

		m_cinematics = Arr(S(), () =>
		{
			// Each cinematic has a video and a sound file per audio language and a subtitle list
			// per text language; a subtitle's m_index is its position in that list.
			Cinematic c = new Cinematic { m_uid = Str(), m_flag = Q(), m_videoFiles = new string[m_audioLanguages.Length], m_soundFiles = new string[m_audioLanguages.Length], m_subtitles = new List<CinematicText>[m_textLanguages.Length] };
			for (int i = 0; i < m_audioLanguages.Length; i++)
			{
				c.m_videoFiles[i] = Str();
				c.m_soundFiles[i] = Str();
			}
			for (int i = 0; i < c.m_subtitles.Length; i++)
			{
				c.m_subtitles[i] = new List<CinematicText>();
				for (int n = B(), k = 0; k < n; k++)
					c.m_subtitles[i].Add(new CinematicText { m_index = k, m_start = F(), m_end = F(), m_term = T() });
			}
			return c;
		});

		// The scenario reads from the same stream, so this call must come after the cinematics and
		// before the stream is closed.
		m_scenario.Load(m_data);
		m_data.Close();
		m_data = null;
		// From here on T() can no longer be called.
		m_texts = null;
		// Scenes are initialised only after all of game.dat has been read.
		foreach (Scene s in m_scenes)
			s.Init();

		// The graphics kept loaded for the whole game
		Asset gfx = G.GetAsset(G.m_graphicsFile, false);
		if (gfx == null)
			return false;
		foreach (FontType font in m_fonts)
			if (font != null)
				font.Init(gfx);
		if (lutSize > 0)
		{
			gfx.Seek(lutOffset);
			// The 4x4 size is a placeholder; LoadImage resizes the texture to the decoded image.
			m_lutTexture = new Texture2D(4, 4);
			m_lutTexture.LoadImage(gfx.ReadBytes(lutSize));
		}
		// These are the sprites held for the whole game; absent ones are null and are skipped
		// below.
		List<Sprite> sprites = new List<Sprite>(m_slotSprites) { m_cursor, m_routeMarker, G.m_noiseSprite };
		foreach (Player p in m_players)
			sprites.Add(p.m_icon);
		foreach (Sprite s in sprites)
			if (s != null)
				s.Init(gfx);
		gfx.Close();
		return true;
	}

	/// <summary>
	/// Each helper reads at the current stream position. C# evaluates initialisers and arguments
	/// left to right, so the order of fields in each initialiser is the order of the file.
	/// </summary>
	int B() { return m_data.ReadByte(); }
	int S() { return m_data.ReadSmallInt(); }
	int I() { return m_data.ReadInt(); }
	bool Q() { return m_data.ReadBool(); }
	string Str() { return m_data.ReadString(); }
	Script Sc() { return m_data.ReadScript(); }
	/// <summary>
	/// For example, a stored 1500 gives 1.5.
	/// </summary>
	float F() { return m_data.ReadInt() / 1000f; }	// thousandths
	Rectangle Rc() { return new Rectangle(S(), S(), S(), S()); }
	/// <summary>
	/// The bytes are read as red, green, blue, alpha; 255 maps to 1.0 and 128 to about 0.502.
	/// </summary>
	Color Col() { return new Color(B() / 255f, B() / 255f, B() / 255f, B() / 255f); }
	string[] Strs() { return Arr(B(), Str); }

	// A Term of the text table (-1: no text); each user gets its own, as m_sub is its state.
	Term T()
	{
		int i = S();
		// An index of -1 yields a Term with no languages at all.
		return new Term { m_texts = i < 0 ? new string[0][] : m_texts[i] };
	}

	/// <summary>
	/// Calls read n times in order; an n of 0 gives an empty array, not null.
	/// </summary>
	static T[] Arr<T>(int n, Func<T> read)
	{
		T[] a = new T[n];
		for (int i = 0; i < n; i++)
			a[i] = read();
		return a;
	}

	void ReadFx(Fx fx)
	{
		// Each uid is resolved by GetShader and appended in file order.
		foreach (string uid in Strs())
			fx.Add(GetShader(uid));
	}

	UserEvent[] Events()
	{
		return Arr(S(), () => new UserEvent { m_type = B(), m_param1 = Str(), m_param2 = Str(), m_script = Sc() });
	}

	Sprite Opt() { return Q() ? Spr() : null; }

	Sprite Spr()
	{
		Sprite s = new Sprite { m_offset = I(), m_size = I(), m_width = S(), m_height = S(), m_packGroup = (PACKGROUP)B(), m_sceneUid = Str(), m_divider = B() };
		int n = S();
		// With a mesh count of zero, m_meshes is left unassigned here.
		if (n > 0)
			s.m_meshes = Arr(n, () => new ColorMesh { m_triangleCount = I(), m_vertexData = Arr(I(), I), m_color = new Color32((byte)B(), (byte)B(), (byte)B(), (byte)B()) });
		return s;
	}

	LayerSprite Layer()
	{
		return new LayerSprite { m_width = S(), m_height = S(), m_columns = B(), m_rows = B(), m_sprites = Arr(S(), Spr), m_blend = (BLEND)B(), m_scrollRatio = F(), m_minOpacity = F(), m_maxOpacity = F(), m_speedOpacity = F(), m_defaultVisible = Q(), m_isColorMeshSprite = Q() };
	}

	// A parent (m_parent, an earlier object) owns the graphics: its sprites are the frames' too.
	Obj ReadObj()
	{
		Obj o = new Obj { m_uid = Str() };
		int parent = S();
		// The parent index must be lower than this object's own, because only earlier entries of
		// m_objs are filled so far.
		o.m_parent = parent < 0 ? null : m_objs[parent];
		o.m_isColorMesh = Q(); o.m_hotspotX = S(); o.m_hotspotY = S();
		o.m_hasTrail = Q(); o.m_trailInterval = F(); o.m_trailLength = B(); o.m_turnInSteps = Q(); o.m_turnStepTime = F();
		o.m_hidden = Q(); o.m_textColor = Col(); o.m_isNarrator = Q();
		o.m_colors = Arr(B(), Col);
		o.m_title = T();
		o.m_icon = B();
		for (int i = 0; i < 4; i++)
			o.m_icons[i] = Opt();
		o.m_sprites = Arr(S(), Spr);
		o.m_editMegaSupported = Q();
		o.m_ignoreTransparentPixels = Q();
		// Frames index into the parent's sprites when there is a parent, and into this object's
		// own sprites otherwise.
		Sprite[] sprites = (o.m_parent ?? o).m_sprites;
		o.m_anims = Arr(B(), () =>
		{
			Anim a = new Anim { m_name = Str(), m_fps = B(), m_actionFrame = S(), m_loopCount = S(), m_partialLoopStart = S(), m_partialLoopEnd = S(), m_partialLoopCount = S(), m_profile = (movpkm.PROFILE)B() };
			// def is the index of the default direction among the AnimDir.COUNT directions.
			int def = B();
			a.m_dirs = new AnimDir[AnimDir.COUNT];
			for (int d = 0; d < AnimDir.COUNT; d++)
			{
				a.m_dirs[d] = new AnimDir { m_id = d, m_frames = Arr(S(), () => ReadFrame(sprites)) };
				// The frame count is that of the longest direction; directions with 4 and 6 frames
				// give 6.
				a.m_frameCount = Math.Max(a.m_frameCount, a.m_dirs[d].m_frames.Length);
			}
			a.m_defaultDir = a.m_dirs[def];
			int n = B();
			// With no extra sprites, m_sprites stays null rather than becoming an empty list.
			a.m_sprites = n == 0 ? null : new List<Sprite>(Arr(n, Spr));
			return a;
		});
		o.m_subObjs = Arr(B(), () => new SubObj { m_obj = o, m_name = Str(), m_title = T() });
		o.m_userEvents = Events();
		return o;
	}

	Frame ReadFrame(Sprite[] sprites)
	{
		Frame f = new Frame { m_sprite = sprites[S()], m_index = S(), m_source = Rc(), m_rcFrame = Rc(), m_rotated = Q(), m_flipped = Q(), m_layer = S(), m_skipMask = Q() };
		int offset = I(), size = I();
		// A mask exists only when its size is above zero.
		if (size > 0)
			f.m_mask = new Mask { m_offset = offset, m_size = size };
		f.m_rcSubObjs = Arr(B(), Rc);
		return f;
	}

	Scene ReadScene()
	{
		Scene s = new Scene { m_uid = Str(), m_isCopy = Q(), m_song = Str(), m_width = S(), m_height = S(), m_hideOtherObjects = Q() };
		s.m_layerBack = Layer();
		// Four optional mask layers and two optional far backgrounds, each behind a flag; absent
		// ones stay null.
		for (int i = 0; i < 4; i++)
			s.m_masks[i] = Q() ? Layer() : null;
		for (int i = 0; i < 2; i++)
			s.m_farbacks[i] = Q() ? Layer() : null;
		ReadFx(s.m_scriptShaders);
		s.m_objs = Arr(S(), () => ReadSceneObj(s));
		// The dark object is read after the scene's object list and is not part of m_objs, so the
		// lookups below never include it.
		s.m_sceneObjDark = ReadSceneObj(s);
		s.m_labels = Arr(S(), () => new SceneLabel { m_scene = s, m_id = S(), m_name = Str(), m_x = S(), m_y = S(), m_width = S(), m_height = S(), m_title = T(), m_term = T(), m_fixed = Q(), m_forward = Q(), m_isDescription = Q(), m_size = S(), m_color = Col(), m_alignment = B() });
		s.m_doors = Arr(S(), () => new SceneDoor { m_scene = s, m_id = S(), m_name = Str(), m_x = S(), m_y = S(), m_width = S(), m_height = S(), m_title = T() });
		s.m_userEvents = Events();
		s.m_goals = Arr(B(), () =>
		{
			Goal g = new Goal { m_name = Str(), m_selectedStateIndex = -1 };
			g.m_states = Arr(B(), () => new GoalState { m_name = Str(), m_onEnter = Sc(), m_onExit = Sc() });
			foreach (GoalState st in g.m_states)
				st.m_onEnter.m_goal = st.m_onExit.m_goal = g;
			return g;
		});

		// Lookups; each placement list holds its objects from the start (UpdatePlacement sorts them in place)
		StringComparer ic = StringComparer.OrdinalIgnoreCase;
		// There is one list per PLACEMENT value, indexed by the value's integer, so the values
		// must run from 0 to the count minus one.
		s.m_placements = new List<SceneObj>[Enum.GetValues(typeof(PLACEMENT)).Length];
		for (int i = 0; i < s.m_placements.Length; i++)
			s.m_placements[i] = new List<SceneObj>();
		// Names are matched ignoring case; in every map here, a later duplicate key replaces the
		// earlier entry.
		s.m_uidToObjs = new Dictionary<string, SceneObj>(ic);
		s.m_objToObjs = new Dictionary<Obj, SceneObj>();
		s.m_idxToObjs = new Dictionary<int, SceneObj>();
		List<SceneObj> heroes = new List<SceneObj>();
		foreach (SceneObj so in s.m_objs)
		{
			s.m_placements[(int)so.m_placement].Add(so);
			if (so.m_isHero)
				heroes.Add(so);
			s.m_idxToObjs[so.m_id] = so;
			// An object without an Obj can be found only by id and placement.
			if (so.m_obj != null)
			{
				s.m_uidToObjs[so.m_obj.m_uid] = so;
				s.m_objToObjs[so.m_obj] = so;
			}
		}
		s.m_heroObjs = heroes.ToArray();
		s.m_nameToDoor = new Dictionary<string, SceneDoor>(ic);
		s.m_idxToDoor = new Dictionary<int, SceneDoor>();
		foreach (SceneDoor d in s.m_doors)
			s.m_nameToDoor[d.m_name] = s.m_idxToDoor[d.m_id] = d;
		s.m_nameToLabel = new Dictionary<string, SceneLabel>(ic);
		s.m_idxToLabel = new Dictionary<int, SceneLabel>();
		foreach (SceneLabel l in s.m_labels)
			s.m_nameToLabel[l.m_name] = s.m_idxToLabel[l.m_id] = l;
		s.m_nameToGoal = new Dictionary<string, Goal>(ic);
		foreach (Goal g in s.m_goals)
			s.m_nameToGoal[g.m_name] = g;
		return s;
	}

	SceneObj ReadSceneObj(Scene s)
	{
		int obj = S();
		SceneObj so = new SceneObj { m_scene = s, m_obj = obj < 0 ? null : m_objs[obj], m_id = S(), m_startX = S(), m_startY = S(), m_zOffset = S(), m_fixedZ = Q(), m_fixedX = Q(), m_speedX = S(), m_speedY = S(), m_blend = (BLEND)B(), m_placement = (PLACEMENT)B(), m_isHero = Q() };
		so.m_scaleLimits = Depths(out so.m_scaleValues);
		so.m_zoomLimits = Depths(out so.m_zoomValues);
		// Eight optional spot paths, then eight optional sheets, each behind its own flag.
		so.m_spotPaths = new SpotPath[8];
		for (int i = 0; i < 8; i++)
			if (Q())
				so.m_spotPaths[i] = new SpotPath { m_spots = Arr(B(), () => new Spot { spotName = Str(), column = S(), row = S(), index = S(), valueA = F(), valueB = F() }) };
		so.m_sheets = new Sheet[8];
		for (int i = 0; i < 8; i++)
			if (Q())
				so.m_sheets[i] = ReadSheet(s);
		return so;
	}

	// A depth table: the y limits and the value at each.
	int[] Depths(out float[] values)
	{
		// A count of 2 with limits 100 and 400 and values 0.5 and 1.0 gives two-entry arrays in
		// the same order.
		int[] limits = new int[B()];
		values = new float[limits.Length];
		for (int i = 0; i < limits.Length; i++)
		{
			limits[i] = S();
			values[i] = F();
		}
		return limits;
	}

	Sheet ReadSheet(Scene s)
	{
		Sheet sh = new Sheet { m_cells = Arr(S(), Cell), m_extraCells = Arr(S(), Cell), m_mapCellByIndex = new Dictionary<int, SceneCell>(), m_mapCellByName = new Dictionary<string, SceneCell>(StringComparer.OrdinalIgnoreCase) };
		foreach (SceneCell c in sh.m_cells)
		{
			// Cells are keyed by row * m_columns + col; with 10 columns, row 2 and column 3 give
			// key 23.
			sh.m_mapCellByIndex[c.m_row * s.m_columns + c.m_col] = c;
			// Unnamed cells can be reached only by index.
			if (c.m_name != "")
				sh.m_mapCellByName[c.m_name] = c;
		}
		// Each router is built only after both cell arrays are complete.
		if (Q())
			sh.m_router = new Router(sh);
		if (Q())
			sh.m_secondaryRouter = new Router(sh);
		return sh;
	}

	// A cell, then its six approach groups: target key(s), condition box (0 none), anim, direction.
	SceneCell Cell()
	{
		SceneCell c = new SceneCell { m_col = S(), m_row = S(), m_snapToCenter = Q(), m_isDestination = Q(), m_walkAnim = Str(), m_name = Str(), m_flag = Str(), m_speedFactorX = F(), m_speedFactorY = F(),
			m_objUid = Str(), m_objCondition = I(), m_objAnim = Str(), m_objDir = (sbyte)B(),
			m_labelName = Str(), m_labelCondition = I(), m_labelAnim = Str(), m_labelDir = (sbyte)B(),
			m_doorName = Str(), m_doorCondition = I(), m_doorAnim = Str(), m_doorDir = (sbyte)B(),
			m_useObjCursorUid = Str(), m_useObjTargetUid = Str(), m_useObjCondition = I(), m_useObjAnim = Str(), m_useObjDir = (sbyte)B(),
			m_useLabelCursorUid = Str(), m_useLabelName = Str(), m_useLabelCondition = I(), m_useLabelAnim = Str(), m_useLabelDir = (sbyte)B(),
			m_detachUid = Str(), m_detachCondition = I(), m_detachAnim = Str(), m_detachDir = (sbyte)B() };
		// Bit d of facings allows direction d; 5 (binary 101) allows directions 0 and 2.
		int facings = B();
		for (int d = 0; d < AnimDir.COUNT; d++)
			c.m_allowedDirs[d] = (facings >> d & 1) != 0;
		return c;
	}

	// A sentence and, depth first, its children (none: null, as Sentence expects).
	Sentence ReadSentence(Dialog d, Sentence parent)
	{
		Sentence s = new Sentence { m_dialog = d, m_parent = parent, m_ageIndex = B(), m_id = I(), m_isChoice = Q(), m_visibleAtStart = Q(), m_neverHide = Q(), m_isExit = Q(), m_isRandom = Q(), m_doNotSay = Q(),
			m_unlockIds = Arr(B(), I), m_onShow = I(), m_onSuccess = I(), m_speaker = Str(), m_dir = S(), m_anim = Str(), m_lookAt = Str(), m_keepDir = Q(), m_keepAnim = Q(), m_voice = new SentenceVoice() };
		// Each voice list is filled with a string list from the stream, in the order SentenceVoice
		// holds them.
		foreach (List<string> files in s.m_voice.m_files)
			files.AddRange(Strs());
		s.m_term = T();
		s.m_script = Sc();
		s.m_visible = s.m_visibleAtStart;
		// A sentence with id 0 is not registered by id in its dialog, but it still goes into
		// m_allSentences.
		if (s.m_id != 0)
			d.m_sentences[s.m_id] = s;
		m_allSentences.Add(s);
		int n = B();
		// The sentence is fully read before its children, so the file stores the tree depth first.
		if (n > 0)
			s.m_children = Arr(n, () => ReadSentence(d, s));
		return s;
	}
}
