using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/**
 * All players, including PC and NPC
 */
public class Player
{
    /**
     * When true, item sprites are not loaded or released
     */
    public bool m_dump = false;

    /**
     * Id of the player, if this is for player, this is set to "", otherwise it is set to NPC's id
     */
    public string _0 = "";

    /**
     * Points to an array of user events
     */
    [NonSerialized]
    public UserEvent[] _494 = null;

    /**
     * Avatar image
     */
    [NonSerialized]
    public Sprite _489 = null;

    /**
     * The object equiped, the player will take the shape of this object
     */
    [NonSerialized]
    public Obj _497 = null;

    /**
     * Items under the player
     */
    [NonSerialized]
    public List<Obj> _59 = new List<Obj>();

    /**
     * If the player is NPC and contains a animation, then the player will use its regions
     */
    [NonSerialized]
    public SceneObj _523;

    /**
     * View scrolling offset, scoped by first item index in requirement
     */
    [NonSerialized]
    public int _443 = 0;

    /**
     * Enables the NPC's router
     */
    [NonSerialized]
    public bool _519;

    /**
     * The color of router line
     */
    [NonSerialized]
    public Color _520;

    /**
     * The map's scroll state to follow
     */
    [NonSerialized]
    public bool _521;

    /**
     * Smooth scrolling state
     */
    [NonSerialized]
    public bool _522;

    /**
     * Scroll state restored on reset
     */
    public bool _517 = true;

    /**
     * Smooth scrolling state restored on reset
     */
    public bool _518 = true;

    /**
     * Last scene of the player
     */
    [NonSerialized]
    public Scene m_lastScene;

    /**
     * x tile position (*1000)
     */
    [NonSerialized]
    public int m_lastX1K = -1;
    /**
     * y tile position (*1000)
     */
    [NonSerialized]
    public int m_lastY1K = -1;

    [NonSerialized]
    public int _524 = 0;

    [NonSerialized]
    public Mesh[] _525 = new Mesh[2];

    /**
     * Router's vertice array
     */
    [NonSerialized]
    public Vector3[] _362;
    /**
     * Router's uv's array
     */
    [NonSerialized]
    public Vector2[] _363;
    /**
     * Router's triangle array
     */
    [NonSerialized]
    public int[] _365;

    /**
     * Reset a NPC
     */
    public void Reset()
    {
        // Clears the view scrolling offset, so the first carried item is shown in the first slot
        // again.
        __76();
        _523 = null;
        for (int i = 0; i < _59.Count; i++)
        {
            // Each carried item's sprite is released before the list is emptied, unless dumped.
            Sprite sprite = _59[i].__373();
            if (sprite != null && !m_dump)
            {
                sprite.__76();
            }
        }
        _59.Clear();
        _497 = null;
        // Scroll and smooth flags go back to their reset values in _517 and _518, not to false.
        _521 = _517;
        _522 = _518;
        m_lastScene = null;
        // -1 means no last tile position is known.
        m_lastX1K = -1;
        m_lastY1K = -1;
    }

    /**
     * Save player info to json
     */
    public void __45(JsonObj json)
    {
        json.AddString("uid", _0);
        json.AddBool("scroll", _521);
        json.AddBool("smooth", _522);
        // An empty string is written when nothing is equipped or no last scene is set.
        json.AddString("obj", _497 == null ? "" : _497._0);
        json.AddString("lastScene", m_lastScene == null ? "" : m_lastScene.m_uid);
        json.AddInt("lastX1K", m_lastX1K);
        json.AddInt("lastY1K", m_lastY1K);
        JsonArray array = json.AddArray("items");
        for (int i = 0; i < _59.Count; i++)
        {
            array.AddString(_59[i]._0);
        }
    }

    /// <summary>
    /// Reads in a fixed order: scroll, smooth, equipped id, item count, item ids, last scene id, x,
    /// y. The writer must use the same order. Items are appended to the current list, not replacing
    /// it.
    /// </summary>
    public void __46(Asset asset)
    {
        _521 = asset.ReadBool();
        _522 = asset.ReadBool();
        _497 = G.m_game.GetObj(asset.ReadString());
        int objInHandCount = asset.ReadInt();
        for (int i = 0; i < objInHandCount; i++)
        {
            // Ids that resolve to null, and items already held, are dropped by __381.
            __381(G.m_game.GetObj(asset.ReadString()), -1);
        }

        m_lastScene = G.m_game.FindScene(asset.ReadString());
        m_lastX1K = asset.ReadInt();
        m_lastY1K = asset.ReadInt();
    }

    /**
     * Load player info from json
     */
    public void __47(JsonObj json)
    {
        _521 = json.GetBool("scroll");
        _522 = json.GetBool("smooth");
        _497 = G.m_game.GetObj(json.GetString("obj"));
        m_lastScene = G.m_game.FindScene(json.GetString("lastScene"));
        m_lastX1K = json.GetInt("lastX1K");
        m_lastY1K = json.GetInt("lastY1K");
        // The items array is optional. When it is missing, the carried list is left as it is.
        JsonArray itemsNode = json.GetArray("items", false);
        if (itemsNode != null)
        {
            for (int i = 0; i < itemsNode.Count(); i++)
            {
                __381(G.m_game.GetObj(itemsNode.GetString(i)), -1);
            }
        }
    }

    public void __75()
    {
        _525[0] = new Mesh();
        _525[1] = new Mesh();
    }

    /**
     * Reset the view scrolling offset
     */
    public void __76()
    {
        _443 = 0;
    }

    /**
     * Return true if the player is the PC
     */
    public bool __380()
    {
        // The player character is told apart from non-player characters only by an empty id.
        return _0 == "";
    }

    /**
     * Add item under the player
     */
    public void __381(Obj obj, int index = -1)
    {
        // Null and already-held objects are ignored, so the list never holds duplicates. An index
        // of -1 appends. Any other index goes to List.Insert, which throws outside 0..Count.
        if (obj != null && _59.IndexOf(obj) == -1)
        {
            if (index == -1)
            {
                _59.Add(obj);
            }
            else
            {
                _59.Insert(index, obj);
            }

            if (!m_dump)
            {
                // The asset is opened for each added item and closed once the item's sprite has
                // loaded from it.
                Asset asset = G.GetAsset(G.m_graphicsFile, false);
                if (asset != null)
                {
                    Sprite sprite = obj.__373();
                    if (sprite != null)
                    {
                        sprite.__75(asset);
                    }
                    asset.Close();
                }
            }
        }
    }

    /**
     * Remove item from player's under-hand requirements
     */
    public void __382(Obj obj)
    {
        int index = _59.IndexOf(obj);
        if (index != -1)
        {
            _59.RemoveAt(index);
            // Removing an item can leave the offset past the end, so it is clamped again.
            __385();
            if (!m_dump)
            {
                Sprite sprite = obj.__373();
                if (sprite != null)
                {
                    sprite.__76();
                }
            }
        }
    }

    /**
     * Return true if the obj is in player's hand
     */
    public bool __383(Obj obj)
    {
        return obj != null && _59.IndexOf(obj) != -1;
    }

    /**
     * Get the index of the obj in player's hand
     */
    public int __384(Obj obj)
    {
        if (obj != null)
        {
            return _59.IndexOf(obj);
        }
        return -1;
    }

    /**
     * Reset requirements' scroll
     */
    public void __385()
    {
        if (_443 < 0)
        {
            _443 = 0;
            return;
        }
        // Example: with 5 slots and 8 items, n is -3, so an offset above 3 becomes 3. With 5 slots
        // and 3 items, n is 2 and the offset becomes 0.
        int n = G.m_game.m_inventorySlotCount - _59.Count;
        if (n >= 0)
        {
            _443 = 0;
            return;
        }
        if (_443 > -n)
        {
            _443 = _59.Count - G.m_game.m_inventorySlotCount;
            return;
        }
    }

    /**
     * Return the object at the position in requirement
     */
    public Obj __386(int xView, int yView)
    {
        if (!G.m_game.m_inventoryOpen && !G.m_game.m_showInventory)
        {
            return null;
        }
        if (!G.m_rcView.Contains(xView, yView))
        {
            return null;
        }
        // Slot i shows item _443 + i. Its screen rectangle is _199[_204 + i], matching the drawing
        // in __44.
        int m = _443;
        for (int i = 0; i < G.m_game.m_inventorySlotCount && m < _59.Count; i++, m++)
        {
            Rectangle rectangle = G.m_game.m_rcSlots[G.m_game.m_firstItemSlot + i];
            if (rectangle.Contains(xView, yView))
            {
                return _59[m];
            }
        }
        return null;
    }

    /**
     * Returns the NPC's router, if it exists
     */
    public Router __252()
    {
        if (!_519)
        {
            return null;
        }
        if (_523 == null)
        {
            return null;
        }
        if (_523.m_sheets == null)
        {
            return null;
        }
        // _663 selects the current sheet, so it must index within _649.
        if (_523.m_sheets.Length == 0 || _523.m_sheetIndex >= _523.m_sheets.Length)
        {
            return null;
        }
        Sheet sheet = _523.m_sheets[_523.m_sheetIndex];
        if (sheet == null)
        {
            return null;
        }
        return sheet.m_secondaryRouter;
    }

    /**
     * Find NPC's router and stop it
     */
    public void __387()
    {
        Router router = __252();
        if (router != null)
        {
            router.ClearPath();
        }
    }

    /**
     * Mark timer event finished
     */
    public bool __388()
    {
        bool result = false;
        // _494 must be set before this is called. A null array throws here.
        for (int i = 0; i < _494.Length; i++)
        {
            if (_494[i].m_type == 24)
            {
                _494[i].m_script.__487();
                result = true;
            }
        }
        return result;
    }

    /**
     * Mark "being x at scene y" is fulfilled
     */
    public bool __389(string name, string value)
    {
        bool result = false;
        for (int i = 0; i < _494.Length; i++)
        {
            if (_494[i].m_type == 25 && _494[i].m_param1 == name && _494[i].m_param2 == value)
            {
                _494[i].m_script.__487();
                result = true;
            }
        }
        return result;
    }

    /**
     * Mark the user events matching the type and params, falling back to "*" wildcards
     */
    public bool __374(int type, string param1, string param2, bool alreadyFound = false,
        bool twice = false)
    {
        // Matching goes by tiers. Exact params come first. For type 6 with twice, params are also
        // matched swapped. Only if nothing matched and alreadyFound is false is param1 with a "*"
        // second tried. After that, "*" for both. Each later tier runs only when the earlier ones
        // matched nothing.
        bool result = false;
        for (int i = 0; i < _494.Length; i++)
        {
            if (_494[i].m_type == type && _494[i].m_param1 == param1 && _494[i].m_param2 == param2)
            {
                result = true;
                _494[i].m_script.__487();
            }
        }
        if (twice && type == 6)
        {
            for (int i = 0; i < _494.Length; i++)
            {
                if (_494[i].m_type == type && _494[i].m_param1 == param2 && _494[i].m_param2 == param1)
                {
                    result = true;
                    _494[i].m_script.__487();
                }
            }
        }
        if (!result && !alreadyFound)
        {
            for (int i = 0; i < _494.Length; i++)
            {
                if (_494[i].m_type == type && _494[i].m_param1 == param1 && _494[i].m_param2 == "*")
                {
                    result = true;
                    _494[i].m_script.__487();
                }
            }
            if (!result)
            {
                for (int i = 0; i < _494.Length; i++)
                {
                    if (_494[i].m_type == type && _494[i].m_param1 == "*" && _494[i].m_param2 == "*")
                    {
                        result = true;
                        _494[i].m_script.__487();
                    }
                }
            }
        }
        return result;
    }

    public void __44()
    {
        int index;
        if (G.m_game.CanShowRoute())
        {
            Router router = __252();
            if (router != null && router.m_path.Count > 0)
            {
                // _530 is a flat list of tile x,y pairs. When _538 is set, the first two points (4
                // ints) are skipped.
                int pre_step = router.m_started ? 4 : 0;
                G.m_colorMaterial.color = new Color(1, 1, 1);

                // Stopping at Count - 2 keeps i + 3 in range when the list length is even. A (0,0)
                // pair counts as no point. A line is drawn only between two points that are more
                // than one tile apart on either axis.
                for (int i = pre_step; i < router.m_path.Count - 2; i = i + 2)
                {
                    int x1 = router.m_path[i];
                    int y1 = router.m_path[i + 1];
                    int x2 = router.m_path[i + 2];
                    int y2 = router.m_path[i + 3];
                    // Tiles are 16 pixels. Only x is shifted by the value from __249().__424().
                    // Adding 7 puts the line near the middle of the tile.
                    int MX = x1 * 16 - G.m_game.GetScene().NScrollXToScrollX();
                    int MY = y1 * 16;
                    int NX = x2 * 16 - G.m_game.GetScene().NScrollXToScrollX();
                    int NY = y2 * 16;
                    if ((x1 != 0 || y1 != 0) && (x2 != 0 || y2 != 0) && (Mathf.Abs(x1 - x2) > 1 || Mathf.Abs(y1 - y2) > 1))
                    {
                        G.m_graphics.DrawLine(MX + 7, MY + 7, NX + 7, NY + 7, _520, 3);
                    }
                }

                float ratio = G.m_windowRatio;
                float w = G.m_rcView.width;
                float h = G.m_rcView.height;
                // One tile's size in -1..1 view units. Example: w = 320 gives 16/320*2 = 0.1, and
                // x is also scaled by the window ratio.
                float size2 = 16f / w * 2f * ratio;
                float size1 = 16f / h * 2f;

                // Estimate the capacity of data
                int MAX_STEP_COUNT = 0;
                // Counts the non-(0,0) points so each array is sized exactly: 4 vertices and 6
                // indices per point. This reads i + 1, so the list length must be even.
                for (int i = pre_step; i < router.m_path.Count; i = i + 2)
                {
                    if (router.m_path[i] == 0 && router.m_path[i + 1] == 0)
                    {
                        continue;
                    }
                    MAX_STEP_COUNT++;
                }

                // The two meshes are used in turn. _524 flips after every draw, so the next call
                // rebuilds the other mesh.
                _525[_524].Clear(false);
                _362 = new Vector3[MAX_STEP_COUNT * 4];
                _363 = new Vector2[MAX_STEP_COUNT * 4];
                _365 = new int[MAX_STEP_COUNT * 6];

                int STEP = pre_step;
                int STEP_COUNT = 0;
                while (STEP < router.m_path.Count)
                {
                    int MX = router.m_path[STEP];
                    int MY = router.m_path[STEP + 1];

                    if (MX != 0 || MY != 0)
                    {
                        int SX = MX * 16 - G.m_game.GetScene().NScrollXToScrollX();
                        int SY = MY * 16;

                        int v = STEP_COUNT * 4;
                        int t = STEP_COUNT * 6;

                        // Maps pixels to -1..1. Example: SX = 160 with w = 320 gives 0. y is
                        // negated because view y grows downward.
                        float vx = ((float)SX / w * 2 - 1) * ratio;
                        float vy = (float)SY / h * 2 - 1;

                        _362[v].x = vx;
                        _362[v].y = -vy;

                        _362[v + 1].x = vx + size2;
                        _362[v + 1].y = -vy;

                        _362[v + 2].x = vx + size2;
                        _362[v + 2].y = -(vy + size1);

                        _362[v + 3].x = vx;
                        _362[v + 3].y = -(vy + size1);

                        _362[v + 0].z = 0;
                        _362[v + 1].z = 0;
                        _362[v + 2].z = 0;
                        _362[v + 3].z = 0;

                        // Each quad covers the whole texture. v = 1 is on the top edge.
                        _363[v + 0].x = 0; _363[v + 0].y = 1;
                        _363[v + 1].x = 1; _363[v + 1].y = 1;
                        _363[v + 2].x = 1; _363[v + 2].y = 0;
                        _363[v + 3].x = 0; _363[v + 3].y = 0;

                        // The quad is split into triangles (0,1,2) and (2,3,0).
                        _365[t + 0] = v + 0;
                        _365[t + 1] = v + 1;
                        _365[t + 2] = v + 2;
                        _365[t + 3] = v + 2;
                        _365[t + 4] = v + 3;
                        _365[t + 5] = v + 0;

                        STEP_COUNT++;
                    }

                    STEP = STEP + 2;
                }

                Material material = G.m_game.m_routeMarker == null ? G.m_colorMaterial : G.m_game.m_routeMarker._62;
                _525[_524].vertices = _362;
                _525[_524].uv = _363;
                _525[_524].triangles = _365;

                if (_525[_524] != null)
                {
                    G.m_graphics.ResetMatrix();
                    G.m_graphics.DrawMesh(_525[_524], material, 1, BLEND.DEFAULT);
                }

                _524 = 1 - _524;
                // Restores the colour set to white above.
                G.m_colorMaterial.color = new Color(0, 0, 0);
            }
        }
        // do we need to draw items below the hands?
        if (!G.m_game.m_inventoryOpen && !G.m_game.m_showInventory)
        {
            return;
        }
        {
            // Uses the same window of items and slots as the hit test in __386.
            int m = _443;
            for (int i = 0; i < G.m_game.m_inventorySlotCount && m < _59.Count; i++, m++)
            {
                Obj obj = _59[m];
                if (obj == null)
                {
                    continue;
                }
                Sprite sprite = obj.__373();
                if (sprite != null && sprite._62 != null)
                {
                    G.m_graphics.DrawMaterial(sprite._62, G.m_game.m_rcSlots[G.m_game.m_firstItemSlot + i], 1, BLEND.DEFAULT);
                }
            }
        }
        // Portraits start at slot _206. The index advances for every other entry, null ones
        // included, so each keeps its own slot.
        index = G.m_game.m_firstPortraitSlot;
        for (int i = 0; i < G.m_game.m_playerList.Length; i++)
        {
            Player t = G.m_game.m_playerList[i];
            if (t == this)
            {
                continue;
            }
            if (t != null && t._489 != null && t._489._62 != null)
            {
                G.m_graphics.DrawMaterial(t._489._62, G.m_game.m_rcSlots[index], 1, BLEND.DEFAULT);
            }
            index++;
        }
    }
}
