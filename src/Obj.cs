using UnityEngine;
using movpkm;
using Generic;

public class Obj {

    // =====================================================
    // FIELD
    // =====================================================
    public string _0;
    public string _468;
    public Obj _469;
    public bool _470;

    public int _471;
    public int _472;
    public int _473;
    public int _474;
    public int _475;
    public int _476;

    public bool _477;
    public float _478 = 0.02f;
    public int _479 = 8;
    public bool _480;
    public float _481 = 0.1f;
    public bool _482;
    public Color[] _139;
    public bool _483;
    public Color _484;
    public bool _485;
    public Term _486;
    public bool _487;
    public bool _488;
    public int _489;
    public Sprite[] _490 = new Sprite[4];
    public Sprite[] _491;
    public Anim[] _492;
    public SubObj[] _493;
    public UserEvent[] _494;
    public bool _495;
    public bool _496;
    // Scene.HitTestSceneObj: only sub-object regions take clicks / the bounding rectangle takes
    // clicks without the frame's mask or mesh test.
    public bool m_editMegaSupported;
    public bool m_ignoreTransparentPixels;

    // ---------------------------------------------------
    // Set
    // ---------------------------------------------------
    public void Reset() {
        // Null scenes skip the early branch of __76, so every sprite and mask is freed.
        __76(null, null);
        _489 = 0;
        _486.m_sub = 0;
        _496 = false;
    }
    
    public void __45(JsonObj json) {
        // uid is written but __47 does not read it back.
        json.AddString("uid", _0);
        json.AddInt("icon", _489);
        json.AddInt("sub", _486.m_sub);
        json.AddBool("killed", _496);
    }
    
    public void __46(Asset asset) {
        // Reads sub and then killed, in the order the stream holds them.
        _486.m_sub = asset.ReadByte();
        _496 = asset.ReadBool();
    }
    
    public void __47(JsonObj json) {
        _489 = json.GetInt("icon");
        _486.m_sub = json.GetInt("sub");
        _496 = json.GetBool("killed");
    }

    public void __75(Asset asset, Scene scene) {
        // Killed objects load nothing.
        if (_496) {
            return;
        }

        // Once loaded, only sprites bound to the current scene are reloaded.
        if (_495) {
            if (_469 == null) {
                for(int a=0; a<_491.Length; a++) {
                    if (_491[a] != null) {
                        if (_491[a]._732 == PACKGROUP.SCN && _491[a]._733 == scene.m_uid) {
                            _491[a].__75(asset);
                        }
                    }
                }
                return;
            }
        } else {
            // Only objects whose _469 is null load their own sprites and masks.
            if (_469 == null) {
                for(int a=0; a<_491.Length; a++) {
                    if (_491[a] != null) {
                        if (_491[a]._732 == PACKGROUP.NONE || (_491[a]._732 == PACKGROUP.SCN && _491[a]._733 == scene.m_uid)) {
                            _491[a].__75(asset);
                        }
                    }
                }
            }
            if (_469 == null) {
                for(int a=0; a<_492.Length; a++) {
                    for(int b=0; b<_492[a]._504.Length; b++) {
                        for(int c=0; c<_492[a]._504[b].__379(); c++) {
                            // Masks flagged _509 are skipped here and when freeing.
                            if (_492[a]._504[b]._506[c]._510 != null && !_492[a]._504[b]._506[c]._509) {
                                _492[a]._504[b]._506[c]._510.__75(asset);
                            }
                        }
                    }
                }
            }
            // Set even when _469 is non-null and nothing was loaded.
            _495 = true;
        }
    }

	public void __76(Scene scene, Scene nextScene) {
        // If nextScene.__237 returns non-null for a live object, only the sprites bound to the
        // leaving scene are freed. _495 stays set, so the next __75 reloads only scene-bound
        // sprites.
        if (!_496 && nextScene != null && nextScene.GetSceneObj(this) != null) {
            if (_469 == null) {
                for(int a=0; a<_491.Length; a++) {
                    if (_491[a] != null) {
                        if (_491[a]._732 == PACKGROUP.SCN && _491[a]._733 == scene.m_uid) {
                            _491[a].__76();
                        }
                    }
                }
            }
            return;
        }

        if (_469 == null) {
            for(int a=0; a<_491.Length; a++) {
                if (_491[a] != null) {
                    _491[a].__76();
                }
            }
        }
        if (_469 == null) {
            for(int a=0; a<_492.Length; a++) {
                for(int b=0; b<_492[a]._504.Length; b++) {
                    for(int c=0; c<_492[a]._504[b].__379(); c++) {
                        if (_492[a]._504[b]._506[c]._510 != null && !_492[a]._504[b]._506[c]._509) {
                            _492[a]._504[b]._506[c]._510.__76();
                        }
                    }
                }
            }
        }

        // Cleared so the next __75 does a full load.
        _495 = false;
    }

    // ---------------------------------------------------
    // Get
    // ---------------------------------------------------
    public SubObj __371(string name) {
        // An empty name returns null without scanning. Otherwise the first match wins.
        if (name == "") {
            return null;
        }
        for(int a=0; a<_493.Length; a++) {
            if (G.Compare(_493[a]._358, name) == 0) {
                return _493[a];
            }
        }
        return null;
    }

	public Anim __372(string name) {
        if (name == "") {
            return null;
        }
        for(int a=0; a<_492.Length; a++) {
            if (G.Compare(_492[a]._358, name) == 0) {
                return _492[a];
            }
        }
        return null;
    }

	public Player __250() {
        for(int a=0; a<G.m_game.m_players.Length; a++) {
            for(int b=0; b<G.m_game.m_players[a]._59.Count; b++) {
                // The object casts force a reference comparison, bypassing any overloaded ==.
                if ((object)G.m_game.m_players[a]._59[b] == (object)this) {
                    return G.m_game.m_players[a];
                }
            }
        }
        return null;
    }

    public Sprite __373() {
        // _489 must stay within _490's bounds, four slots by default, and __47 sets it unchecked.
        return _490[_489];
    }

	public bool __374(int type, string param1, string param2, bool alreadyFound = false, bool twice = false) {
        bool isRaised = false;
        // Every event matching type, param1 and param2 exactly fires, not only the first.
        for(int a=0; a<_494.Length; a++) {
            if (_494[a].m_type == type && _494[a].m_param1 == param1 && _494[a].m_param2 == param2) {
                isRaised = true;
                _494[a].m_script.__487();
            }
        }
        // Type 6 with twice also fires events with the params swapped. If param1 equals param2,
        // the same events fire again.
        if (twice && type == 6) {
            for(int a=0; a<_494.Length; a++) {
                if (_494[a].m_type == type && _494[a].m_param1 == param2 && _494[a].m_param2 == param1) {
                    isRaised = true;
                    _494[a].m_script.__487();
                }
            }
        }
        // Wildcard fallbacks run only if nothing fired and alreadyFound is false.
        if (!isRaised && !alreadyFound) {
            for(int a=0; a<_494.Length; a++) {
                if (_494[a].m_type == type && _494[a].m_param1 == param1 && _494[a].m_param2 == "*") {
                    isRaised = true;
                    _494[a].m_script.__487();
                }
            }
            // The full wildcard runs only when no param1 wildcard fired.
            if (!isRaised) {
                for(int a=0; a<_494.Length; a++) {
                    if (_494[a].m_type == type && _494[a].m_param1 == "*" && _494[a].m_param2 == "*") {
                        isRaised = true;
                        _494[a].m_script.__487();
                    }
                }
            }
        }

        return isRaised;
    }
}
