using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game state G.m_game: the data LoadData fills (GameLoader.cs), the lookups, the player's
/// actions, scenes, dialogs, sound and music, languages and saves. GameBehavior drives its frames.
/// </summary>
public partial class Game
{
	// Data (filled by LoadData)
	public Scenario m_scenario = new Scenario();
	public Scene[] m_scenes = new Scene[0];
	public Obj[] m_objs = new Obj[0];
	public Player[] m_players = new Player[0];
	public Player[] m_playerList = new Player[0];	// portraits, from slot m_firstPortraitSlot
	public Dialog[] m_dialogs = new Dialog[0];
	public List<Sentence> m_allSentences = new List<Sentence>();
	public Cinematic[] m_cinematics = new Cinematic[0];
	public Sound[] m_sounds = new Sound[0];
	public Effect[] m_effects = new Effect[0];
	public Fx m_scriptShaders = new Fx(), m_shaders = new Fx();	// default and current global shaders
	public Texture2D m_lutTexture;
	public Dictionary<string, int> m_lutStyleRows = new Dictionary<string, int>();
	public FontType[] m_fonts = new FontType[0];
	public FontType m_defaultFont;
	public string[] m_textLanguages = { "EN" }, m_audioLanguages = { "EN" };
	public string m_firstScene = "", m_steamAppId = "";
	public string[] m_allowedDomains = new string[0], m_symbols = new string[0];
	public Dictionary<string, Variable> m_variables = new Dictionary<string, Variable>();
	public Sprite m_cursor = new Sprite(), m_routeMarker;	// cursor, route marker
	public Sprite[] m_slotSprites = new Sprite[0];	// icons of the UI slots m_rcSlots (null: none)

	// Settings
	public RATIOLESS m_ratioLess;
	public RATIOGREAT m_ratioGreat;
	public Rectangle[] m_rcSlots = new Rectangle[0];
	public int m_iconWidth = 32, m_iconHeight = 32, m_inventorySlotCount, m_detachSlot = -1, m_upSlot = -1, m_firstItemSlot, m_downSlot = -1, m_firstPortraitSlot, m_menuSlot = -1, m_inventoryIconSlot;
	public Color m_textColor = Color.white;
	public bool m_showSpeechText = true, m_earlyAccess, m_alphaOnlyOpacity, m_debug, m_drawTextBack, m_inGameMenu, m_autoSave, m_analyticsEnabled, m_steamEnabled;
	public int m_textLanguageIndex, m_audioLanguageIndex, m_subtitleMode = 1;
	public bool m_edit, m_multiplayer;	// Scene's hit tests ask: no such modes here
	public int m_multiplayerHeight;

	// Runtime
	public float m_speed, m_time;
	public InputManager m_inputManager;
	public CinematicPlayer m_cinematicPlayer;
	public Menu m_menu;
	public MenuDialog m_menuDialog;
	public int m_pointerSceneX, m_pointerSceneY, m_pointerViewX, m_pointerViewY;
	public int m_sceneIndex = -1, m_oldSceneIndex = -1, m_playerIndex = -1;
	public Obj m_heldObj;
	public SubObj m_actionSubObj;
	public bool m_gameFinished, m_showCursor = true, m_showInventoryIcon = true, m_showInventory, m_locked, m_saveMenuLocked, m_inventoryLocked, m_animLock, m_inventoryOpen, m_saveRequested;
	public int m_fade, m_shake;
	public float m_fadeDuration, m_fadeBlackDuration, m_fadeHalfDuration, m_fadeTime, m_shakeDuration, m_shakeScale, m_shakeDamping, m_shakeTime;
	public string m_fadeScene = "", m_shakeAxis = "";
	public bool m_fadeSwitchScene, m_fadeOut = true, m_fadeBlack, m_fadeIn;
	public Sound m_currentSong, m_voice = new Sound(Sound.TYPE.VOICE);
	public string m_lastSong = "";
	public float m_lastSongVolume = 1f;
	AudioSource m_noMusic;
	Dictionary<string, Sound> m_songs = new Dictionary<string, Sound>();
	Sound m_oldSong;
	float m_songFrom, m_songTo = 1f, m_songTime, m_songDuration, m_oldVolume, m_oldTime, m_oldDuration;
	Dictionary<string, string> m_values = new Dictionary<string, string>();
	public JsonObj m_loadDoc;	// set by RequestLoad, loaded by GameBehavior
	Player m_dumpPlayer;
	Obj m_takeObj;
	float m_takeTime;	// m_time when taken
	Rectangle m_takeFrom;

	public void Begin()
	{
		// Started outside Steam, Steam starts the game again itself: this copy quits and plays nothing.
		if (m_steamEnabled)
		{
			m_steamEnabled = SteamworksBehavior.Instance.Init(m_steamAppId);
			if (SteamworksBehavior.Instance.NeedToQuit())
			{
				Application.Quit();
				return;
			}
		}
		else
			SteamworksBehavior.Instance.Disable();
		m_inputManager = new InputManager();
		m_cinematicPlayer = new CinematicPlayer();
		m_cinematicPlayer.Init();
		m_menu = new Menu();
		m_menuDialog = new MenuDialog();
		MessageBox.Instance = new MessageBox();
		m_noMusic = new GameObject("Music").AddComponent<AudioSource>();
		if (m_playerIndex == -1)
			m_playerIndex = Array.FindIndex(m_players, p => p.IsPlayerCharacter());
		if (File.Exists(ValuesPath))
		{
			string text = File.ReadAllText(ValuesPath);
			JsonObj j = Json.AsObj(Json.Parse(ref text));
			for (int i = 0; j != null && i < j.Count(); i++)
				m_values[j.GetName(i)] = j.GetString(i);
		}
		if (!m_analyticsEnabled)
			AnalyticsBehavior.Instance.Disable();
		// The new game is the state as loaded, the scenes put in their starting state: taken as a
		// save document and loaded, it enters m_firstScene through ChangeScene.
		foreach (Scene s in m_scenes)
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

	public Scene FindScene(string uid) { return Find(m_scenes, s => s.m_uid, uid); }
	public Scene GetScene() { return m_sceneIndex == -1 ? null : m_scenes[m_sceneIndex]; }

	/// <summary>
	/// Leaves the current scene and starts the one named ("" leaves it for none). stopAll stops
	/// the sounds and the song first; the scene's own song is not started when ignoreSceneSong.
	/// The player takes the shape of its object there, where it last stood if it left from there.
	/// </summary>
	public void ChangeScene(string uid, bool stopAll, bool ignoreSceneSong)
	{
		Scene cur = GetScene(), next = FindScene(uid);
		Player pl = GetPlayer();
		if (stopAll)
		{
			StopAllSounds();
			StopSong(0f);
		}
		if (cur != null)
		{
			cur.End(next);
			m_oldSceneIndex = m_sceneIndex;
		}
		m_sceneIndex = Array.IndexOf(m_scenes, next);
		if (pl != null)
			pl.m_sceneObj = null;
		if (next == null)
			return;
		next.Start(ignoreSceneSong);
		if (pl == null)
			return;
		SceneObj so = pl.m_sceneObj = next.GetSceneObj(pl.m_obj);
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
	public void SetObjVisible(string scene, string obj, bool visible)
	{
		foreach (Scene s in m_scenes)
		{
			SceneObj so = (scene == "" || G.Compare(s.m_uid, scene) == 0) ? s.GetSceneObj(obj) : null;
			if (so != null)
				so.m_visible = visible ? 1 : 0;
		}
	}

	// A scene object of the scene named ("" the current one).
	public SceneObj FindSceneObj(string scene, string obj)
	{
		Scene s = scene == "" ? GetScene() : FindScene(scene);
		return s == null ? null : s.GetSceneObj(obj);
	}

	//===============================================
	// Objects, players and their actions

	public Obj GetObj(string uid) { return Find(m_objs, o => o.m_uid, uid); }
	public Player FindPlayer(string id) { return Find(m_players, p => p.m_uid, id); }
	public Player GetPlayer() { return m_playerIndex == -1 ? null : m_players[m_playerIndex]; }
	public SceneObj GetPlayerSceneObj() { return GetPlayer()?.m_sceneObj; }
	public Router GetRouter() { return GetPlayer()?.GetRouter(); }

	public Player GetDumpPlayer()
	{
		if (m_dumpPlayer == null)
			m_dumpPlayer = Array.Find(m_players, p => p.m_dump) ?? new Player { m_dump = true, m_userEvents = new UserEvent[0] };
		return m_dumpPlayer;
	}

	/// <summary>
	/// The player takes control: the one leaving keeps its place, and the new one is found in
	/// its last scene, else in the current one.
	/// </summary>
	public bool SwitchPlayer(string id)
	{
		Player p = FindPlayer(id), cur = GetPlayer();
		if (p == null || p == cur)
			return false;
		Scene scene = GetScene();
		if (cur != null && cur.m_sceneObj != null)
		{
			cur.m_lastScene = scene;
			cur.m_lastX1K = cur.m_sceneObj.m_posX;
			cur.m_lastY1K = cur.m_sceneObj.m_posY;
			cur.m_sceneObj = null;
		}
		m_playerIndex = Array.IndexOf(m_players, p);
		m_heldObj = null;
		m_inventoryOpen = false;
		if (p.m_lastScene != null && p.m_lastScene != scene)
			ChangeScene(p.m_lastScene.m_uid, false, false);
		else if (scene != null)
			p.m_sceneObj = scene.GetSceneObj(p.m_obj);
		return true;
	}

	public void SetPlayerList(string[] ids)
	{
		m_playerList = Array.ConvertAll(ids, FindPlayer);
	}

	// The portrait under the point: slots from m_firstPortraitSlot, the current player's portrait left out.
	public Player HitTestPortrait(int x, int y)
	{
		int index = m_firstPortraitSlot;
		foreach (Player p in m_playerList)
		{
			if (p == GetPlayer())
				continue;
			if (p != null && m_rcSlots[index].Contains(x, y))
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
		Scene scene = GetScene();
		Player pl = GetPlayer();
		for (int k = 0; k < 3; k++)
		{
			string q1 = k == 2 ? "*" : p1, q2 = k == 0 ? p2 : "*";
			bool t = twice && k == 0, found = false;
			if (a != null)
				found |= a.CheckEvent(type, q1, q2, true, t);
			if (b != null && b != a)
				found |= b.CheckEvent(type, q1, q2, true, t);
			if (scene != null)
				found |= scene.CheckEvent(type, q1, q2, true, t);
			if (pl != null)
				found |= pl.CheckEvent(type, q1, q2, true, t);
			if (found)
				return true;
		}
		return false;
	}

	// Look (event 1), use (2), an object used on another (6) and a held object detached (8).
	public void LookAtObj(Obj obj, SubObj sub) { m_actionSubObj = sub; RaiseEvent(1, obj.m_uid, sub == null ? "" : sub.m_name, false, obj); }
	public void SelectObj(Obj obj, SubObj sub) { m_actionSubObj = sub; RaiseEvent(2, obj.m_uid, sub == null ? "" : sub.m_name, false, obj); }
	public void UseObjOnObj(Obj cursor, Obj target, SubObj sub, bool twice) { m_actionSubObj = sub; RaiseEvent(6, cursor.m_uid, target.m_uid, twice, target, cursor); }
	public void DetachObj(Obj obj) { RaiseEvent(8, obj.m_uid, "", false, obj); }

	// The icon of an object just taken flies from the pointer to the inventory icon.
	public void StartTakeEffect(Obj obj)
	{
		m_takeObj = obj;
		m_takeTime = m_time;
		m_takeFrom = new Rectangle(m_pointerViewX - m_iconWidth / 2, m_pointerViewY - m_iconHeight / 2, m_iconWidth, m_iconHeight);
	}

	public bool IsSucceeded(int box) { return m_scenario.IsSucceeded(box); }

	//===============================================
	// Input, locks and the inventory bar

	// The four-finger gesture: the menu, as the menu button opens it.
	public void ShowMenu(bool hideAnimation)
	{
		if (m_menu.IsActive())
			return;
		m_heldObj = null;
		m_inventoryOpen = false;
		m_menu.Open(m_inGameMenu ? 3 : 2, hideAnimation, m_saveMenuLocked, false);
	}

	public bool CanAct() { return !m_animLock && !IsLocked(); }
	public bool CanShowRoute() { return m_showCursor && !IsLocked() && !m_menuDialog.IsActive(); }
	public bool IsLocked() { return m_locked; }
	public bool IsInventoryActive() { return (m_inventoryOpen || m_showInventory) && !m_inventoryLocked; }

	//===============================================
	// Dialogs

	public Dialog GetDialog(string uid) { return Find(m_dialogs, d => d.m_uid, uid); }
	public void StartDialog(string uid, int start) { m_menuDialog.Open(GetDialog(uid), start); }
	public void StopDialog() { m_menuDialog.Quit(); }

	// Plays the voice of a speech paragraph, or stops it for "".
	public void PlayVoice(string file)
	{
		m_voice.Stop();
		m_voice.m_name = file;
		if (file != "")
			m_voice.Play(1f);
	}

	public void StopVoice() { m_voice.Stop(); }

	// The voice while it plays: a speech's last line waits for it.
	public Sound PlayingVoice { get { return m_voice.IsPlaying() ? m_voice : null; } }

	//===============================================
	// Cinematics

	public Cinematic GetCinematic(string uid) { return Find(m_cinematics, c => c.m_uid, uid); }
	public void OnCinematicSucceeded(string box) { Trace("cinematic ok " + box); }

	//===============================================
	// Effects

	public Effect GetShader(string uid) { return Find(m_effects, e => e.m_uid, uid); }

	// The shaders of this frame: the scene's when it has some, else the global ones.
	public Fx GetCurrentShaders()
	{
		Scene s = GetScene();
		return s != null && s.m_shaders.Count() > 0 && !m_cinematicPlayer.IsActive() ? s.m_shaders : m_shaders;
	}

	// The effect drawn with one layer.
	public Effect GetFx(FXO fxo)
	{
		Fx fx = GetCurrentShaders();
		for (int i = 0; i < fx.Count(); i++)
			if (fx.Get(i).IsSame(fxo))
				return fx.Get(i);
		return null;
	}

	public float ViewRatio { get { return (float)G.m_rcView.width / G.m_rcView.height; } }

	//===============================================
	// Fonts and languages

	public FontType GetFont() { return m_textLanguageIndex < m_fonts.Length && m_fonts[m_textLanguageIndex] != null ? m_fonts[m_textLanguageIndex] : m_defaultFont; }
	public Localization.ALPHABET GetAlphabetType() { return GetFont().m_alphabet; }
	public string GetTextLanguage() { return m_textLanguages[m_textLanguageIndex]; }
	public string GetAudioLanguage() { return m_audioLanguages[m_audioLanguageIndex]; }

	//===============================================
	// Sounds and music

	public Sound GetSound(string name) { return Find(m_sounds, s => s.m_name, name); }

	public void StopAllSounds()
	{
		foreach (Sound s in m_sounds)
			s.Stop();
	}

	public bool PlayMusic(string song, float volume) { return CrossfadeSong(song, 0f, volume, false); }

	/// <summary>
	/// Crossfades to the song over the seconds given. The song playing is kept, only brought to
	/// the volume, unless restart. False when no other song started.
	/// </summary>
	public bool CrossfadeSong(string song, float seconds, float volume, bool restart)
	{
		if (m_currentSong != null && G.Compare(m_currentSong.m_name, song) == 0 && m_currentSong.IsPlaying() && !restart)
		{
			SetSongVolume(volume, seconds);
			return false;
		}
		StopSong(seconds);
		if (song == "")
			return false;
		Sound s;
		if (!m_songs.TryGetValue(song, out s))
			m_songs[song] = s = new Sound(Sound.TYPE.MUSIC) { m_name = song, m_loop = true };
		if (s == m_oldSong)
			m_oldSong = null;
		if (!s.Play(seconds > 0f ? 0f : volume))
			return false;
		m_currentSong = s;
		SetSongVolume(volume, seconds);
		return true;
	}

	// Fades the song out over the seconds given; it stays the last song for crossfadeLastSong.
	public void StopSong(float seconds)
	{
		if (m_currentSong == null)
			return;
		m_lastSong = m_currentSong.m_name;
		m_lastSongVolume = m_songTo;
		if (m_oldSong != null)
			m_oldSong.Stop();
		m_oldSong = m_currentSong;
		m_oldVolume = m_currentSong.m_volume;
		m_oldTime = 0f;
		m_oldDuration = seconds;
		m_currentSong = null;
		if (seconds <= 0f)
		{
			m_oldSong.Stop();
			m_oldSong = null;
		}
	}

	public void SetSongVolume(float volume, float seconds)
	{
		if (m_currentSong == null)
			return;
		m_songFrom = m_currentSong.m_volume;
		m_songTo = volume;
		m_songTime = 0f;
		m_songDuration = seconds;
		if (seconds <= 0f)
			m_currentSong.SetVolume(volume);
	}

	// The song's audio source, which a scene with its own song stops when it ends, then clears
	// the clip: that stops the song.
	public AudioSource m_musicSource { get { return m_currentSong != null && m_currentSong.m_source != null ? m_currentSong.m_source : m_noMusic; } }
	public AudioClip m_musicClip { set { if (value == null) StopSong(0f); } }

	public void UpdateMusic()
	{
		if (m_currentSong != null && m_songTime < m_songDuration)
		{
			m_songTime += m_speed;
			m_currentSong.SetVolume(G.Interpolate(G.Clamp(m_songTime / m_songDuration), m_songFrom, m_songTo));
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

	public bool HasSymbol(string symbol) { return Array.Exists(m_symbols, s => G.Compare(s, symbol) == 0); }

	// The page's address against the allowed domains (or their subdomains); no page, no domain.
	public bool IsAllowedDomain
	{
		get
		{
			Uri uri;
			if (!Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out uri) || !uri.Scheme.StartsWith("http"))
				return false;
			return Array.Exists(m_allowedDomains, d => G.Compare(uri.Host, d) == 0 || uri.Host.EndsWith("." + d, StringComparison.OrdinalIgnoreCase));
		}
	}

	public void Trace(string text) { Debug.Log("[trace] " + text); }
	public void Log(string text) { Debug.Log("[log] " + text); }

	//===============================================
	// Variables and game values

	public Variable GetVariable(string name)
	{
		Variable v;
		return m_variables.TryGetValue(name, out v) ? v : null;
	}

	// Each %name% of a variable that exists is replaced by its value.
	public string ReplaceVariables(ref string arg)
	{
		for (int i = arg.IndexOf('%'); i >= 0 && i + 1 < arg.Length; i = arg.IndexOf('%', i + 1))
		{
			int j = arg.IndexOf('%', i + 1);
			Variable v = j < 0 ? null : GetVariable(arg.Substring(i + 1, j - i - 1));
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

	public void ClearGameValues()
	{
		m_values.Clear();
		WriteValues();
	}

	public bool WriteGameValue(string key, string value)
	{
		m_values[key] = value;
		return WriteValues();
	}

	public string ReadGameValue(string key)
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
	public bool RequestLoad(int slot, bool restart)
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
		m_scenario.SaveJson(j.AddObj("scenario"));
		Put(j, "dialogs", m_dialogs, (d, o) => d.Save(o));
		Put(j, "objects", m_objs, (x, o) => x.SaveJson(o));
		Put(j, "players", m_players, (p, o) => p.SaveJson(o));
		Put(j, "scenes", m_scenes, (s, o) => s.SaveSettings(o));
		JsonObj v = j.AddObj("variables");
		foreach (Variable x in m_variables.Values)
			v.AddString(x.m_name, x.m_value);
		j.AddString("scene", m_sceneIndex == -1 ? m_firstScene : m_scenes[m_sceneIndex].m_uid);
		j.AddInt("oldScene", m_oldSceneIndex);
		j.AddInt("player", m_playerIndex);
		JsonArray a = j.AddArray("portraits");
		foreach (Player p in m_playerList)
			a.AddInt(Array.IndexOf(m_players, p));
		a = j.AddArray("flags");
		foreach (bool b in new bool[] { m_showCursor, m_showInventoryIcon, m_showInventory, m_locked, m_saveMenuLocked, m_inventoryLocked })
			a.AddBool(b);
		a = j.AddArray("shaders");
		for (int i = 0; i < m_shaders.Count(); i++)
			a.AddString(m_shaders.Get(i).m_uid);
		j.AddString("song", m_currentSong == null ? "" : m_currentSong.m_name);
		j.AddInt("volume", (int)(m_songTo * 1000f));
		j.AddString("lastSong", m_lastSong);
		j.AddInt("lastVolume", (int)(m_lastSongVolume * 1000f));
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
		m_cinematicPlayer.Stop();
		StopDialog();
		m_voice.Stop();
		StopAllSounds();
		StopSong(0f);
		m_sceneIndex = m_oldSceneIndex = -1;
		m_heldObj = null;
		m_actionSubObj = null;
		m_gameFinished = m_animLock = m_inventoryOpen = false;
		m_fade = 0;
		m_fadeOut = true;
		m_fadeBlack = m_fadeIn = false;
		m_scenario.Reset();
		m_scenario.m_stack.Clear();
		foreach (Dialog d in m_dialogs)
			d.Reset();
		foreach (Obj o in m_objs)
			o.Reset();
		foreach (Player p in m_players)
			p.Reset();
		foreach (Scene s in m_scenes)
			s.Reset();
		m_variables.Clear();

		m_scenario.LoadJson(j.GetObj("scenario", true));
		Each(j, "dialogs", o => GetDialog(o.GetString("uid"))?.LoadJson(o));
		Each(j, "objects", o => GetObj(o.GetString("uid"))?.LoadJson(o));
		Each(j, "players", o => FindPlayer(o.GetString("uid"))?.LoadJson(o));
		Each(j, "scenes", o => FindScene(o.GetString("uid"))?.LoadSettings(o));
		JsonObj v = j.GetObj("variables", true);
		for (int i = 0; i < v.Count(); i++)
			m_variables[v.GetName(i)] = new Variable { m_name = v.GetName(i), m_value = v.GetString(i) };
		m_playerIndex = j.GetInt("player");
		JsonArray a = j.GetArray("portraits", true);
		m_playerList = new Player[a.Count()];
		for (int i = 0; i < m_playerList.Length; i++)
			m_playerList[i] = a.GetInt(i) == -1 ? null : m_players[a.GetInt(i)];
		a = j.GetArray("flags", true);
		if (a.Count() == 6)
		{
			m_showCursor = a.GetBool(0); m_showInventoryIcon = a.GetBool(1); m_showInventory = a.GetBool(2);
			m_locked = a.GetBool(3); m_saveMenuLocked = a.GetBool(4); m_inventoryLocked = a.GetBool(5);
		}
		a = j.GetArray("shaders", true);
		m_shaders.Clear();
		for (int i = 0; i < a.Count(); i++)
			m_shaders.Add(GetShader(a.GetString(i)));
		if (m_shaders.Count() == 0)
			m_shaders.Copy(m_scriptShaders);

		string song = j.GetString("song");
		ChangeScene(j.GetString("scene"), true, song != "");
		m_oldSceneIndex = j.GetInt("oldScene");
		if (song != "")
			PlayMusic(song, j.GetInt("volume") / 1000f);
		m_lastSong = j.GetString("lastSong");
		m_lastSongVolume = j.GetInt("lastVolume") / 1000f;
		foreach (Box box in m_scenario.m_stack)
			if (box.m_type == Box.TYPE.CINEMATIC && box.m_entered && !box.m_success)
				m_cinematicPlayer.Request(box);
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
	/// The fade: out over m_fadeHalfDuration (the scene switched at black when m_fadeSwitchScene), black for m_fadeBlackDuration, then in
	/// over m_fadeHalfDuration. m_fadeOut, m_fadeBlack, m_fadeIn mark the three phases; input waits (IsFading) while it runs.
	/// A cinematic box parked during the fade plays at its end.
	/// </summary>
	public void UpdateFade()
	{
		if (m_fade != 0)
		{
			m_fadeTime += m_speed;
			if (m_fadeOut && m_fadeTime >= m_fadeHalfDuration)
			{
				m_fadeOut = false;
				m_fadeBlack = true;
				m_fadeTime -= m_fadeHalfDuration;
				if (m_fadeSwitchScene)
					ChangeScene(m_fadeScene, false, false);
			}
			if (m_fadeBlack && m_fadeTime >= m_fadeBlackDuration)
			{
				m_fadeBlack = false;
				m_fadeIn = true;
				m_fadeTime -= m_fadeBlackDuration;
			}
			if (m_fadeIn && m_fadeTime >= m_fadeHalfDuration)
			{
				m_fadeIn = false;
				m_fadeOut = true;
				m_fade = 0;
				m_cinematicPlayer.Play(null);
			}
		}
	}

	public bool IsFading { get { return m_fade != 0; } }

	// The UI slots: the inventory icon in the top bar, the menu button, the bar's arrows and the
	// detach button while something is held.
	public void DrawSlots()
	{
		DrawSlot(m_showInventoryIcon && !m_showInventory ? m_inventoryIconSlot : -1);
		DrawSlot(m_menuSlot);
		if (IsInventoryActive())
		{
			DrawSlot(m_upSlot);
			DrawSlot(m_downSlot);
			DrawSlot(m_heldObj != null ? m_detachSlot : -1);
		}
	}

	void DrawSlot(int i)
	{
		if (i >= 0 && i < m_slotSprites.Length && m_slotSprites[i] != null && m_slotSprites[i].m_material != null)
			G.m_graphics.DrawMaterial(m_slotSprites[i].m_material, m_rcSlots[i], 1f, BLEND.DEFAULT);
	}

	// The icon taken, the held item or the cursor, then the fade's black.
	public void DrawTop()
	{
		// The flight of an icon taken lasts half a second.
		float t = (m_time - m_takeTime) / 0.5f;
		Sprite s = m_takeObj == null || t >= 1f ? null : m_takeObj.GetIcon();
		if (s != null && s.m_material != null)
		{
			Rectangle to = m_rcSlots[m_inventoryIconSlot];
			Rectangle rc = new Rectangle(G.LerpInt(t, m_takeFrom.x, to.x), G.LerpInt(t, m_takeFrom.y, to.y), G.LerpInt(t, m_takeFrom.width, to.width), G.LerpInt(t, m_takeFrom.height, to.height));
			G.m_graphics.DrawMaterial(s.m_material, rc, 1f - t * 0.5f, BLEND.DEFAULT);
		}
		if (m_heldObj != null && m_heldObj.GetIcon() != null)
			m_heldObj.GetIcon().Draw();
		else if (m_showCursor && !G.m_touchMode)
			m_cursor.Draw();
		if (m_fade != 0)
		{
			float alpha = m_fadeBlack ? 1f : m_fadeHalfDuration <= 0f ? 1f : G.Clamp(m_fadeTime / m_fadeHalfDuration);
			G.m_colorMaterial.color = new Color(0, 0, 0, m_fadeIn ? 1f - alpha : alpha);
			G.m_graphics.DrawMaterial(G.m_colorMaterial, G.m_rcView, 1f, BLEND.DEFAULT);
			G.m_colorMaterial.color = new Color(0, 0, 0);
		}
	}

	/// <summary>
	/// The shake's offset in window pixels: m_shake view pixels scaled by m_shakeScale (per mille), fading
	/// by m_shakeDamping (per mille of it at the end), along x, y or ("" or other) both as m_shakeAxis says.
	/// </summary>
	public Point ShakeOffset()
	{
		if (m_shakeTime >= m_shakeDuration)
			return Point.Zero;
		float amp = m_shake * m_shakeScale / 1000f * (1f - m_shakeDamping / 1000f * m_shakeTime / m_shakeDuration) * G.m_rcClient.width / G.m_rcView.width;
		float a = m_shakeTime * 90f;
		return new Point(m_shakeAxis == "y" ? 0 : (int)(amp * Mathf.Sin(a)), m_shakeAxis == "x" ? 0 : (int)(amp * Mathf.Cos(a * 1.3f)));
	}
}
