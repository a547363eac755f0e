using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game state G._140: the data LoadData fills (GameLoader.cs), the lookups, the player's
/// actions, scenes, dialogs, sound and music, languages and saves. GameBehavior drives its frames.
/// </summary>
public partial class Game
{
	// Data (filled by LoadData)
	public Scenario _268 = new Scenario();
	public Scene[] _269 = new Scene[0];
	public Obj[] _271 = new Obj[0];
	public Player[] _277 = new Player[0];
	public Player[] _201 = new Player[0];	// portraits, from slot _206
	public Dialog[] m_dialogs = new Dialog[0];
	public List<Sentence> _284 = new List<Sentence>();
	public Cinematic[] m_cinematics = new Cinematic[0];
	public Sound[] m_sounds = new Sound[0];
	public Effect[] m_effects = new Effect[0];
	public Fx _220 = new Fx(), _356 = new Fx();	// default and current global shaders
	public Texture2D _216;
	public Dictionary<string, int> _217 = new Dictionary<string, int>();
	public FontType[] m_fonts = new FontType[0];
	public FontType m_defaultFont;
	public string[] m_textLanguages = { "EN" }, _230 = { "EN" };
	public string m_firstScene = "", m_steamAppId = "";
	public string[] m_allowedDomains = new string[0], m_symbols = new string[0];
	public Dictionary<string, Variable> _283 = new Dictionary<string, Variable>();
	public Sprite _156 = new Sprite(), _171;	// cursor, route marker
	public Sprite[] m_slotSprites = new Sprite[0];	// icons of the UI slots _199 (null: none)

	// Settings
	public RATIOLESS _184;
	public RATIOGREAT _185;
	public Rectangle[] _199 = new Rectangle[0];
	public int _197 = 32, _198 = 32, _200, _202 = -1, _203 = -1, _204, _205 = -1, _206, _207 = -1, _208;
	public Color _209 = Color.white;
	public bool _151 = true, _225, _226, _227, _236, _255, _260, _262, _263;
	public int _289, _290, _291 = 1;
	public bool m_edit, m_multiplayer;	// Scene's hit tests ask: no such modes here
	public int m_multiplayerHeight;

	// Runtime
	public float m_speed, _26;
	public InputManager _149;
	public CinematicPlayer _287;
	public Menu _285;
	public MenuDialog _286;
	public int _152, _153, _154, _155;
	public int _303 = -1, _304 = -1, _305 = -1;
	public Obj _306;
	public SubObj _350;
	public bool _302, _307 = true, _308 = true, _309, _310, _311, _312, _313, _349, _353;
	public int m_fade, m_shake;
	public float _317, _318, _319, _320, _327, _328, _329, _330;
	public string _321 = "", _326 = "";
	public bool _322, _323 = true, _324, _325;
	public Sound _345, m_voice = new Sound(Sound.TYPE.VOICE);
	public string _347 = "";
	public float _348 = 1f;
	AudioSource m_noMusic;
	Dictionary<string, Sound> m_songs = new Dictionary<string, Sound>();
	Sound m_oldSong;
	float m_songFrom, m_songTo = 1f, m_songTime, m_songDuration, m_oldVolume, m_oldTime, m_oldDuration;
	Dictionary<string, string> m_values = new Dictionary<string, string>();
	public JsonObj m_loadDoc;	// set by __210, loaded by GameBehavior
	Player m_dump;
	Obj m_takeObj;
	float m_takeTime;	// _26 when taken
	Rectangle m_takeFrom;

	public void Begin()
	{
		// Started outside Steam, Steam starts the game again itself: this copy quits and plays nothing.
		if (_263)
		{
			_263 = SteamworksBehavior.Instance.Init(m_steamAppId);
			if (SteamworksBehavior.Instance.NeedToQuit())
			{
				Application.Quit();
				return;
			}
		}
		else
			SteamworksBehavior.Instance.Disable();
		_149 = new InputManager();
		_287 = new CinematicPlayer();
		_287.Init();
		_285 = new Menu();
		_286 = new MenuDialog();
		MessageBox._467 = new MessageBox();
		m_noMusic = new GameObject("Music").AddComponent<AudioSource>();
		if (_305 == -1)
			_305 = Array.FindIndex(_277, p => p.__380());
		if (File.Exists(ValuesPath))
		{
			string text = File.ReadAllText(ValuesPath);
			JsonObj j = Json.AsObj(Json.Parse(ref text));
			for (int i = 0; j != null && i < j.Count(); i++)
				m_values[j.GetName(i)] = j.GetString(i);
		}
		if (!_262)
			AnalyticsBehavior.Instance.Disable();
		// The new game is the state as loaded, the scenes put in their starting state: taken as a
		// save document and loaded, it enters m_firstScene through __254.
		foreach (Scene s in _269)
			s.Reset();
		Load(SaveDoc());
	}

	static T Find<T>(T[] items, Func<T, string> uid, string name) where T : class
	{
		foreach (T t in items)
			if (G.Compare(uid(t), name) == 0)
				return t;
		return null;
	}

	//===============================================
	// Scenes

	public Scene __235(string uid) { return Find(_269, s => s.m_uid, uid); }
	public Scene __249() { return _303 == -1 ? null : _269[_303]; }

	/// <summary>
	/// Leaves the current scene and starts the one named ("" leaves it for none). stopAll stops
	/// the sounds and the song first; the scene's own song is not started when ignoreSceneSong.
	/// The player takes the shape of its object there, where it last stood if it left from there.
	/// </summary>
	public void __254(string uid, bool stopAll, bool ignoreSceneSong)
	{
		Scene cur = __249(), next = __235(uid);
		Player pl = __250();
		if (stopAll)
		{
			__229();
			__223(0f);
		}
		if (cur != null)
		{
			cur.End(next);
			_304 = _303;
		}
		_303 = Array.IndexOf(_269, next);
		if (pl != null)
			pl._523 = null;
		if (next == null)
			return;
		next.Start(ignoreSceneSong);
		if (pl == null)
			return;
		SceneObj so = pl._523 = next.GetSceneObj(pl._497);
		if (so != null && pl.m_lastScene == next && pl.m_lastX1K != -1)
		{
			so.m_posX = pl.m_lastX1K;
			so.m_posY = pl.m_lastY1K;
			so.m_col = so.m_posX / 16000;
			so.m_row = so.m_posY / 16000;
		}
		pl.m_lastScene = next;
		pl.m_lastX1K = pl.m_lastY1K = -1;
	}

	// Shows or hides an object in the scene named, or in every scene for "".
	public void __257(string scene, string obj, bool visible)
	{
		foreach (Scene s in _269)
		{
			SceneObj so = (scene == "" || G.Compare(s.m_uid, scene) == 0) ? s.GetSceneObj(obj) : null;
			if (so != null)
				so.m_visible = visible ? 1 : 0;
		}
	}

	// A scene object of the scene named ("" the current one).
	public SceneObj FindObj(string scene, string obj)
	{
		Scene s = scene == "" ? __249() : __235(scene);
		return s == null ? null : s.GetSceneObj(obj);
	}

	//===============================================
	// Objects, players and their actions

	public Obj __237(string uid) { return Find(_271, o => o._0, uid); }
	public Player __239(string id) { return Find(_277, p => p._0, id); }
	public Player __250() { return _305 == -1 ? null : _277[_305]; }
	public SceneObj __251() { return __250() == null ? null : __250()._523; }
	public Router __252() { return __250() == null ? null : __250().__252(); }

	public Player __248()
	{
		if (m_dump == null)
			m_dump = Array.Find(_277, p => p.m_dump) ?? new Player { m_dump = true, _494 = new UserEvent[0] };
		return m_dump;
	}

	/// <summary>
	/// The player takes control: the one leaving keeps its place, and the new one is found in
	/// its last scene, else in the current one.
	/// </summary>
	public bool __255(string id)
	{
		Player p = __239(id), cur = __250();
		if (p == null || p == cur)
			return false;
		Scene scene = __249();
		if (cur != null && cur._523 != null)
		{
			cur.m_lastScene = scene;
			cur.m_lastX1K = cur._523.m_posX;
			cur.m_lastY1K = cur._523.m_posY;
			cur._523 = null;
		}
		_305 = Array.IndexOf(_277, p);
		_306 = null;
		_349 = false;
		if (p.m_lastScene != null && p.m_lastScene != scene)
			__254(p.m_lastScene.m_uid, false, false);
		else if (scene != null)
			p._523 = scene.GetSceneObj(p._497);
		return true;
	}

	public void __256(string[] ids)
	{
		_201 = Array.ConvertAll(ids, __239);
	}

	// The portrait under the point: slots from _206, the current player's portrait left out.
	public Player __264(int x, int y)
	{
		int index = _206;
		foreach (Player p in _201)
		{
			if (p == __250())
				continue;
			if (p != null && _199[index].Contains(x, y))
				return p;
			index++;
		}
		return null;
	}

	/// <summary>
	/// Raises the user events of an action: the objects', the scene's and the current player's.
	/// Exact parameters are tried everywhere, then param1 with "*", then "*" "*": each only when
	/// the one before raised nothing.
	/// </summary>
	bool RaiseEvent(int type, string p1, string p2, bool twice, Obj a, Obj b = null)
	{
		Scene scene = __249();
		Player pl = __250();
		for (int k = 0; k < 3; k++)
		{
			string q1 = k == 2 ? "*" : p1, q2 = k == 0 ? p2 : "*";
			bool t = twice && k == 0, found = false;
			if (a != null)
				found |= a.__374(type, q1, q2, true, t);
			if (b != null && b != a)
				found |= b.__374(type, q1, q2, true, t);
			if (scene != null)
				found |= scene.CheckEvent(type, q1, q2, true, t);
			if (pl != null)
				found |= pl.__374(type, q1, q2, true, t);
			if (found)
				return true;
		}
		return false;
	}

	// Look (event 1), use (2), an object used on another (6) and a held object detached (8).
	public void __265(Obj obj, SubObj sub) { _350 = sub; RaiseEvent(1, obj._0, sub == null ? "" : sub._358, false, obj); }
	public void __266(Obj obj, SubObj sub) { _350 = sub; RaiseEvent(2, obj._0, sub == null ? "" : sub._358, false, obj); }
	public void GiveObj(Obj cursor, Obj target, SubObj sub, bool twice) { _350 = sub; RaiseEvent(6, cursor._0, target._0, twice, target, cursor); }
	public void GiveMoney(Obj obj) { RaiseEvent(8, obj._0, "", false, obj); }

	// The icon of an object just taken flies from the pointer to the inventory icon.
	public void __263(Obj obj)
	{
		m_takeObj = obj;
		m_takeTime = _26;
		m_takeFrom = new Rectangle(_154 - _197 / 2, _155 - _198 / 2, _197, _198);
	}

	public bool __262(int box) { return _268.IsSucceeded(box); }

	//===============================================
	// Input, locks and the inventory bar

	// The four-finger gesture: the menu, as the menu button opens it.
	public void __217(bool hideAnimation)
	{
		if (_285.__34())
			return;
		_306 = null;
		_349 = false;
		_285.Open(_255 ? 3 : 2, hideAnimation, _311, false);
	}

	public bool __218() { return !_313 && !__220(); }
	public bool __219() { return _307 && !__220() && !_286.__34(); }
	public bool __220() { return _310; }
	public bool __221() { return (_349 || _309) && !_312; }

	//===============================================
	// Dialogs

	public Dialog __238(string uid) { return Find(m_dialogs, d => d.m_uid, uid); }
	public void StartDialog(string uid, int start) { _286.Open(__238(uid), start); }
	public void __260() { _286.Quit(); }

	// Plays the voice of a speech paragraph, or stops it for "".
	public void ShowSubtitle(string file)
	{
		m_voice.Stop();
		m_voice.m_name = file;
		if (file != "")
			m_voice.Play(1f);
	}

	public void ClearTextNarration() { m_voice.Stop(); }

	// The voice while it plays: a speech's last line waits for it.
	public Sound _344 { get { return m_voice.IsPlaying() ? m_voice : null; } }

	//===============================================
	// Cinematics

	public Cinematic __241(string uid) { return Find(m_cinematics, c => c.m_uid, uid); }
	public void __270(string box) { __213("cinematic ok " + box); }

	//===============================================
	// Effects

	public Effect GetShader(string uid) { return Find(m_effects, e => e.m_uid, uid); }

	// The shaders of this frame: the scene's when it has some, else the global ones.
	public Fx __243()
	{
		Scene s = __249();
		return s != null && s.m_shaders.Count() > 0 && !_287.IsActive() ? s.m_shaders : _356;
	}

	// The effect drawn with one layer.
	public Effect GetFx(FXO fxo)
	{
		Fx fx = __243();
		for (int i = 0; i < fx.Count(); i++)
			if (fx.Get(i).IsSame(fxo))
				return fx.Get(i);
		return null;
	}

	public float _196 { get { return (float)G.m_rcView.width / G.m_rcView.height; } }

	//===============================================
	// Fonts and languages

	public FontType GetFont() { return _289 < m_fonts.Length && m_fonts[_289] != null ? m_fonts[_289] : m_defaultFont; }
	public Localization.ALPHABET GetAlphabetType() { return GetFont()._80; }
	public string __174() { return m_textLanguages[_289]; }
	public string __176() { return _230[_290]; }

	//===============================================
	// Sounds and music

	public Sound __232(string name) { return Find(m_sounds, s => s.m_name, name); }

	public void __229()
	{
		foreach (Sound s in m_sounds)
			s.Stop();
	}

	public bool PlayMusic(string song, float volume) { return __226(song, 0f, volume, false); }

	/// <summary>
	/// Crossfades to the song over the seconds given. The song playing is kept, only brought to
	/// the volume, unless restart. False when no other song started.
	/// </summary>
	public bool __226(string song, float seconds, float volume, bool restart)
	{
		if (_345 != null && G.Compare(_345.m_name, song) == 0 && _345.IsPlaying() && !restart)
		{
			__224(volume, seconds);
			return false;
		}
		__223(seconds);
		if (song == "")
			return false;
		Sound s;
		if (!m_songs.TryGetValue(song, out s))
			m_songs[song] = s = new Sound(Sound.TYPE.MUSIC) { m_name = song, m_loop = true };
		if (s == m_oldSong)
			m_oldSong = null;
		if (!s.Play(seconds > 0f ? 0f : volume))
			return false;
		_345 = s;
		__224(volume, seconds);
		return true;
	}

	// Fades the song out over the seconds given; it stays the last song for crossfadeLastSong.
	public void __223(float seconds)
	{
		if (_345 == null)
			return;
		_347 = _345.m_name;
		_348 = m_songTo;
		if (m_oldSong != null)
			m_oldSong.Stop();
		m_oldSong = _345;
		m_oldVolume = _345.m_volume;
		m_oldTime = 0f;
		m_oldDuration = seconds;
		_345 = null;
		if (seconds <= 0f)
		{
			m_oldSong.Stop();
			m_oldSong = null;
		}
	}

	public void __224(float volume, float seconds)
	{
		if (_345 == null)
			return;
		m_songFrom = _345.m_volume;
		m_songTo = volume;
		m_songTime = 0f;
		m_songDuration = seconds;
		if (seconds <= 0f)
			_345.SetVolume(volume);
	}

	// The song's audio source, which a scene with its own song stops when it ends, then clears
	// the clip: that stops the song.
	public AudioSource m_musicSource { get { return _345 != null && _345.m_source != null ? _345.m_source : m_noMusic; } }
	public AudioClip m_musicClip { set { if (value == null) __223(0f); } }

	public void UpdateMusic()
	{
		if (_345 != null && m_songTime < m_songDuration)
		{
			m_songTime += m_speed;
			_345.SetVolume(G.Interpolate(G.Clamp(m_songTime / m_songDuration), m_songFrom, m_songTo));
		}
		if (m_oldSong != null)
		{
			m_oldTime += m_speed;
			if (m_oldTime >= m_oldDuration)
			{
				m_oldSong.Stop();
				m_oldSong = null;
			}
			else
				m_oldSong.SetVolume(m_oldVolume * (1f - m_oldTime / m_oldDuration));
		}
	}

	//===============================================
	// Checks and logs

	public bool __205(string symbol) { return Array.Exists(m_symbols, s => G.Compare(s, symbol) == 0); }

	// The page's address against the allowed domains (or their subdomains); no page, no domain.
	public bool _223
	{
		get
		{
			Uri uri;
			if (!Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out uri) || !uri.Scheme.StartsWith("http"))
				return false;
			return Array.Exists(m_allowedDomains, d => G.Compare(uri.Host, d) == 0 || uri.Host.EndsWith("." + d, StringComparison.OrdinalIgnoreCase));
		}
	}

	public void __213(string text) { Debug.Log("[trace] " + text); }
	public void __214(string text) { Debug.Log("[log] " + text); }

	//===============================================
	// Variables and game values

	public Variable __245(string name)
	{
		Variable v;
		return _283.TryGetValue(name, out v) ? v : null;
	}

	// Each %name% of a variable that exists is replaced by its value.
	public string __246(ref string arg)
	{
		for (int i = arg.IndexOf('%'); i >= 0 && i + 1 < arg.Length; i = arg.IndexOf('%', i + 1))
		{
			int j = arg.IndexOf('%', i + 1);
			Variable v = j < 0 ? null : __245(arg.Substring(i + 1, j - i - 1));
			if (v != null)
			{
				arg = arg.Substring(0, i) + v.m_value + arg.Substring(j + 1);
				i += v.m_value.Length - 1;
			}
		}
		return arg;
	}

	// Game values outlive the games played: they are kept in values.json beside the saves.
	static string ValuesPath { get { return Path.Combine(Application.persistentDataPath, "values.json"); } }

	public void __207()
	{
		m_values.Clear();
		WriteValues();
	}

	public bool __208(string key, string value)
	{
		m_values[key] = value;
		return WriteValues();
	}

	public string __209(string key)
	{
		string v;
		return m_values.TryGetValue(key, out v) ? v : "";
	}

	bool WriteValues()
	{
		JsonObj j = new JsonObj();
		foreach (KeyValuePair<string, string> kv in m_values)
			j.AddString(kv.Key, kv.Value);
		return WriteJson(ValuesPath, j);
	}

	static bool WriteJson(string path, JsonObj j)
	{
		string text = "";
		j.Serialize(ref text);
		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return true;
		}
		catch (IOException)
		{
			return false;
		}
	}

	//===============================================
	// Save and load (JSON)

	public bool Save(int slot) { return WriteJson(G.SavePath(slot), SaveDoc()); }

	/// <summary>
	/// Reads save slot n from the save folder, or with restart the chapter file chapter{n}.json
	/// shipped in the data folder (a save document too). The frame driver loads it once the
	/// scenario has run, so a box script asking for it does not go on in the loaded game.
	/// </summary>
	public bool __210(int slot, bool restart)
	{
		string path = restart ? Path.Combine(Application.streamingAssetsPath, "chapter" + slot + ".json") : G.SavePath(slot);
		if (!File.Exists(path))
			return false;
		string text = File.ReadAllText(path);
		m_loadDoc = Json.AsObj(Json.Parse(ref text));
		return m_loadDoc != null;
	}

	JsonObj SaveDoc()
	{
		JsonObj j = new JsonObj();
		_268.SaveJson(j.AddObj("scenario"));
		Put(j, "dialogs", m_dialogs, (d, o) => d.Save(o));
		Put(j, "objects", _271, (x, o) => x.__45(o));
		Put(j, "players", _277, (p, o) => p.__45(o));
		Put(j, "scenes", _269, (s, o) => s.SaveSettings(o));
		JsonObj v = j.AddObj("variables");
		foreach (Variable x in _283.Values)
			v.AddString(x.m_name, x.m_value);
		j.AddString("scene", _303 == -1 ? m_firstScene : _269[_303].m_uid);
		j.AddInt("oldScene", _304);
		j.AddInt("player", _305);
		JsonArray a = j.AddArray("portraits");
		foreach (Player p in _201)
			a.AddInt(Array.IndexOf(_277, p));
		a = j.AddArray("flags");
		foreach (bool b in new bool[] { _307, _308, _309, _310, _311, _312 })
			a.AddBool(b);
		a = j.AddArray("shaders");
		for (int i = 0; i < _356.Count(); i++)
			a.AddString(_356.Get(i).m_uid);
		j.AddString("song", _345 == null ? "" : _345.m_name);
		j.AddInt("volume", (int)(m_songTo * 1000f));
		j.AddString("lastSong", _347);
		j.AddInt("lastVolume", (int)(_348 * 1000f));
		return j;
	}

	/// <summary>
	/// Resets the whole game, then applies the save document and enters its scene. A cinematic
	/// box that was playing is played again.
	/// </summary>
	public bool Load(JsonObj j)
	{
		if (j == null)
			return false;
		_287.Stop();
		__260();
		m_voice.Stop();
		__229();
		__223(0f);
		_303 = _304 = -1;
		_306 = null;
		_350 = null;
		_302 = _313 = _349 = false;
		m_fade = 0;
		_323 = true;
		_324 = _325 = false;
		_268.Reset();
		_268.m_stack.Clear();
		foreach (Dialog d in m_dialogs)
			d.Reset();
		foreach (Obj o in _271)
			o.Reset();
		foreach (Player p in _277)
			p.Reset();
		foreach (Scene s in _269)
			s.Reset();
		_283.Clear();

		_268.LoadJson(j.GetObj("scenario", true));
		Each(j, "dialogs", o => __238(o.GetString("uid"))?.LoadJson(o));
		Each(j, "objects", o => __237(o.GetString("uid"))?.__47(o));
		Each(j, "players", o => __239(o.GetString("uid"))?.__47(o));
		Each(j, "scenes", o => __235(o.GetString("uid"))?.LoadSettings(o));
		JsonObj v = j.GetObj("variables", true);
		for (int i = 0; i < v.Count(); i++)
			_283[v.GetName(i)] = new Variable { m_name = v.GetName(i), m_value = v.GetString(i) };
		_305 = j.GetInt("player");
		JsonArray a = j.GetArray("portraits", true);
		_201 = new Player[a.Count()];
		for (int i = 0; i < _201.Length; i++)
			_201[i] = a.GetInt(i) == -1 ? null : _277[a.GetInt(i)];
		a = j.GetArray("flags", true);
		if (a.Count() == 6)
		{
			_307 = a.GetBool(0); _308 = a.GetBool(1); _309 = a.GetBool(2);
			_310 = a.GetBool(3); _311 = a.GetBool(4); _312 = a.GetBool(5);
		}
		a = j.GetArray("shaders", true);
		_356.Clear();
		for (int i = 0; i < a.Count(); i++)
			_356.Add(GetShader(a.GetString(i)));
		if (_356.Count() == 0)
			_356.Copy(_220);

		string song = j.GetString("song");
		__254(j.GetString("scene"), true, song != "");
		_304 = j.GetInt("oldScene");
		if (song != "")
			PlayMusic(song, j.GetInt("volume") / 1000f);
		_347 = j.GetString("lastSong");
		_348 = j.GetInt("lastVolume") / 1000f;
		foreach (Box box in _268.m_stack)
			if (box.m_type == Box.TYPE.CINEMATIC && box.m_entered && !box.m_success)
				_287.Request(box);
		return true;
	}

	static void Put<T>(JsonObj j, string name, T[] items, Action<T, JsonObj> save)
	{
		JsonArray a = j.AddArray(name);
		foreach (T t in items)
			save(t, a.AddObj());
	}

	static void Each(JsonObj j, string name, Action<JsonObj> load)
	{
		JsonArray a = j.GetArray(name, true);
		for (int i = 0; i < a.Count(); i++)
			load(a.GetObj(i));
	}

	//===============================================
	// The frame (GameBehavior calls these in its order)

	/// <summary>
	/// The fade: out over _319 (the scene switched at black when _322), black for _318, then in
	/// over _319. _323, _324, _325 mark the three phases; input waits (_301) while it runs.
	/// A cinematic box parked during the fade plays at its end.
	/// </summary>
	public void UpdateFade()
	{
		if (m_fade != 0)
		{
			_320 += m_speed;
			if (_323 && _320 >= _319)
			{
				_323 = false;
				_324 = true;
				_320 -= _319;
				if (_322)
					__254(_321, false, false);
			}
			if (_324 && _320 >= _318)
			{
				_324 = false;
				_325 = true;
				_320 -= _318;
			}
			if (_325 && _320 >= _319)
			{
				_325 = false;
				_323 = true;
				m_fade = 0;
				_287.Play(null);
			}
		}
	}

	public bool _301 { get { return m_fade != 0; } }

	// The UI slots: the inventory icon in the top bar, the menu button, the bar's arrows and the
	// detach button while something is held.
	public void DrawSlots()
	{
		DrawSlot(_308 && !_309 ? _208 : -1);
		DrawSlot(_207);
		if (__221())
		{
			DrawSlot(_203);
			DrawSlot(_205);
			DrawSlot(_306 != null ? _202 : -1);
		}
	}

	void DrawSlot(int i)
	{
		if (i >= 0 && i < m_slotSprites.Length && m_slotSprites[i] != null && m_slotSprites[i]._62 != null)
			G.m_graphics.DrawMaterial(m_slotSprites[i]._62, _199[i], 1f, BLEND.DEFAULT);
	}

	// The icon taken, the held item or the cursor, then the fade's black.
	public void DrawTop()
	{
		// The flight of an icon taken lasts half a second.
		float t = (_26 - m_takeTime) / 0.5f;
		Sprite s = m_takeObj == null || t >= 1f ? null : m_takeObj.__373();
		if (s != null && s._62 != null)
		{
			Rectangle to = _199[_208];
			Rectangle rc = new Rectangle(G.LerpInt(t, m_takeFrom.x, to.x), G.LerpInt(t, m_takeFrom.y, to.y), G.LerpInt(t, m_takeFrom.width, to.width), G.LerpInt(t, m_takeFrom.height, to.height));
			G.m_graphics.DrawMaterial(s._62, rc, 1f - t * 0.5f, BLEND.DEFAULT);
		}
		if (_306 != null && _306.__373() != null)
			_306.__373().Draw();
		else if (_307 && !G.m_touchMode)
			_156.Draw();
		if (m_fade != 0)
		{
			float alpha = _324 ? 1f : _319 <= 0f ? 1f : G.Clamp(_320 / _319);
			G.m_colorMaterial.color = new Color(0, 0, 0, _325 ? 1f - alpha : alpha);
			G.m_graphics.DrawMaterial(G.m_colorMaterial, G.m_rcView, 1f, BLEND.DEFAULT);
			G.m_colorMaterial.color = new Color(0, 0, 0);
		}
	}

	/// <summary>
	/// The shake's offset in window pixels: m_shake view pixels scaled by _328 (per mille), fading
	/// by _329 (per mille of it at the end), along x, y or ("" or other) both as _326 says.
	/// </summary>
	public Point ShakeOffset()
	{
		if (_330 >= _327)
			return Point.Zero;
		float amp = m_shake * _328 / 1000f * (1f - _329 / 1000f * _330 / _327) * G.m_rcClient.width / G.m_rcView.width;
		float a = _330 * 90f;
		return new Point(_326 == "y" ? 0 : (int)(amp * Mathf.Sin(a)), _326 == "x" ? 0 : (int)(amp * Mathf.Cos(a * 1.3f)));
	}
}
