/*
 * Represents a game object with sprites, animations, sub-objects and user events, plus the small
 * state that Reset, SaveJson, LoadJson and LoadState move: the icon, the title sub value and the
 * killed flag. Init and Deinit manage sprite and mask memory across scene changes. Only objects
 * without a parent do any loading, m_loaded decides between a full load and a reload of
 * scene-bound sprites, and Init skips killed objects. Deinit, when the next scene still holds the
 * object, frees only sprites tied to the leaving scene, so a later Init must pair with it.
 * CheckEvent runs user event scripts by exact matches first and then by wildcard matches.
 */
using UnityEngine;
using movpkm;
using System.Collections.Generic;

public class Obj {

    // =====================================================
    // FIELD
    // =====================================================
    public string m_uid;
    public string _468;
    public Obj m_parent;
    public bool m_isColorMesh;

    public int m_hotspotX;
    public int m_hotspotY;
    public int _473;
    public int _474;
    public int _475;
    public int _476;

    public bool m_hasTrail;
    /// <summary>
    /// Defaults when nothing else assigns them: trail interval 0.02 and length 8, turn step time
    /// 0.1.
    /// </summary>
    public float m_trailInterval = 0.02f;
    public int m_trailLength = 8;
    public bool m_turnInSteps;
    public float m_turnStepTime = 0.1f;
    public bool _482;
    public Color[] m_colors;
    public bool m_hidden;
    public Color m_textColor;
    public bool m_isNarrator;
    public Term m_title;
    public bool m_isDescription;
    public bool _488;
    public int m_icon;
    public Sprite[] m_icons = new Sprite[4];
    public Sprite[] m_sprites;
    public Anim[] m_anims;
    public SubObj[] m_subObjs;
    public UserEvent[] m_userEvents;
    /// <summary>
    /// Set by Init on its first run for a live object and cleared by each full Deinit; it picks
    /// between Init's full-load path and its reload path.
    /// </summary>
    public bool m_loaded;
    public bool m_killed;
    // Scene.HitTestSceneObj: only sub-object regions take clicks / the bounding rectangle takes
    // clicks without the frame's mask or mesh test.
    public bool m_editMegaSupported;
    public bool m_ignoreTransparentPixels;

    // ---------------------------------------------------
    // Set
    // ---------------------------------------------------
    public void Reset() {
        // Null scenes skip the early branch of Deinit, so every sprite and mask is freed.
        Deinit(null, null);
        // Restores the three values LoadJson reads to their starting state: icon 0, title sub 0,
        // not killed.
        m_icon = 0;
        m_title.m_sub = 0;
        m_killed = false;
    }
    
    public void SaveJson(JsonObj json) {
        // uid is written but LoadJson does not read it back.
        json.AddString("uid", m_uid);
        json.AddInt("icon", m_icon);
        json.AddInt("sub", m_title.m_sub);
        json.AddBool("killed", m_killed);
    }
    
    public void LoadState(Asset asset) {
        // Reads the title sub value as one byte, then the killed flag; the icon is not part of
        // this stream.
        m_title.m_sub = asset.ReadByte();
        m_killed = asset.ReadBool();
    }
    
    public void LoadJson(JsonObj json) {
        m_icon = json.GetInt("icon");
        m_title.m_sub = json.GetInt("sub");
        m_killed = json.GetBool("killed");
    }

    public void Init(Asset asset, Scene scene) {
        // A killed object loads nothing, whether or not it was loaded before.
        if (m_killed) {
            return;
        }

        // Already loaded: an object without a parent reloads only the sprites packed for this
        // scene, which the partial path of Deinit freed; a child object does nothing.
        if (m_loaded) {
            if (m_parent == null) {
                for(int a=0; a<m_sprites.Length; a++) {
                    if (m_sprites[a] != null) {
                        if (m_sprites[a].m_packGroup == PACKGROUP.SCN && m_sprites[a].m_sceneUid == scene.m_uid) {
                            m_sprites[a].Init(asset);
                        }
                    }
                }
                return;
            }
        } else {
            // Only objects whose m_parent is null load their own sprites and masks.
            if (m_parent == null) {
                for(int a=0; a<m_sprites.Length; a++) {
                    if (m_sprites[a] != null) {
                        // The first load takes sprites with no pack group and sprites packed for
                        // this scene; sprites of other groups or other scenes stay unloaded.
                        if (m_sprites[a].m_packGroup == PACKGROUP.NONE || (m_sprites[a].m_packGroup == PACKGROUP.SCN && m_sprites[a].m_sceneUid == scene.m_uid)) {
                            m_sprites[a].Init(asset);
                        }
                    }
                }
            }
            if (m_parent == null) {
                for(int a=0; a<m_anims.Length; a++) {
                    for(int b=0; b<m_anims[a].m_dirs.Length; b++) {
                        for(int c=0; c<m_anims[a].m_dirs[b].GetFrameCount(); c++) {
                            // Masks flagged m_skipMask are skipped here and when freeing.
                            if (m_anims[a].m_dirs[b].m_frames[c].m_mask != null && !m_anims[a].m_dirs[b].m_frames[c].m_skipMask) {
                                m_anims[a].m_dirs[b].m_frames[c].m_mask.Init(asset);
                            }
                        }
                    }
                }
            }
            // Set even when m_parent is non-null and nothing was loaded.
            m_loaded = true;
        }
    }

	public void Deinit(Scene scene, Scene nextScene) {
        // If nextScene.GetSceneObj returns non-null for a live object, only the sprites bound to the
        // leaving scene are freed. m_loaded stays set, so the next Init reloads only scene-bound
        // sprites.
        if (!m_killed && nextScene != null && nextScene.GetSceneObj(this) != null) {
            if (m_parent == null) {
                for(int a=0; a<m_sprites.Length; a++) {
                    if (m_sprites[a] != null) {
                        // scene must be non-null here, since its uid is compared.
                        if (m_sprites[a].m_packGroup == PACKGROUP.SCN && m_sprites[a].m_sceneUid == scene.m_uid) {
                            m_sprites[a].Deinit();
                        }
                    }
                }
            }
            return;
        }

        // Full release, reached when the object is killed, when nextScene is null, or when the
        // next scene lacks this object. Every sprite is freed whatever its pack group, and scene
        // is not read.
        if (m_parent == null) {
            for(int a=0; a<m_sprites.Length; a++) {
                if (m_sprites[a] != null) {
                    m_sprites[a].Deinit();
                }
            }
        }
        if (m_parent == null) {
            for(int a=0; a<m_anims.Length; a++) {
                for(int b=0; b<m_anims[a].m_dirs.Length; b++) {
                    for(int c=0; c<m_anims[a].m_dirs[b].GetFrameCount(); c++) {
                        if (m_anims[a].m_dirs[b].m_frames[c].m_mask != null && !m_anims[a].m_dirs[b].m_frames[c].m_skipMask) {
                            m_anims[a].m_dirs[b].m_frames[c].m_mask.Deinit();
                        }
                    }
                }
            }
        }

        // Cleared so the next Init does a full load.
        m_loaded = false;
    }

    // ---------------------------------------------------
    // Get
    // ---------------------------------------------------
    public SubObj FindSubObj(string name) {
        // An empty name returns null at once; otherwise the first sub-object whose name G.Compare
        // rates equal (0) is returned, or null if none matches.
        if (name == "") {
            return null;
        }
        for(int a=0; a<m_subObjs.Length; a++) {
            if (G.Compare(m_subObjs[a].m_name, name) == 0) {
                return m_subObjs[a];
            }
        }
        return null;
    }

	/// <summary>
	/// Same lookup as FindSubObj, over m_anims; the first match wins.
	/// </summary>
	public Anim FindAnim(string name) {
        if (name == "") {
            return null;
        }
        for(int a=0; a<m_anims.Length; a++) {
            if (G.Compare(m_anims[a].m_name, name) == 0) {
                return m_anims[a];
            }
        }
        return null;
    }

	/// <summary>
	/// Searches every player's item list for this exact instance and returns the first holder, or
	/// null if no player carries it.
	/// </summary>
	public Player GetPlayer() {
        for(int a=0; a<G.m_game.m_players.Length; a++) {
            for(int b=0; b<G.m_game.m_players[a].m_items.Count; b++) {
                if (G.m_game.m_players[a].m_items[b] == this) {
                    return G.m_game.m_players[a];
                }
            }
        }
        return null;
    }

    public Sprite GetIcon() {
        // m_icon must stay within m_icons's bounds, four slots by default, and LoadJson sets it unchecked.
        return m_icons[m_icon];
    }

	/// <summary>
	/// Runs every matching event script, not just the first, in up to four passes. The first pass
	/// matches type and params exactly. For type 6 with twice set, a second pass matches the params
	/// swapped. Only if nothing ran and alreadyFound is false, a third pass matches param1 with a
	/// "*" param2. If still nothing ran, a last pass matches both params as "*". Example: type 6,
	/// "A", "B", twice set: events with "A","B" and "B","A" both run, and the wildcard passes are
	/// skipped. Returns whether any script ran.
	/// </summary>
	public bool CheckEvent(int type, string param1, string param2, bool alreadyFound = false, bool twice = false) {
        bool isRaised = false;
        for(int a=0; a<m_userEvents.Length; a++) {
            if (m_userEvents[a].m_type == type && m_userEvents[a].m_param1 == param1 && m_userEvents[a].m_param2 == param2) {
                isRaised = true;
                m_userEvents[a].m_script.Run();
            }
        }
        if (twice && type == 6) {
            for(int a=0; a<m_userEvents.Length; a++) {
                if (m_userEvents[a].m_type == type && m_userEvents[a].m_param1 == param2 && m_userEvents[a].m_param2 == param1) {
                    isRaised = true;
                    m_userEvents[a].m_script.Run();
                }
            }
        }
        if (!isRaised && !alreadyFound) {
            for(int a=0; a<m_userEvents.Length; a++) {
                if (m_userEvents[a].m_type == type && m_userEvents[a].m_param1 == param1 && m_userEvents[a].m_param2 == "*") {
                    isRaised = true;
                    m_userEvents[a].m_script.Run();
                }
            }
            if (!isRaised) {
                for(int a=0; a<m_userEvents.Length; a++) {
                    if (m_userEvents[a].m_type == type && m_userEvents[a].m_param1 == "*" && m_userEvents[a].m_param2 == "*") {
                        isRaised = true;
                        m_userEvents[a].m_script.Run();
                    }
                }
            }
        }

        return isRaised;
    }
}
