/*
 * Holds one scene's layers, objects, labels, doors, goals and user events, and runs their
 * lifecycle: Init sizes the visible area, Start loads graphics and resets the camera, End tears
 * down, and Reset restores defaults. Each Update advances the camera (either a timed
 * zoom-and-scroll goto or player-following scroll and zoom), fires expired delays, updates every
 * child, and re-sorts objects into per-placement lists. Draw paints those lists back to front
 * between the parallax farbacks, the back layer and the four masks. The N, O and V coordinate
 * helpers convert positions using m_rcScene, the rounded m_scroll and the zoom offsets. CheckEvent
 * matches user events by type and parameters, with wildcard fallbacks. Scenes flagged m_isCopy
 * skip settings save, settings load and asset loading.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Scene
{
	/// <summary>
	/// Key for this scene in saved settings, in SetObjVisible calls, in the blocking check's param1
	/// match and in the type 16 event fired while m_hideOtherObjects is set.
	/// </summary>
	public string m_uid;
	/// <summary>
	/// When true, SaveSettings, LoadSettings and LoadAssets return at once, so a copy never writes
	/// or restores state.
	/// </summary>
	public bool m_isCopy;
	/// <summary>
	/// Empty means no scene music. Start plays it unless told to ignore it, and End stops the
	/// shared music source only when this is non-empty.
	/// </summary>
	public string m_song;

	/// <summary>
	/// Full scene size in pixels. Init copies it into m_rcScene and m_rcAll before clamping the
	/// visible width.
	/// </summary>
	public int m_width;
	public int m_height;
	// Cell columns per row (16 px cells): the key stride of Sheet.m_mapCellByIndex.
	public int m_columns { get { return (m_width + 15) / 16; } }
	public int m_index;
	public int m_heroMegaLayer;
	/// <summary>
	/// Full-width scene rectangle, unclamped. Draw uses it to lay out parallax layers and as the
	/// right bound when tiling them.
	/// </summary>
	public Rectangle m_rcAll;
	/// <summary>
	/// Visible part of the scene. Its width is clamped to G.m_rcView.width, and x centres a scene
	/// narrower than that width.
	/// </summary>
	public Rectangle m_rcScene;
	/// <summary>
	/// Progress from 0 to 1 of goto states 1 and 2. UpdateScroll eases it with sin(p·π/2).
	/// </summary>
	public float m_gotoFarbackScroll;
	/// <summary>
	/// Scroll position a goto starts from. m_gotoScrollSpeed, despite its name, holds the target
	/// scroll the goto eases toward.
	/// </summary>
	public int m_gotoScroll;
	public int m_gotoScrollSpeed;
	/// <summary>
	/// Init sets 0. Start sets -1, so the first UpdateScroll snaps straight to the player instead
	/// of sliding there.
	/// </summary>
	public int m_gotoState = -1; // -1 = Restart, 0 = None, 1 = Scene, 2 = Player
	public bool m_hasScrolling;
	/// <summary>
	/// Horizontal scroll in pixels, kept as a float for smooth movement. Coordinate helpers use the
	/// rounded value from NScrollXToScrollX.
	/// </summary>
	public float m_scroll;
	/// <summary>
	/// 1 means unzoomed. HandleMazeScroll and Draw test for exactly 1.0f to skip the zoom offsets
	/// and the render-texture pass.
	/// </summary>
	public float m_zoom;
	/// <summary>
	/// Target zoom for smooth zooming. 0 makes HandleMazeScroll snap instead of ease, which Start
	/// relies on for the first frame.
	/// </summary>
	public float m_gotoZoom;
	/// <summary>
	/// Offsets of the zoomed image relative to the view, set by UpdateZoomForRects and subtracted
	/// in the V-space conversions.
	/// </summary>
	public int m_zoomX;
	public int m_zoomY;
	/// <summary>
	/// Where the zoomed frame is drawn: the view size times m_zoom, shifted left and up by the zoom
	/// offsets.
	/// </summary>
	public Rectangle m_rcZoom;
	/// <summary>
	/// While true, Update drives the camera only through UpdateGotoZoom, and both UpdateScroll and
	/// HandleMazeScroll are skipped.
	/// </summary>
	public bool m_gotoStart;
	/// <summary>
	/// Endpoints that UpdateGotoZoom interpolates m_scroll and m_zoom between.
	/// </summary>
	public int m_gotoScrollFrom;
	public int m_gotoScrollTo;
	public float m_gotoZoomFrom;
	public float m_gotoZoomTo;
	/// <summary>
	/// Name of a goal advanced when the zoom goto reaches its end. If empty, UpdateGotoZoom never
	/// clears m_gotoStart, so the view stays at the end values.
	/// </summary>
	public string m_gotoNextScene = "";
	/// <summary>
	/// Duration of the zoom goto in the same units as the accumulated m_gotoCounter. A value of 0
	/// or less jumps straight to the end.
	/// </summary>
	public float m_gotoZoomLoop;
	public float m_gotoCounter;
	public SceneObj m_gotoZoomObj;
	/// <summary>
	/// Tile column of the player spawn field, 16 px per tile, or -1 for none. XtoScrollX frames the
	/// camera around this column when set.
	/// </summary>
	public int m_playerSpawnIndex = -1;
	/// <summary>
	/// Half-extent of the player, in 16 px tiles, that XtoScrollX tries to keep inside the
	/// spawn-field window.
	/// </summary>
	public int m_playerSpawnOffset;

	public LayerSprite m_layerBack;
	/// <summary>
	/// Four mask slots, any of which may be null. Draw paints them from index 3 down to 0, each
	/// followed by its MD to MA placement list.
	/// </summary>
	public LayerSprite[] m_masks = new LayerSprite[4];
	public LayerSprite[] m_farbacks = new LayerSprite[2];
	/// <summary>
	/// Current shader list. m_scriptShaders holds the defaults: Reset copies them back, and
	/// SaveSettings writes shaders only when the two differ.
	/// </summary>
	public Fx m_shaders = new Fx();
	public Fx m_scriptShaders = new Fx();
	/// <summary>
	/// Per-mask fade state. The counter's sign picks a fade-in (&gt;0) or fade-out (&lt;0), and 0
	/// means no fade. The "Speeds" array accumulates elapsed time, "Additions" is the fade
	/// duration, and "ToValues" is the opacity used when no fade runs.
	/// </summary>
	public float[] m_gotoMaskOpacityCounters = new float[4];
	public float[] m_gotoMaskOpacityCounterSpeeds = new float[4];
	public float[] m_gotoMaskOpacityAdditions = new float[4];
	public float[] m_gotoMaskOpacityToValues = new float[4];
	/// <summary>
	/// Extra object kept outside m_objs. Start, End, Reset, Update and MegaFixHeroLayers each
	/// handle it separately after the main array.
	/// </summary>
	public SceneObj m_sceneObjDark;
	public SceneObj[] m_objs;
	public SceneLabel[] m_labels;
	public SceneDoor[] m_doors;
	public UserEvent[] m_userEvents;
	/// <summary>
	/// While true, every Update fires event type 16 with this scene's uid.
	/// </summary>
	public bool m_hideOtherObjects;
	public Goal[] m_goals;
	/// <summary>
	/// Pending delays. Update ages them and fires any that are due, End clears them, and
	/// RemoveDelays drops them by goal name.
	/// </summary>
	public List<Delay> m_gotoGoals = new List<Delay>();

	/// <summary>
	/// Per-PLACEMENT lists sorted by GetZ. UpdatePlacement writes into them by index, so each list
	/// must already hold at least as many entries as there are objects with that placement.
	/// </summary>
	public List<SceneObj>[] m_placements;
	/// <summary>
	/// DrawPlacement skips m_isHero objects. This array is painted separately in Draw, after the
	/// zoom pass.
	/// </summary>
	public SceneObj[] m_heroObjs;

	/// <summary>
	/// Lookup tables behind the Get* methods. A miss returns null, and the string-keyed lookups
	/// also return null for "".
	/// </summary>
	public Dictionary<string, SceneObj> m_uidToObjs;
	public Dictionary<Obj, SceneObj> m_objToObjs;
	public Dictionary<int, SceneObj> m_idxToObjs;
	public Dictionary<string, SceneDoor> m_nameToDoor;
	public Dictionary<int, SceneDoor> m_idxToDoor;
	public Dictionary<string, SceneLabel> m_nameToLabel;
	public Dictionary<int, SceneLabel> m_idxToLabel;
	public Dictionary<string, Goal> m_nameToGoal;

	/// <summary>
	/// Example: with a 320 px view, a 200 px scene gets x = 60 and no scrolling. A 640 px scene
	/// gets x = 0, a visible width of 320, m_rcAll.width of 640, and scrolling on.
	/// </summary>
	public void Init()
	{
		m_rcScene.x = (m_width < G.m_rcView.width)
			? (G.m_rcView.width - m_width) / 2
			: 0;
		m_rcScene.y = 0;
		m_rcScene.width = m_width;
		m_rcScene.height = m_height;
		// Copied before the width clamp below, so m_rcAll keeps the full scene width.
		m_rcAll = m_rcScene;

		if (m_rcScene.width > G.m_rcView.width) {
			m_rcScene.width = G.m_rcView.width;
			m_hasScrolling = true;
		} else {
			m_hasScrolling = false;
		}

		m_scroll = 0f;
		m_gotoState = 0;
		m_gotoStart = false;
	}

	public void Reset()
	{
		// Ends the scene first (goals, delays, layers, objects) and then restores defaults. Start
		// is not called again here.
		End();

		m_shaders.Copy(m_scriptShaders);
		for (int n = 0; n < 4; n++) {
			if (m_masks[n] != null)
				m_masks[n].Show(m_masks[n].m_defaultVisible);

			// Cancels any mask fade and returns the steady opacity to full.
			m_gotoMaskOpacityCounters[n] = 0f;
			m_gotoMaskOpacityToValues[n] = 1f;
		}

		// m_layerBack and m_sceneObjDark are dereferenced without null checks here and elsewhere,
		// so they must exist, unlike the mask and farback slots.
		m_layerBack.Show(m_layerBack.m_defaultVisible);
		for (int n = 0; n < 2; n++) {
			if (m_farbacks[n] != null)
				m_farbacks[n].Show(m_farbacks[n].m_defaultVisible);
		}

		for (int n = 0; n < m_labels.Length; n++)
			m_labels[n].Reset();

		for (int n = 0; n < m_doors.Length; n++)
			m_doors[n].Reset();

		for (int n = 0; n < m_objs.Length; n++)
			m_objs[n].Reset();

		m_sceneObjDark.Reset();
	}

	public void SaveSettings(JsonObj json)
	{
		if (m_isCopy)
			return;

		json.AddString("uid", m_uid);

		// The shader list is written only when it differs from the script defaults. LoadSettings
		// treats a missing or empty array as keep-current.
		if (!m_shaders.IsSame(m_scriptShaders)) {
			JsonArray jsonFXs = json.AddArray("shaders");
			for (int n = 0; n < m_shaders.Count(); n++)
				jsonFXs.AddString(m_shaders.Get(n).m_uid);
		}

		// Always four entries, with empty slots written as not visible, so LoadSettings can read
		// each entry by position.
		JsonArray jsonMasks = json.AddArray("masks");
		for (int n = 0; n < 4; n++) {
			JsonObj jsonMask = jsonMasks.AddObj();
			jsonMask.AddBool("visible", m_masks[n] != null && m_masks[n].IsVisible());
		}

		JsonObj jsonLayerBack = json.AddObj("back");
		jsonLayerBack.AddBool("visible", m_layerBack.IsVisible());

		JsonArray jsonFarbacks = json.AddArray("farbacks");
		for (int n = 0; n < 2; n++) {
			JsonObj jsonFarback = jsonFarbacks.AddObj();
			jsonFarback.AddBool("visible", m_farbacks[n] != null && m_farbacks[n].IsVisible());
		}

		JsonArray jsonLabels = json.AddArray("labels");
		for (int n = 0; n < m_labels.Length; n++) {
			JsonObj jsonLabel = jsonLabels.AddObj();
			// Labels are saved with their m_id, and LoadSettings finds them through GetLabel(int),
			// so the order and count can differ between saving and loading.
			jsonLabel.AddInt("id", m_labels[n].m_id);
			jsonLabel.AddInt("sub", m_labels[n].m_title.m_sub);
			jsonLabel.AddInt("sub2", m_labels[n].m_term.m_sub);
			jsonLabel.AddString("text", m_labels[n].m_text);
			jsonLabel.AddBool("hidden", !m_labels[n].m_visible);
		}

		JsonArray jsonDoors = json.AddArray("doors");
		for (int n = 0; n < m_doors.Length; n++) {
			JsonObj jsonDoor = jsonDoors.AddObj();
			jsonDoor.AddInt("id", m_doors[n].m_id);
			jsonDoor.AddInt("sub", m_doors[n].m_title.m_sub);
		}

		JsonArray jsonObjs = json.AddArray("objects");
		for (int n = 0; n < m_objs.Length; n++) {
			JsonObj jsonObj = jsonObjs.AddObj();
			// Each object writes itself. LoadSettings later finds it by an "id" field through
			// GetSceneObj(int).
			m_objs[n].SerializeWorld(jsonObj);
		}
	}

	public void LoadAssets(Asset asset)
	{
		if (m_isCopy)
			return;

		// The stream holds a shader name after each layer flag. It is consumed here so the reads
		// that follow stay aligned.
		G.m_game.GetShader(asset.ReadString());

		for (int n = 0; n < 4; n++) {
			if (m_masks[n] != null)
				m_masks[n].Show(asset.ReadBool());
			else
				asset.ReadBool();

			G.m_game.GetShader(asset.ReadString());
		}

		m_layerBack.Show(asset.ReadBool());
		G.m_game.GetShader(asset.ReadString());

		for (int n = 0; n < 2; n++) {
			if (m_farbacks[n] != null)
				m_farbacks[n].Show(asset.ReadBool());
			else
				asset.ReadBool();

			G.m_game.GetShader(asset.ReadString());
		}

		// The counts come from this scene's arrays, so the asset must have been written for the
		// same number of labels, doors and objects.
		for (int n = 0; n < m_labels.Length; n++)
			m_labels[n].m_title.m_sub = asset.ReadInt();

		for (int n = 0; n < m_doors.Length; n++)
			m_doors[n].m_title.m_sub = asset.ReadInt();

		for (int n = 0; n < m_objs.Length; n++)
			m_objs[n].SerializeSave(asset);
	}

	public void LoadSettings(JsonObj json)
	{
		if (m_isCopy)
			return;

		// Any key missing from the JSON leaves the matching state as it is. A non-empty shader
		// array replaces the current list.
		JsonArray jsonFXs = json.GetArray("shaders", false);
		if (jsonFXs != null && jsonFXs.Count() > 0) {
			m_shaders.Clear();
			for (int n = 0; n < jsonFXs.Count(); n++)
				m_shaders.Add(G.m_game.GetShader(jsonFXs.GetString(n)));

			// If nothing ended up in the list, the script defaults are restored so the scene is
			// never left without shaders.
			if (m_shaders.Count() == 0)
				m_shaders.Copy(m_scriptShaders);
		}

		JsonArray jsonMasks = json.GetArray("masks", false);
		if (jsonMasks != null) {
			// Exactly four positions are read, and null entries or empty slots are skipped.
			for (int n = 0; n < 4; n++) {
				JsonObj jsonMask = jsonMasks.GetObj(n);
				if (m_masks[n] != null && jsonMask != null)
					m_masks[n].Show(jsonMask.GetBool("visible"));
			}
		}

		JsonObj jsonLayerBack = json.GetObj("back", false);
		if (jsonLayerBack != null)
			m_layerBack.Show(jsonLayerBack.GetBool("visible"));

		JsonArray jsonFarbacks = json.GetArray("farbacks", false);
		if (jsonFarbacks != null) {
			for (int n = 0; n < 2; n++) {
				JsonObj jsonFarback = jsonFarbacks.GetObj(n);
				if (m_farbacks[n] != null && jsonFarback != null)
					m_farbacks[n].Show(jsonFarback.GetBool("visible"));
			}
		}

		JsonArray jsonLabels = json.GetArray("labels", false);
		if (jsonLabels != null) {
			for (int n = 0; n < jsonLabels.Count(); n++) {
				JsonObj jsonLabel = jsonLabels.GetObj(n);
				if (jsonLabel == null)
					continue;
				// Entries are matched by id. Unknown ids are skipped, so settings from a scene
				// with different labels load only partly.
				SceneLabel sceneLabel = GetLabel(jsonLabel.GetInt("id"));
				if (sceneLabel == null)
					continue;
				sceneLabel.m_title.m_sub = jsonLabel.GetInt("sub");
				sceneLabel.m_term.m_sub = jsonLabel.GetInt("sub2");
				sceneLabel.m_text = jsonLabel.GetString("text");
				sceneLabel.m_visible = !jsonLabel.GetBool("hidden");
			}
		}

		JsonArray jsonDoors = json.GetArray("doors", false);
		if (jsonDoors != null) {
			for (int n = 0; n < jsonDoors.Count(); n++) {
				JsonObj jsonDoor = jsonDoors.GetObj(n);
				if (jsonDoor == null)
					continue;
				SceneDoor sceneDoor = GetDoor(jsonDoor.GetInt("id"));
				if (sceneDoor == null)
					continue;
				sceneDoor.m_title.m_sub = jsonDoor.GetInt("sub");
			}
		}

		JsonArray jsonObjs = json.GetArray("objects", false);
		if (jsonObjs != null) {
			for (int n = 0; n < jsonObjs.Count(); n++) {
				JsonObj jsonObj = jsonObjs.GetObj(n);
				if (jsonObj == null)
					continue;
				SceneObj sceneObj = GetSceneObj(jsonObj.GetInt("id"));
				if (sceneObj == null)
					continue;
				sceneObj.UnserializeWorld(jsonObj);
			}
		}
	}

	public void Start(bool ignoreSceneSong = false)
	{
		// If the graphics asset can't be opened, Start returns before touching any state,
		// including music and the camera.
		Asset asset = G.GetAsset(G.m_graphicsFile, false);
		if (asset == null)
			return;

		if ((m_song != "") && !ignoreSceneSong)
			G.m_game.PlayMusic(m_song, 1.0f);

		m_layerBack.Start(asset);
		for (int n = 0; n < 4; n++) {
			if (m_masks[n] != null)
				m_masks[n].Start(asset);
		}

		for (int n = 0; n < 2; n++) {
			if (m_farbacks[n] != null)
				m_farbacks[n].Start(asset);
		}

		for (int n = 0; n < m_objs.Length; n++)
			m_objs[n].Init(asset);

		m_sceneObjDark.Init(asset);
		for (int n = 0; n < m_objs.Length; n++) {
			// Objects whose m_visible is -1 are reported as visible to the game under this scene's
			// uid.
			if (m_objs[n].m_visible == -1)
				G.m_game.SetObjVisible(m_uid, m_objs[n].m_obj.m_uid, true);
		}

		for (int n = 0; n < m_goals.Length; n++)
			m_goals[n].Start();

		MegaFixHeroLayers();
		// Sorts objects into the placement lists so Draw and hit testing see Z order from the
		// first frame.
		UpdatePlacement();
		asset.Close();

		// -1 makes the next UpdateScroll snap m_scroll to the player rather than ease toward it.
		m_gotoState = -1;

		m_zoom = 1.0f;
		// A zero target zoom makes HandleMazeScroll set the zoom directly on its first call.
		m_gotoZoom = 0.0f;
		m_zoomX = 0;
		m_zoomY = 0;

		m_gotoStart = false;

		m_playerSpawnIndex = -1;
	}

	public void End(Scene nextScene = null)
	{
		for (int n = 0; n < m_goals.Length; n++)
			m_goals[n].End();

		m_gotoGoals.Clear();

		m_layerBack.End();
		for (int n = 0; n < 4; n++) {
			if (m_masks[n] != null)
				m_masks[n].End();
		}

		for (int n = 0; n < 2; n++) {
			if (m_farbacks[n] != null)
				m_farbacks[n].End();
		}

		for (int n = 0; n < m_objs.Length; n++)
			m_objs[n].Deinit(nextScene);

		m_sceneObjDark.Deinit(nextScene);

		// A scene without a song leaves already-playing music running into the next scene.
		if (m_song != "") {
			G.m_game.m_musicSource.Stop();
			G.m_game.m_musicClip = null;
		}
	}

	#region Lookup functions

	public SceneObj GetSceneObj(string uid)
	{
		if (uid == "")
			return null;

		SceneObj sceneObj;
		if (!m_uidToObjs.TryGetValue(uid, out sceneObj))
			return null;

		return sceneObj;
	}

	public SceneObj GetSceneObj(Obj obj)
	{
		if (obj == null)
			return null;

		SceneObj sceneObj;
		if (!m_objToObjs.TryGetValue(obj, out sceneObj))
			return null;

		return sceneObj;
	}

	public SceneObj GetSceneObj(int id)
	{
		SceneObj sceneObj;
		if (!m_idxToObjs.TryGetValue(id, out sceneObj))
			return null;

		return sceneObj;
	}

	public SceneDoor GetDoor(string name)
	{
		if (name == "")
			return null;

		SceneDoor sceneDoor;
		if (!m_nameToDoor.TryGetValue(name, out sceneDoor))
			return null;

		return sceneDoor;
	}

	public SceneDoor GetDoor(int id)
	{
		SceneDoor sceneDoor;
		if (!m_idxToDoor.TryGetValue(id, out sceneDoor))
			return null;

		return sceneDoor;
	}

	public SceneLabel GetLabel(string name)
	{
		if (name == "")
			return null;

		SceneLabel sceneLabel;
		if (!m_nameToLabel.TryGetValue(name, out sceneLabel))
			return null;

		return sceneLabel;
	}

	public SceneLabel GetLabel(int id)
	{
		SceneLabel sceneLabel;
		if (!m_idxToLabel.TryGetValue(id, out sceneLabel))
			return null;

		return sceneLabel;
	}

	public Goal GetGoal(string name)
	{
		if (name == "")
			return null;

		Goal goal;
		if (!m_nameToGoal.TryGetValue(name, out goal))
			return null;

		return goal;
	}

	/// <summary>
	/// Objects are tested from the end of each placement list toward its start, so within a list
	/// the highest-Z object (drawn last) wins. The lists themselves are visited in PLACEMENT index
	/// order.
	/// </summary>
	public SceneObj HitTestSceneObj(int xView, int yView, bool excludePlayer)
	{
		if (!G.m_rcView.Contains(xView, yView))
			return null;
		// In edit or multiplayer mode, points below m_rcScene.height minus m_multiplayerHeight are
		// ignored.
		if (G.m_game.m_edit || G.m_game.m_multiplayer) {
			if (yView > (m_rcScene.height - G.m_game.m_multiplayerHeight))
				return null;
		}

		Player player = G.m_game.GetPlayer();

		for (int n = 0; n < m_placements.Length; n++) {
			List<SceneObj> sceneObjs = m_placements[n];
			if (sceneObjs == null)
				continue;
			for (int i = sceneObjs.Count - 1; i >= 0; i--) {
				SceneObj sceneObj = m_placements[n][i];
				// Only objects with m_visible exactly 1 can be hit.
				if (sceneObj.m_visible != 1)
					continue;
				if (excludePlayer && player != null) {
					if (sceneObj == player.m_sceneObj)
						continue;
				}

				// If m_editMegaSupported is set or the title is empty, only the sub-object
				// rectangles count, so such an object with no sub-objects is never hit. Otherwise
				// the sub-objects are tried first, then the view rectangle and the pixels.
				bool legacyHitTest = sceneObj.m_obj.m_editMegaSupported;
				bool megaSceneObj = sceneObj.m_obj.m_title.Get().Length != 0;
				bool useMergedMask = sceneObj.m_obj.m_subObjs.Length != 0;
				if (legacyHitTest || !megaSceneObj) {
					if (useMergedMask && GetPixel(sceneObj, xView, yView) != null)
						return sceneObj;
				} else {
					if (useMergedMask && GetPixel(sceneObj, xView, yView) != null)
						return sceneObj;

					if (sceneObj.m_rcView.Contains(xView, yView)) {
						// With m_ignoreTransparentPixels set, landing inside m_rcView is enough to
						// hit.
						if (!sceneObj.m_obj.m_ignoreTransparentPixels) {
							Frame frame = sceneObj.GetFrame();
							if (frame == null)
								continue;
							// The mask holds one bit per pixel, most significant bit first, with
							// rows frame.m_rcFrame.width pixels wide. Example: width 10 and local
							// point (3,2) give offset 23, which is byte 2 with mask 1<<0. An
							// offset outside the mask skips the test and counts as a hit.
							if (frame.m_mask != null) {
								int x0 = xView - sceneObj.m_rcView.x;
								int y0 = yView - sceneObj.m_rcView.y;
								// The point is divided by m_scale to move from view pixels back to
								// unscaled frame pixels.
								x0 = (int) (x0 / sceneObj.m_scale);
								y0 = (int) (y0 / sceneObj.m_scale);
								int xyOffset = y0 * frame.m_rcFrame.width + x0;
								if (xyOffset >= 0 && (xyOffset / 8) < frame.m_mask.m_bits.Length) {
									if ((frame.m_mask.m_bits[xyOffset / 8] & ((1 << (7 - (xyOffset % 8))))) == 0)
										continue;
								}
							} else if (frame.m_sprite.m_hasMesh) {
								int meshDivider = frame.m_sprite.m_divider;
								int meshWidth = frame.m_flipped ? frame.m_sprite.m_width : 0;
								int xSign = frame.m_flipped ? 1 : -1;
								int xAdjust = frame.m_flipped ? 1 : 0;
								int[] points = new int[3 * 2];
								int spriteScaledHeight = 0;
								for (int i0 = 0; i0 < frame.m_sprite.m_meshes.Length; i0++) {
									ColorMesh colorMesh = frame.m_sprite.m_meshes[i0];
									// With m_divider 0, vertex data is read through G.Byte2 in two
									// alternating phases (local flips between 0 and 1), and a
									// value carries from one triangle to the next in
									// spriteScaledHeight.
									if (meshDivider == 0) {
										int[] meshByteAry = colorMesh.m_vertexData;
										int idx0 = 0;
										int local = 0;
										for (int n0 = 0; n0 < colorMesh.m_triangleCount; n0++) {
											if (local == 0) {
												G.Byte2(meshByteAry, ref idx0, out points[0], out points[1]);
												G.Byte2(meshByteAry, ref idx0, out spriteScaledHeight, out points[2]);
												G.Byte2(meshByteAry, ref idx0, out points[3], out spriteScaledHeight);
												G.Byte2(meshByteAry, ref idx0, out points[4], out points[5]);
												G.Byte2(meshByteAry, ref idx0, out spriteScaledHeight, out spriteScaledHeight);
												local = 1;
											} else {
												points[0] = spriteScaledHeight;
												G.Byte2(meshByteAry, ref idx0, out points[1], out spriteScaledHeight);
												G.Byte2(meshByteAry, ref idx0, out points[2], out points[3]);
												G.Byte2(meshByteAry, ref idx0, out spriteScaledHeight, out points[4]);
												G.Byte2(meshByteAry, ref idx0, out points[5], out spriteScaledHeight);
												local = 0;
											}

											for (int n1 = 0; n1 < points.Length; n1 += 2) {
												// Maps a sprite x into view space: flipped x becomes
												// width - x - 1, then frame.m_rcFrame.x is
												// subtracted and the result scaled by m_rcView.width
												// / frame width. Example: unflipped, x 20, frame x
												// 0, frame width 40, view width 80 and view x 100
												// give 140.
												points[n1] = sceneObj.m_rcView.x + ((((meshWidth - points[n1]) * xSign) - xAdjust - frame.m_rcFrame.x) * sceneObj.m_rcView.width / frame.m_rcFrame.width);
												points[n1 + 1] = sceneObj.m_rcView.y + (((points[n1 + 1] - frame.m_rcFrame.y) * sceneObj.m_rcView.height) / frame.m_rcFrame.height);
											}

											if (G.PointInTriangle(xView, yView, points)) {
												return sceneObj;
											}
										}
									} else {
										// With a non-zero divider, each triangle takes nine ints,
										// three per vertex. x and y are multiplied by the divider,
										// and the third int is not used here.
										int meshArray = 0;
										for (int n1 = 0; n1 < colorMesh.m_triangleCount; n1++) {
											for (int n2 = 0; n2 < (3); n2++) {
												points[(n2 * 2)] = sceneObj.m_rcView.x + ((((meshWidth - (colorMesh.m_vertexData[meshArray + (n2 * 3) + 0]) * meshDivider) * xSign) - xAdjust - frame.m_rcFrame.x) * sceneObj.m_rcView.width / frame.m_rcFrame.width);
												points[(n2 * 2) + 1] = sceneObj.m_rcView.y + (((colorMesh.m_vertexData[meshArray + (n2 * 3) + 1]) * meshDivider - frame.m_rcFrame.y) * sceneObj.m_rcView.height / frame.m_rcFrame.height);
											}

											if (G.PointInTriangle(xView, yView, points)) {
												return sceneObj;
											}

											meshArray += (3 * 3);
										}
									}
								}

								continue;
							}
						}

						return sceneObj;
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first sub-object whose rectangle in frame.m_rcSubObjs, at the same index,
	/// contains the unscaled local point. Rectangles are half-open on the right and bottom.
	/// frame.m_rcSubObjs needs at least as many entries as m_subObjs.
	/// </summary>
	public SubObj GetPixel(SceneObj sceneObj, int xView, int yView)
	{
		if (sceneObj == null)
			return null;
		if (sceneObj.m_obj.m_subObjs.Length == 0)
			return null;

		Frame frame = sceneObj.GetFrame();
		if (frame == null)
			return null;

		int x0 = xView - sceneObj.m_rcView.x;
		int y0 = yView - sceneObj.m_rcView.y;
		x0 = (int) (x0 / sceneObj.m_scale);
		y0 = (int) (y0 / sceneObj.m_scale);

		for (int n = 0; n < sceneObj.m_obj.m_subObjs.Length; n++) {
			if ((x0 >= frame.m_rcSubObjs[n].x && y0 >= frame.m_rcSubObjs[n].y) &&
				(x0 < frame.m_rcSubObjs[n].Right() && y0 < frame.m_rcSubObjs[n].Bottom())) {
				return sceneObj.m_obj.m_subObjs[n];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first label in array order that has the requested m_forward flag, contains the
	/// point, has a non-empty title and is not a description.
	/// </summary>
	public SceneLabel HitTestLabel(int xView, int yView, bool forward)
	{
		if (!G.m_rcView.Contains(xView, yView))
			return null;
		if (G.m_game.m_edit || G.m_game.m_multiplayer) {
			if (yView > (m_rcScene.height - G.m_game.m_multiplayerHeight))
				return null;
		}

		for (int n = 0; n < m_labels.Length; n++) {
			if (m_labels[n].m_forward == forward && m_labels[n].m_rc.Contains(xView, yView) && m_labels[n].m_title.Get() != "" && !m_labels[n].m_isDescription) {
				return m_labels[n];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first door in array order whose rectangle contains the point and whose title is
	/// non-empty.
	/// </summary>
	public SceneDoor HitTestDoor(int xView, int yView)
	{
		if (!G.m_rcView.Contains(xView, yView))
			return null;
		if (G.m_game.m_edit || G.m_game.m_multiplayer) {
			if (yView > (m_rcScene.height - G.m_game.m_multiplayerHeight))
				return null;
		}

		for (int n = 0; n < m_doors.Length; n++) {
			if (m_doors[n].m_rc.Contains(xView, yView) && m_doors[n].m_title.Get() != "") {
				return m_doors[n];
			}
		}

		return null;
	}

	#endregion

	#region nt

	/// <summary>
	/// Adds the scene origin and, optionally, subtracts the rounded scroll. Example: m_rcScene.x
	/// 60, x 100 and m_scroll 30.4 give 60 + 100 - 30 = 130.
	/// </summary>
	public int NXtoOX(int x, bool useScroll = true)
	{
		if (useScroll)
			return m_rcScene.x + x - NScrollXToScrollX();
		else
			return m_rcScene.x + x;
	}

	public int NYtoOY(int y)
	{
		return m_rcScene.y + y;
	}

	public void NToO(ref Point pt, bool useScroll = true)
	{
		pt.x = NXtoOX(pt.x, useScroll);
		pt.y = NYtoOY(pt.y);
	}

	public void NToO(ref Rectangle rc, bool useScroll = true)
	{
		rc.x = NXtoOX(rc.x, useScroll);
		rc.y = NYtoOY(rc.y);
	}

	/// <summary>
	/// Inverse of NXtoOX with scroll applied. Y has no scroll, only the scene origin.
	/// </summary>
	public int OXtoNX(int x)
	{
		return (x - m_rcScene.x) + NScrollXToScrollX();
	}

	public int OYtoNY(int y)
	{
		return (y - m_rcScene.y);
	}

	public void OToN(ref Point pt)
	{
		pt.x = OXtoNX(pt.x);
		pt.y = OYtoNY(pt.y);
	}

	public void OToN(ref Rectangle rc)
	{
		rc.x = OXtoNX(rc.x);
		rc.y = OYtoNY(rc.y);
	}

	/// <summary>
	/// Removes the rounded scroll, scales by m_zoom, then adds the zoomed scene origin minus
	/// m_zoomX. Example: zoom 2, origin 0, m_zoomX 100, scroll 0 and x 150 give 200.
	/// </summary>
	public int OXtoVX(int x)
	{
		x -= NScrollXToScrollX();
		x = (int) (x * m_zoom);
		return x + ((int) ((m_rcScene.x) * m_zoom) - m_zoomX);
	}

	public int OYtoVY(int y)
	{
		y = (int) (y * m_zoom);
		return y + ((int) ((m_rcScene.y) * m_zoom) - m_zoomY);
	}

	/// <summary>
	/// Inverse of OXtoVX. Example: 200 + 100 = 300, divided by 2 gives 150. Casts to int truncate,
	/// so a round trip can be off by a pixel for non-integer zooms.
	/// </summary>
	public int VXtoOX(int x)
	{
		x -= ((int) ((m_rcScene.x) * m_zoom) - m_zoomX);
		x = (int) (x / m_zoom);
		return x + NScrollXToScrollX();
	}

	public int VYtoOY(int y)
	{
		y -= ((int) ((m_rcScene.y) * m_zoom) - m_zoomY);
		return (int) (y / m_zoom);
	}

	#endregion

	#region Goals & Delays

	/// <summary>
	/// Removes every delay whose name matches by G.Compare == 0. Stepping n back after RemoveAt
	/// keeps the element that slid into slot n from being skipped.
	/// </summary>
	public void RemoveDelays(Goal goal)
	{
		for (int n = 0; n < m_gotoGoals.Count; n++) {
			if (G.Compare(m_gotoGoals[n].m_name, goal.m_name) == 0) {
				m_gotoGoals.RemoveAt(n);
				--n;
			}
		}
	}

	#endregion

	#region Maze

	public int NScrollXToScrollX()
	{
		// Unity's Mathf.Round sends exact halves to the even integer, so a scroll of 2.5 gives 2
		// and 3.5 gives 4.
		return (int) Mathf.Round(m_scroll);
	}

	public void StartGoto()
	{
		// State 0 hands scrolling back to player following in UpdateScroll.
		m_gotoState = 0;
	}

	public void StartGotoScene(int x, bool leftSide)
	{
		m_gotoState = 1; // Scene goto
		m_gotoFarbackScroll = 0f;
		// The ease starts from the current rounded scroll. Its target comes from TeamXtoScrollX
		// and is stored in m_gotoScrollSpeed.
		m_gotoScroll = NScrollXToScrollX();
		m_gotoScrollSpeed = TeamXtoScrollX(x, leftSide);
	}

	/// <summary>
	/// UpdateScroll calls this every frame in state 2. If the target equals the current scroll the
	/// goto ends. If the player's target moves, the ease restarts from the current scroll, and if
	/// it doesn't, progress keeps running.
	/// </summary>
	public void UpdateGotoPlayer()
	{
		Player player = G.m_game.GetPlayer();
		if (player != null && player.m_sceneObj != null && player.m_scrolling) {
			int scrollTo = XtoScrollX(player.m_sceneObj.GetX(), true);

			if (scrollTo == NScrollXToScrollX()) {
				m_gotoState = 0; // Disable goto
				return;
			} else if ((m_gotoState != 2) || (scrollTo != m_gotoScrollSpeed)) {
				m_gotoState = 2; // Player goto
				m_gotoFarbackScroll = 0f;
				m_gotoScroll = NScrollXToScrollX();
				m_gotoScrollSpeed = scrollTo;
			}
		}
	}

	/// <summary>
	/// With leftSide the view starts at x, otherwise the view ends at x. The result is clamped to
	/// [0, scene right - view width]. Example: width 640, origin 0, view 320 and x 500 give 180, or
	/// 320 with leftSide.
	/// </summary>
	public int TeamXtoScrollX(int x, bool leftSide)
	{
		// Find start boundary of view
		if (x < 0) {
			x = 0;
		} else if (x > m_width)
			x = m_width;
		int tx0 = NXtoOX(x, false);
		int tx2 = NXtoOX(m_width, false);

		// Find end boundary of view
		int tx1 = tx0;
		if (!leftSide)
			tx1 -= G.m_rcView.width;

		if (tx1 < 0) {
			tx1 = 0;
		} else if (tx1 > (tx2 - G.m_rcView.width))
			tx1 = tx2 - G.m_rcView.width;

		return tx1;
	}

	/// <summary>
	/// Without a spawn field the player is centred: with x 400, origin 0 and view 320 the result is
	/// 240, clamped to [0, cx].
	/// </summary>
	public int XtoScrollX(int x, bool useField)
	{
		int sx = NXtoOX(x, false);
		int cx = NXtoOX(m_width, false) - G.m_rcView.width;

		int scrollTo = 0;
		// The window is one m_rcScene.width wide, centred on the spawn tile. If the player's
		// extent pokes out, the centre shifts by the overhang. Example: index 10 gives 168 and a
		// window of 8..328. Offset 2 at x 400 reaches 432, so 168 + 104 = 272, minus 160 gives
		// 112.
		if (useField && m_playerSpawnIndex != -1) {
			int ax_t = (m_playerSpawnIndex * 16) + 8; // Center of tile
			int ax_l = ax_t - m_rcScene.width / 2;
			int ax_r = ax_t + m_rcScene.width / 2;
			int bx_l = x - (m_playerSpawnOffset * 16);
			int bx_r = x + (m_playerSpawnOffset * 16);
			if (bx_l < ax_l) {
				scrollTo = ax_t - (ax_l - bx_l);
			} else if (bx_r > ax_r) {
				scrollTo = ax_t + (bx_r - ax_r);
			} else {
				scrollTo = ax_t;
			}
			scrollTo = NXtoOX(scrollTo, false);
			scrollTo -= G.m_rcView.width / 2;
		} else {
			scrollTo = sx - (G.m_rcView.width / 2);
		}

		// Make sure we are in bounds
		if (scrollTo < 0) {
			scrollTo = 0;
		} else if (scrollTo > cx) {
			scrollTo = cx;
		}

		return scrollTo;
	}

	public bool IsSceneObjOffScreen(int x, int width)
	{
		// True when x starts beyond m_rcScene.Right() or x + width ends left of 0.
		return ((x > m_rcScene.Right()) || ((x + width) < 0));
	}

	#endregion

	#region Check Events

	/// <summary>
	/// Runs the script of every type 24 event, whatever its parameters, and reports whether any
	/// existed.
	/// </summary>
	public bool CheckGravity()
	{
		bool found = false;

		for (int n = 0; n < m_userEvents.Length; n++) {
			if (m_userEvents[n].m_type == 24) {
				m_userEvents[n].m_script.Run();
				found = true;
			}
		}

		return found;
	}

	// Return TRUE if the Player can move to a new cell
	// FALSE if he is blocked.
	public bool CheckBlocked(int xDoc, int yDoc)
	{
		// Defaults to not blocked. For each type 19 event for this scene, an empty param2 covers
		// the whole scene, and "x0,y0,x1,y1" is a half-open area: "0,0,5,3" covers x 0–4 and y
		// 0–2. A script result of 0 means free. The last matching event decides.
		bool result = true;

		for (int n = 0; n < m_userEvents.Length; n++) {
			if (m_userEvents[n].m_type == 19) {
				if (G.Compare(m_userEvents[n].m_param1, m_uid) == 0) {
					if (m_userEvents[n].m_param2 == "") {
						result = m_userEvents[n].m_script.Run() == 0;
					} else {
						string[] areaAry = m_userEvents[n].m_param2.Split(new char[] { ',' });
						// A param2 that doesn't split into exactly four parts is ignored.
						if (areaAry.Length == 4) {
							if (xDoc >= G.ToInt(areaAry[0]) && xDoc < G.ToInt(areaAry[2]) &&
								yDoc >= G.ToInt(areaAry[1]) && yDoc < G.ToInt(areaAry[3])) {
								result = m_userEvents[n].m_script.Run() == 0;
							}
						}
					}
				}
			}
		}

		return result;
	}

	public void CheckLabelClick(SceneLabel label)
	{
		CheckEvent(3, label.m_name, "", false, false, null);
	}

	public void CheckMagnifyClick(Obj obj, SceneLabel label)
	{
		// When no scene handler matches, wildcards included, the player's type 7 handler is tried
		// with "*" as the second parameter.
		if (!CheckEvent(7, obj.m_uid, label.m_name, false, false, null)) {
			// Secondary event
			Player player = G.m_game.GetPlayer();
			if (player != null)
				player.CheckEvent(7, obj.m_uid, "*", false, false);
		}
	}

	public void CheckDoorOpen(SceneDoor door)
	{
		// Door open, door close and multi-touch use event types 4, 5 and 13, with the wildcard
		// fallback enabled.
		CheckEvent(4, door.m_name, "");
	}

	public void CheckDoorClose(SceneDoor door)
	{
		CheckEvent(5, door.m_name, "");
	}

	public void CheckMultiTouch(Obj obj, string name)
	{
		CheckEvent(13, obj.m_uid, name);
	}

	/// <summary>
	/// Matching happens in passes: exact, then swapped (type 6 with twice), then (param1, "*"),
	/// then ("*", "*"). The wildcard passes run only if nothing matched and alreadyFound is false.
	/// Every handler matching within a pass runs. result is reset to "0", and the last non-zero
	/// script result overwrites it.
	/// </summary>
	public bool CheckEvent(int type, string param1, string param2, bool alreadyFound = false, bool twice = false, Variable result = null)
	{
		if (result != null)
			result.m_value = "0";

		bool found = false;
		for (int n = 0; n < m_userEvents.Length; n++) {
			if (m_userEvents[n].m_type != type)
				continue;

			// A match stops the wildcard passes even when its script returns 0.
			if ((G.Compare(m_userEvents[n].m_param1, param1) == 0) &&
				(G.Compare(m_userEvents[n].m_param2, param2) == 0)) {
				found = true;
				int resultValue = m_userEvents[n].m_script.Run();
				if (result != null) {
					if (resultValue != 0)
						result.m_value = resultValue.ToString();
				}
			}
		}

		// Also search with the parameters swapped
		if (twice && type == 6) {
			for (int n = 0; n < m_userEvents.Length; n++) {
				if (m_userEvents[n].m_type != type)
					continue;

				if ((G.Compare(m_userEvents[n].m_param1, param2) == 0) &&
					(G.Compare(m_userEvents[n].m_param2, param1) == 0)) {
					found = true;
					int resultValue = m_userEvents[n].m_script.Run();
					if (result != null) {
						if (resultValue != 0)
							result.m_value = resultValue.ToString();
					}
				}
			}
		}

		// If we haven't found the result yet, search using wild cards for various combinations
		// Unless alreadyFound was TRUE, which means we have already skipped this
		if (!found && !alreadyFound) {
			for (int n = 0; n < m_userEvents.Length; n++) {
				if (m_userEvents[n].m_type != type)
					continue;

				if ((G.Compare(m_userEvents[n].m_param1, param1) == 0) &&
					(m_userEvents[n].m_param2 == "*")) {
					found = true;
					int resultValue = m_userEvents[n].m_script.Run();
					if (result != null) {
						if (resultValue != 0)
							result.m_value = resultValue.ToString();
					}
				}
			}

			if (!found) {
				for (int n = 0; n < m_userEvents.Length; n++) {
					if (m_userEvents[n].m_type != type)
						continue;

					if ((m_userEvents[n].m_param1 == "*") &&
						(m_userEvents[n].m_param2 == "*")) {
						found = true;
						int resultValue = m_userEvents[n].m_script.Run();
						if (result != null) {
							if (resultValue != 0)
								result.m_value = resultValue.ToString();
						}
					}
				}
			}
		}

		return found;
	}

	#endregion

	/// <summary>
	/// Binary search within the first count entries. Example: Zs [10,20,30] with a new Z of 25
	/// narrows to left 2, and 25 &lt; 30 returns 2. An equal Z returns the index of whichever equal
	/// entry the search lands on.
	/// </summary>
	public int GetArrayCount(SceneObj sceneObj, int count)
	{
		int typeIdx = (int) sceneObj.m_placement;

		int left = 0;
		int right = count;

		// Binary search for the insertion point by map Y center, so objects lower on screen sort
		// later and are drawn on top. Objects with m_isHero use a bottom of 100000, which pushes
		// them to the end of the list.
		while ((right - left) > 0) {
			int middle = ((right + left) / 2);

			int sceneObjBottom;
			if (m_placements[typeIdx][middle].m_isHero)
				sceneObjBottom = 100000;
			else
				sceneObjBottom = m_placements[typeIdx][middle].GetZ();

			int newBottom = sceneObj.GetZ();
			if (newBottom == sceneObjBottom)
				return middle;
			else if (newBottom < sceneObjBottom)
				right = middle;
			else
				left = middle + 1;
		}

		// Reached after the loop, where left equals right. The final compare places the object
		// before or after the entry at left.
		if (left >= count)
			return count;

		int finalSceneObjBottom;
		if (m_placements[typeIdx][left].m_isHero)
			finalSceneObjBottom = 100000;
		else
			finalSceneObjBottom = m_placements[typeIdx][left].GetZ();

		if (sceneObj.GetZ() < finalSceneObjBottom)
			return left;

		return left + 1;
	}

	/// <summary>
	/// Rebuilds every placement list from m_objs on each call by insertion sort. Later entries
	/// shift one slot right before each insert, overwriting the list's old contents.
	/// </summary>
	public void UpdatePlacement()
	{
		int[] placementCounts = new int[m_placements.Length];
		for (int n = 0; n < placementCounts.Length; n++)
			placementCounts[n] = 0;

		for (int n = 0; n < m_objs.Length; n++) {
			SceneObj sceneObj = m_objs[n];
			int type = (int) sceneObj.m_placement;

			int arrayCount = placementCounts[type];
			int placeOffset = GetArrayCount(sceneObj, arrayCount);
			if (placeOffset != arrayCount) {
				// Shift AFTER position
				for (int n2 = arrayCount; n2 > placeOffset; n2--) {
					m_placements[type][n2] = m_placements[type][n2 - 1];
				}
			}

			m_placements[type][placeOffset] = sceneObj;
			// Records the index the object takes at the moment it is inserted.
			m_placements[type][placeOffset].m_placementOffset = placeOffset;

			placementCounts[type]++;
		}
	}

	public void HandleMazeScroll()
	{
		Player player = G.m_game.GetPlayer();
		if (player == null || player.m_sceneObj == null)
			return;

		// The target zoom is the player's GetScaleZ at its current Y.
		float zoom = player.m_sceneObj.GetScaleZ(player.m_sceneObj.GetY());

		// Eases m_zoom toward the target by 0.05 × G.m_game.m_speed per call without overshooting.
		// Example: with m_speed 1, 1.0 reaches 1.2 in four steps. Otherwise the zoom snaps, and
		// m_gotoZoom becomes non-zero so later calls can ease.
		if (m_gotoZoom != 0.0f && player.m_smoothScrolling) {
			float speed = (0.05f * G.m_game.m_speed);
			m_gotoZoom = zoom;
			if (Mathf.Abs(m_gotoZoom - m_zoom) < 0.0001f)  {
				m_zoom = m_gotoZoom;
			} else if (m_zoom < m_gotoZoom) {
				m_zoom += speed;
				if (m_zoom > m_gotoZoom) {
					m_zoom = m_gotoZoom;
				}
			} else {
				m_zoom -= speed;
				if (m_zoom < m_gotoZoom) {
					m_zoom = m_gotoZoom;
				}
			}
		} else {
			m_zoom = zoom;
			m_gotoZoom = zoom;
		}

		// At exactly 1 the offsets are cleared and the zoom rectangle is left untouched.
		if (m_zoom == 1.0f) {
			m_gotoZoom = 1.0f;
			m_zoomX = 0;
			m_zoomY = 0;
			return;
		}

		UpdateZoomForRects();
	}

	public void UpdateZoomForRects()
	{
		// Example of the centred branch: a 320×240 view at zoom 1.5 becomes 480×360, the offsets
		// are 80 and 60, and m_rcZoom.x is the view x minus 80.
		Rectangle rcView = G.m_rcView;

		// Update zoom rect
		float zoomWidth = rcView.width * m_zoom;
		float zoomHeight = rcView.height * m_zoom;
		m_rcZoom.width = Mathf.FloorToInt(zoomWidth);
		m_rcZoom.height = Mathf.FloorToInt(zoomHeight);

		// Update zoom X and Y to offset camera on player.
		Player player = G.m_game.GetPlayer();
		if (player != null && player.m_scrolling && player.m_sceneObj != null && player.m_sceneObj.m_placing) {
			// Zeroing first keeps OXtoVX from applying the previous frame's offset to the player
			// position.
			m_zoomX = 0;
			m_zoomY = 0;
			int mx = OXtoVX(player.m_sceneObj.GetX());
			int my = OYtoVY(player.m_sceneObj.GetY());
			Point viewCenter = rcView.Center();
			m_zoomX = mx - viewCenter.x;
			m_zoomY = my - viewCenter.y;
			// Clamps the offset to [0, zoomed size - view size]. The mx test is the upper bound
			// written in terms of the player position, assuming the centre is half the view width.
			if (m_zoomX < 0) {
				m_zoomX = 0;
			} else if (mx > (m_rcZoom.width - viewCenter.x)) {
				m_zoomX = m_rcZoom.width - rcView.width;
			}
			if (m_zoomY < 0) {
				m_zoomY = 0;
			} else if (my > (m_rcZoom.height - viewCenter.y)) {
				m_zoomY = m_rcZoom.height - rcView.height;
			}
			m_rcZoom.x = rcView.x - m_zoomX;
			m_rcZoom.y = rcView.y - m_zoomY;
		} else {
			m_zoomX = (int) Mathf.Floor((zoomWidth - rcView.width) * 0.5f);
			m_zoomY = (int) Mathf.Floor((zoomHeight - rcView.height) * 0.5f);
			m_rcZoom.x = rcView.x - m_zoomX;
			m_rcZoom.y = rcView.y - m_zoomY;
		}
	}

	public void UpdateScroll()
	{
		// Nothing scrolls when the scene fits the view or the player doesn't drive scrolling.
		if (!m_hasScrolling)
			return;

		Player player = G.m_game.GetPlayer();
		if (player == null || player.m_sceneObj == null || !player.m_scrolling)
			return;

		switch (m_gotoState) {
		case -1:
			m_gotoState = 0; // Disable second portion of goto.
			m_scroll = XtoScrollX(
				player.m_sceneObj.GetX(),
				true);
			break;
		case 0: // Scroll in Maze by Player position
			if (player.m_smoothScrolling) {
				// Speed blends the player's X and Y speeds by the |sin| and |cos| shares of its
				// rotation, times scale and 0.7. At rotation 0, s is 0 and c is 1, so only
				// m_speedY counts. The scroll then moves toward the target without overshooting.
				float s = Mathf.Abs(Mathf.Sin(player.m_sceneObj.m_rotation));
				float c = Mathf.Abs(Mathf.Cos(player.m_sceneObj.m_rotation));
				float w = s + c;
				float sw = s / w;
				float cw = c / w;
				float perSecondSpeed = ((player.m_sceneObj.m_speedX * sw) +
										(player.m_sceneObj.m_speedY * cw)) * player.m_sceneObj.m_scale * 0.7f;
				float scrollTo = XtoScrollX(player.m_sceneObj.GetX(), true);
				if (m_scroll < scrollTo) {
					m_scroll += (perSecondSpeed * G.m_game.m_speed);
					if (m_scroll > scrollTo) {
						m_scroll = scrollTo;
					}
				} else {
					m_scroll -= (perSecondSpeed * G.m_game.m_speed);
					if (m_scroll < scrollTo) {
						m_scroll = scrollTo;
					}
				}
			} else {
				m_scroll = XtoScrollX(
					player.m_sceneObj.GetX(),
					true);
			}
			break;
		// Eases from m_gotoScroll to m_gotoScrollSpeed through G.LerpInt. Unlike state 2, it
		// doesn't return to state 0 on completion.
		case 1: // Scrolling to a completely new scene, not towards the Hero or an Event
			m_gotoFarbackScroll += G.m_game.m_speed;
			if (m_gotoFarbackScroll > 1.0f)
				m_gotoFarbackScroll = 1.0f;
			m_scroll = G.LerpInt(Mathf.Sin(m_gotoFarbackScroll * ((float) Math.PI / 2.0f)), m_gotoScroll, m_gotoScrollSpeed);
			break;
		case 2: // Scroll towards new Event Player position
			// May switch to state 0 or restart the ease. The lines after it still run this frame.
			UpdateGotoPlayer();
			m_gotoFarbackScroll += G.m_game.m_speed;
			if (m_gotoFarbackScroll > 1.0f)
				m_gotoFarbackScroll = 1.0f;
			m_scroll = G.LerpInt(Mathf.Sin(m_gotoFarbackScroll * ((float) Math.PI / 2.0f)), m_gotoScroll, m_gotoScrollSpeed);
			if (m_gotoFarbackScroll == 1.0f)
				m_gotoState = 0;
			break;
		}
	}

	public void UpdateGotoZoom()
	{
		if (!m_gotoStart)
			return;

		m_gotoCounter += G.m_game.m_speed;
		// A non-positive duration gives 1 at once. Scroll and zoom are set from the endpoints by
		// this factor, not accumulated.
		float value = (m_gotoZoomLoop <= 0.0f) ? 1.0f : G.Clamp(m_gotoCounter / m_gotoZoomLoop);
		value = G.GetScale(value, 0f, 1.0f, true, true);

		m_scroll = m_gotoScrollFrom + ((m_gotoScrollTo - m_gotoScrollFrom) * value);
		m_zoom = m_gotoZoomFrom + ((m_gotoZoomTo - m_gotoZoomFrom) * value);
		UpdateZoomForRects();

		// The stop condition requires exactly 1.0f, and the named goal advances only if it has a
		// selected state.
		if (value == 1.0f && m_gotoNextScene != "") {
			m_gotoStart = false;
			Goal goal = GetGoal(m_gotoNextScene);
			if (goal != null) {
				if (goal.m_selectedStateIndex != -1)
					goal.NextState();
			}
		}
	}

	public void Update()
	{
		if (m_gotoStart) {
			UpdateGotoZoom();
		} else {
			UpdateScroll();
			HandleMazeScroll();
		}

		// Due delays are collected first and run after the walk, so scripts they trigger can
		// change m_gotoGoals without disturbing the loop.
		List<Delay> toRun = null;

		for (int d = 0; d < m_gotoGoals.Count; d++) {
			m_gotoGoals[d].m_elapsed += G.m_game.m_speed;
			if (m_gotoGoals[d].m_elapsed >= m_gotoGoals[d].m_duration) {
				if (toRun == null)
					toRun = new List<Delay>();
				toRun.Add(m_gotoGoals[d]);
				m_gotoGoals.RemoveAt(d);
				--d;
			}
		}

		if (toRun != null) {
			for (int d = 0; d < toRun.Count; d++) {
				switch (toRun[d].m_type) {
				case Delay.EVENT:
					CheckEvent(20, toRun[d].m_name, "");
					break;
				case Delay.GOAL:
					Goal goal = GetGoal(toRun[d].m_name);
					if (goal != null) {
						if (goal.m_selectedStateIndex != -1) {
							// A goal delay applies only if the goal is still in its m_fromState,
							// so a delay queued before the goal moved on is dropped.
							if (goal.m_selectedStateIndex == toRun[d].m_fromState)
								goal.ChangeState(toRun[d].m_toState);
						}
					}
					break;
				}
			}
			toRun = null;
		}

		for (int n = 0; n < m_labels.Length; n++)
			m_labels[n].Update();
		for (int n = 0; n < m_doors.Length; n++)
			m_doors[n].Update();
		for (int n = 0; n < m_objs.Length; n++)
			m_objs[n].Update();

		m_sceneObjDark.Update();
		for (int n = 0; n < m_objs.Length; n++)
			m_objs[n].CheckFinalMove();
		// Re-sorting after moves and CheckFinalMove lets Draw and hit tests see this frame's Z
		// order.
		UpdatePlacement();

		if (m_hideOtherObjects)
			CheckEvent(16, m_uid, "");
	}

	public void Draw()
	{
		Rectangle rect = m_rcAll;
		int startX = rect.x;
		int maxWidth = m_rcAll.width - m_rcScene.width;
		// The scroll fraction of the full range. It is 1 when the scene doesn't scroll, so
		// m_scroll / 0 never happens.
		float currentPercent = (maxWidth == 0) ? 1.0f : m_scroll / maxWidth;

		// Farback
		for (int n = 1; n >= 0; n--) {
			if (m_farbacks[n] != null && m_farbacks[n].IsVisible()) {
				Rectangle rcFarback = rect;
				rcFarback.height = m_rcScene.height;
				// Each farback is scaled to scene height, keeping its aspect. Example: 200×100 at
				// height 240 becomes 480 wide.
				rcFarback.width = (int) ((m_farbacks[n].m_width / (float) m_farbacks[n].m_height) * rcFarback.height);
				// With a ratio of 0, the layer travels its whole extra width over the scroll
				// range, so its right edge meets the scene's at full scroll. Otherwise it moves by
				// m_scroll times the ratio.
				if (m_farbacks[n].m_scrollRatio == 0.0f) {
					rcFarback.x = startX - (int) ((rcFarback.width - m_rcScene.width) * currentPercent);
				} else {
					rcFarback.x = startX - (int) Mathf.Round(m_scroll * m_farbacks[n].m_scrollRatio);
				}

				// Tiles the layer rightward until it passes m_rcAll.Right(), skipping tiles
				// outside the scene.
				while (rcFarback.x < m_rcAll.Right()) {
					if (!IsSceneObjOffScreen(rcFarback.x, rcFarback.width))
						G.m_graphics.DrawSprite(m_farbacks[n], rcFarback, G.m_game.GetFx((FXO) ((int) FXO.SCENE_FARBACK + n)), 1.0f);

					rcFarback.x += rcFarback.width;
				}
			}
			DrawPlacement((n == 1) ? PLACEMENT.FAR_BACK2 : PLACEMENT.FAR_BACK1);
		}
		// The back layer and the masks below use the full scene rectangle, offset by the rounded
		// scroll.
		rect.x = startX - NScrollXToScrollX();

		// LayerBack
		if (m_layerBack.IsVisible() && !IsSceneObjOffScreen(rect.x, rect.width)) {
			G.m_graphics.DrawSprite(m_layerBack, rect, G.m_game.GetFx(FXO.BACK), 1.0f);
		}
		G.m_graphics.DrawEffect(FXO.SCENE_BACK);
		DrawPlacement(PLACEMENT.BACK);
		G.m_graphics.DrawEffect(FXO.SCENE_OBJECT);

		// Masks
		for (int n = 3; n >= 0; n--) {
			if (m_masks[n] != null && m_masks[n].IsVisible()) {
				// Real-time opacity additions
				float opacity = m_gotoMaskOpacityToValues[n];
				// Elapsed time grows up to the duration. A fade-in ends at full opacity, and a
				// fade-out hides the mask once opacity reaches 0.
				if (m_gotoMaskOpacityCounters[n] != 0.0f) {
					m_gotoMaskOpacityCounterSpeeds[n] += G.m_game.m_speed;
					if (m_gotoMaskOpacityCounterSpeeds[n] >= m_gotoMaskOpacityAdditions[n])
						m_gotoMaskOpacityCounterSpeeds[n] = m_gotoMaskOpacityAdditions[n];

					if (m_gotoMaskOpacityCounters[n] > 0.0f) {
						opacity = m_gotoMaskOpacityCounterSpeeds[n] / m_gotoMaskOpacityAdditions[n];
						if (opacity >= 1.0f)
							m_gotoMaskOpacityCounters[n] = 0.0f;
					} else {
						opacity = 1.0f - (m_gotoMaskOpacityCounterSpeeds[n] / m_gotoMaskOpacityAdditions[n]);
						if (opacity <= 0.0f) {
							m_gotoMaskOpacityCounters[n] = 0.0f;
							m_masks[n].Show(false);
						}
					}
					opacity = G.GetScale(G.Clamp(opacity), 0f, 1.0f, true, true);
				}

				rect = m_rcAll;
				rect.height = m_rcScene.height;
				rect.width = (int) ((m_masks[n].m_width / (float) m_masks[n].m_height) * rect.height);
				if (m_masks[n].m_scrollRatio == 0.0f) {
					rect.x = startX - (int) ((rect.width - m_rcScene.width) * currentPercent);
				} else {
					rect.x = startX - (int) Mathf.Round(m_scroll * m_masks[n].m_scrollRatio);
				}

				float finalOpacity = 1.0f;
				// Masks with a min/max opacity range pulse, with (cos(time × m_speedOpacity) + 1)
				// / 2 passed to G.Interpolate. That pulse multiplies the fade opacity.
				if (m_masks[n].m_minOpacity != 1.0f || m_masks[n].m_maxOpacity != 1.0f) {
					finalOpacity = G.Interpolate(((Mathf.Cos(G.m_game.m_time * m_masks[n].m_speedOpacity) + 1) * 0.5f), m_masks[n].m_minOpacity, m_masks[n].m_maxOpacity);
				}
				float masksOpacity = opacity * finalOpacity;
				while(rect.x < m_rcAll.Right()) {
					if (!IsSceneObjOffScreen(rect.x, rect.width)) {
						FXO renderState = (FXO) ((int) FXO.SCENE_MASK0 + n);
						G.m_graphics.DrawSprite(m_masks[n], rect, G.m_game.GetFx(renderState), masksOpacity);
					}
					rect.x += rect.width;
				}
			}
			switch (n) {
			case 0: DrawPlacement(PLACEMENT.MA); break;
			case 1: DrawPlacement(PLACEMENT.MB); break;
			case 2: DrawPlacement(PLACEMENT.MC); break;
			case 3: DrawPlacement(PLACEMENT.MD); break;
			}
		}
		G.m_graphics.DrawEffect(FXO.SCENE_MASK);

		// Labels
		for (int n = 0; n < m_labels.Length; n++) {
			if (!m_labels[n].m_fixed)
				m_labels[n].Draw();
		}

		// The texture returned by G.SetRenderTarget is drawn into m_rcZoom through
		// m_frameMaterial, whose texture is cleared again afterwards. Hero objects and fixed
		// labels are painted after this step.
		if (m_zoom != 1.0f) {
			RenderTexture target = G.SetRenderTarget(G.GetTransfer(false));
			G.m_frameMaterial.mainTexture = target;
			G.m_graphics.DrawMaterial(G.m_frameMaterial, m_rcZoom, 1.0f, BLEND.DEFAULT);
			G.m_frameMaterial.mainTexture = null;
			G.ReleaseTransfer(target);
		}

		for (int n = 0; n < m_heroObjs.Length; n++) {
			m_heroObjs[n].Paint();
		}

		// Labels drawn on top
		for (int n = 0; n < m_labels.Length; n++) {
			if (m_labels[n].m_fixed)
				m_labels[n].Draw();
		}

		// Black out areas that would otherwise not be black due to Zoom
		if (m_rcScene.x > 0) {
			int wDiv3 = G.m_rcView.width - ((int) (m_rcScene.width * m_zoom));
			int wDiv3Left = wDiv3 / 2;
			int wDiv3Right = wDiv3 / 2 + (wDiv3 % 2);

			G.m_graphics.DrawMaterial(G.m_colorMaterial, new Rectangle(0, 0, wDiv3Left, G.m_rcView.height), 1.0f, BLEND.DEFAULT);
			G.m_graphics.DrawMaterial(G.m_colorMaterial, new Rectangle(G.m_rcView.width - wDiv3Right, 0, wDiv3Right, G.m_rcView.height), 1.0f, BLEND.DEFAULT);
		}
	}

	public void DrawPlacement(PLACEMENT placement)
	{
		List<SceneObj> sceneObjs = m_placements[(int) placement];
		if (sceneObjs != null) {
			for (int n = 0; n < sceneObjs.Count; n++) {
				// Hero objects are skipped here, because Draw paints m_heroObjs separately.
				if (!sceneObjs[n].m_isHero)
					sceneObjs[n].Paint();
			}
		}
	}

	/// <summary>
	/// Forwards to every object in the placement lists and to m_sceneObjDark. Null lists are
	/// skipped.
	/// </summary>
	public void MegaFixHeroLayers()
	{
		for (int i = 0; i < m_placements.Length; i++) {
			List<SceneObj> objs = m_placements[i];
			if (objs != null) {
				for (int n = 0; n < objs.Count; n++) {
					objs[n].MegaFixHeroLayers();
				}
			}
		}

		m_sceneObjDark.MegaFixHeroLayers();
	}
}
