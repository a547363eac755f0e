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
    public string m_uid = "";

    /**
     * Points to an array of user events
     */
    [NonSerialized]
    public UserEvent[] m_userEvents = null;

    /**
     * Avatar image
     */
    [NonSerialized]
    public Sprite m_icon = null;

    /**
     * The object equiped, the player will take the shape of this object
     */
    [NonSerialized]
    public Obj m_obj = null;

    /**
     * Items the player carries
     */
    [NonSerialized]
    public List<Obj> m_items = new List<Obj>();

    /**
     * The scene object of the player's object in the current scene
     */
    [NonSerialized]
    public SceneObj m_sceneObj;

    /**
     * View scrolling offset, scoped by first item index in requirement
     */
    [NonSerialized]
    public int m_inventoryScroll = 0;

    /**
     * Enables the NPC's router
     */
    [NonSerialized]
    public bool m_showRoute;

    /**
     * The color of router line
     */
    [NonSerialized]
    public Color m_routeColor;

    /**
     * The map's scroll state to follow
     */
    [NonSerialized]
    public bool m_scrolling;

    /**
     * Smooth scrolling state
     */
    [NonSerialized]
    public bool m_smoothScrolling;

    /**
     * Scroll state restored on reset
     */
    public bool m_defaultScrolling = true;

    /**
     * Smooth scrolling state restored on reset
     */
    public bool m_defaultSmoothScrolling = true;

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
    public int m_meshIndex = 0;

    [NonSerialized]
    public Mesh[] m_meshes = new Mesh[2];

    /**
     * Router's vertice array
     */
    [NonSerialized]
    public Vector3[] m_vertices;
    /**
     * Router's uv's array
     */
    [NonSerialized]
    public Vector2[] m_uvs;
    /**
     * Router's triangle array
     */
    [NonSerialized]
    public int[] m_triangles;

    /**
     * Reset a NPC
     */
    public void Reset()
    {
        // Clears the view scrolling offset, so the first carried item is shown in the first slot
        // again.
        Deinit();
        m_sceneObj = null;
        for (int i = 0; i < m_items.Count; i++)
        {
            // Each carried item's sprite is released before the list is emptied, unless dumped.
            Sprite sprite = m_items[i].GetIcon();
            if (sprite != null && !m_dump)
            {
                sprite.Deinit();
            }
        }
        m_items.Clear();
        m_obj = null;
        // Scroll and smooth flags go back to their reset values in m_defaultScrolling and m_defaultSmoothScrolling, not to false.
        m_scrolling = m_defaultScrolling;
        m_smoothScrolling = m_defaultSmoothScrolling;
        m_lastScene = null;
        // -1 means no last tile position is known.
        m_lastX1K = -1;
        m_lastY1K = -1;
    }

    /**
     * Save player info to json
     */
    public void SaveJson(JsonObj json)
    {
        json.AddString("uid", m_uid);
        json.AddBool("scroll", m_scrolling);
        json.AddBool("smooth", m_smoothScrolling);
        // An empty string is written when nothing is equipped or no last scene is set.
        json.AddString("obj", m_obj == null ? "" : m_obj.m_uid);
        json.AddString("lastScene", m_lastScene == null ? "" : m_lastScene.m_uid);
        json.AddInt("lastX1K", m_lastX1K);
        json.AddInt("lastY1K", m_lastY1K);
        JsonArray items = json.AddArray("items");
        for (int i = 0; i < m_items.Count; i++)
        {
            items.AddString(m_items[i].m_uid);
        }
    }

    /// <summary>
    /// Reads in a fixed order: scroll, smooth, equipped id, item count, item ids, last scene id, x,
    /// y. The writer must use the same order. Items are appended to the current list, not replacing
    /// it.
    /// </summary>
    public void LoadState(Asset asset)
    {
        m_scrolling = asset.ReadBool();
        m_smoothScrolling = asset.ReadBool();
        m_obj = G.m_game.GetObj(asset.ReadString());
        int objInHandCount = asset.ReadInt();
        for (int i = 0; i < objInHandCount; i++)
        {
            // Ids that resolve to null, and items already held, are dropped by AddItem.
            AddItem(G.m_game.GetObj(asset.ReadString()), -1);
        }

        m_lastScene = G.m_game.FindScene(asset.ReadString());
        m_lastX1K = asset.ReadInt();
        m_lastY1K = asset.ReadInt();
    }

    /**
     * Load player info from json
     */
    public void LoadJson(JsonObj json)
    {
        m_scrolling = json.GetBool("scroll");
        m_smoothScrolling = json.GetBool("smooth");
        m_obj = G.m_game.GetObj(json.GetString("obj"));
        m_lastScene = G.m_game.FindScene(json.GetString("lastScene"));
        m_lastX1K = json.GetInt("lastX1K");
        m_lastY1K = json.GetInt("lastY1K");
        // The items array is optional. When it is missing, the carried list is left as it is.
        JsonArray itemsNode = json.GetArray("items", false);
        if (itemsNode != null)
        {
            for (int i = 0; i < itemsNode.Count(); i++)
            {
                AddItem(G.m_game.GetObj(itemsNode.GetString(i)), -1);
            }
        }
    }

    public void Init()
    {
        m_meshes[0] = new Mesh();
        m_meshes[1] = new Mesh();
    }

    /**
     * Reset the view scrolling offset
     */
    public void Deinit()
    {
        m_inventoryScroll = 0;
    }

    /**
     * Return true if the player is the PC
     */
    public bool IsPlayerCharacter()
    {
        // The player character is told apart from non-player characters only by an empty id.
        return m_uid == "";
    }

    /**
     * Add item under the player
     */
    public void AddItem(Obj obj, int index = -1)
    {
        // Null and already-held objects are ignored, so the list never holds duplicates. An index
        // of -1 appends. Any other index goes to List.Insert, which throws outside 0..Count.
        if (obj != null && m_items.IndexOf(obj) == -1)
        {
            if (index == -1)
            {
                m_items.Add(obj);
            }
            else
            {
                m_items.Insert(index, obj);
            }

            if (!m_dump)
            {
                // The asset is opened for each added item and closed once the item's sprite has
                // loaded from it.
                Asset asset = G.GetAsset(G.m_graphicsFile, false);
                if (asset != null)
                {
                    Sprite sprite = obj.GetIcon();
                    if (sprite != null)
                    {
                        sprite.Init(asset);
                    }
                    asset.Close();
                }
            }
        }
    }

    /**
     * Remove item from the player's items
     */
    public void RemoveItem(Obj obj)
    {
        int index = m_items.IndexOf(obj);
        if (index != -1)
        {
            m_items.RemoveAt(index);
            // Removing an item can leave the offset past the end, so it is clamped again.
            ClampInventoryScroll();
            if (!m_dump)
            {
                Sprite sprite = obj.GetIcon();
                if (sprite != null)
                {
                    sprite.Deinit();
                }
            }
        }
    }

    /**
     * Return true if the obj is in player's hand
     */
    public bool HasItem(Obj obj)
    {
        return obj != null && m_items.IndexOf(obj) != -1;
    }

    /**
     * Get the index of the obj in player's hand
     */
    public int GetItemIndex(Obj obj)
    {
        if (obj != null)
        {
            return m_items.IndexOf(obj);
        }
        return -1;
    }

    /**
     * Keep the inventory scroll within the items
     */
    public void ClampInventoryScroll()
    {
        if (m_inventoryScroll < 0)
        {
            m_inventoryScroll = 0;
            return;
        }
        // Example: with 5 slots and 8 items, n is -3, so an offset above 3 becomes 3. With 5 slots
        // and 3 items, n is 2 and the offset becomes 0.
        int n = G.m_game.m_inventorySlotCount - m_items.Count;
        if (n >= 0)
        {
            m_inventoryScroll = 0;
            return;
        }
        if (m_inventoryScroll > -n)
        {
            m_inventoryScroll = m_items.Count - G.m_game.m_inventorySlotCount;
            return;
        }
    }

    /**
     * Return the object at the position in requirement
     */
    public Obj HitTestItem(int xView, int yView)
    {
        if (!G.m_game.m_inventoryOpen && !G.m_game.m_showInventory)
        {
            return null;
        }
        if (!G.m_rcView.Contains(xView, yView))
        {
            return null;
        }
        // Slot i shows item m_inventoryScroll + i. Its screen rectangle is m_rcSlots[m_firstItemSlot + i], matching the drawing
        // in Draw.
        int m = m_inventoryScroll;
        for (int i = 0; i < G.m_game.m_inventorySlotCount && m < m_items.Count; i++, m++)
        {
            Rectangle rectangle = G.m_game.m_rcSlots[G.m_game.m_firstItemSlot + i];
            if (rectangle.Contains(xView, yView))
            {
                return m_items[m];
            }
        }
        return null;
    }

    /**
     * Returns the NPC's router, if it exists
     */
    public Router GetRouter()
    {
        if (!m_showRoute)
        {
            return null;
        }
        if (m_sceneObj == null)
        {
            return null;
        }
        if (m_sceneObj.m_sheets == null)
        {
            return null;
        }
        // m_sheetIndex selects the current sheet, so it must index within m_sheets.
        if (m_sceneObj.m_sheets.Length == 0 || m_sceneObj.m_sheetIndex >= m_sceneObj.m_sheets.Length)
        {
            return null;
        }
        Sheet sheet = m_sceneObj.m_sheets[m_sceneObj.m_sheetIndex];
        if (sheet == null)
        {
            return null;
        }
        return sheet.m_secondaryRouter;
    }

    /**
     * Find NPC's router and stop it
     */
    public void ClearRoute()
    {
        Router router = GetRouter();
        if (router != null)
        {
            router.ClearPath();
        }
    }

    /**
     * Mark timer event finished
     */
    public bool CheckGravity()
    {
        bool result = false;
        // m_userEvents must be set before this is called. A null array throws here.
        for (int i = 0; i < m_userEvents.Length; i++)
        {
            if (m_userEvents[i].m_type == 24)
            {
                m_userEvents[i].m_script.Run();
                result = true;
            }
        }
        return result;
    }

    /**
     * Mark "being x at scene y" is fulfilled
     */
    public bool CheckTask(string name, string value)
    {
        bool result = false;
        for (int i = 0; i < m_userEvents.Length; i++)
        {
            if (m_userEvents[i].m_type == 25 && m_userEvents[i].m_param1 == name && m_userEvents[i].m_param2 == value)
            {
                m_userEvents[i].m_script.Run();
                result = true;
            }
        }
        return result;
    }

    /**
     * Mark the user events matching the type and params, falling back to "*" wildcards
     */
    public bool CheckEvent(int type, string param1, string param2, bool alreadyFound = false,
        bool twice = false)
    {
        // Matching goes by tiers. Exact params come first. For type 6 with twice, params are also
        // matched swapped. Only if nothing matched and alreadyFound is false is param1 with a "*"
        // second tried. After that, "*" for both. Each later tier runs only when the earlier ones
        // matched nothing.
        bool result = false;
        for (int i = 0; i < m_userEvents.Length; i++)
        {
            if (m_userEvents[i].m_type == type && m_userEvents[i].m_param1 == param1 && m_userEvents[i].m_param2 == param2)
            {
                result = true;
                m_userEvents[i].m_script.Run();
            }
        }
        if (twice && type == 6)
        {
            for (int i = 0; i < m_userEvents.Length; i++)
            {
                if (m_userEvents[i].m_type == type && m_userEvents[i].m_param1 == param2 && m_userEvents[i].m_param2 == param1)
                {
                    result = true;
                    m_userEvents[i].m_script.Run();
                }
            }
        }
        if (!result && !alreadyFound)
        {
            for (int i = 0; i < m_userEvents.Length; i++)
            {
                if (m_userEvents[i].m_type == type && m_userEvents[i].m_param1 == param1 && m_userEvents[i].m_param2 == "*")
                {
                    result = true;
                    m_userEvents[i].m_script.Run();
                }
            }
            if (!result)
            {
                for (int i = 0; i < m_userEvents.Length; i++)
                {
                    if (m_userEvents[i].m_type == type && m_userEvents[i].m_param1 == "*" && m_userEvents[i].m_param2 == "*")
                    {
                        result = true;
                        m_userEvents[i].m_script.Run();
                    }
                }
            }
        }
        return result;
    }

    public void Draw()
    {
        int index;
        if (G.m_game.CanShowRoute())
        {
            Router router = GetRouter();
            if (router != null && router.m_path.Count > 0)
            {
                // m_path is a flat list of tile x,y pairs. When m_started is set, the first two points (4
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
                    // Tiles are 16 pixels. Only x is shifted by the value from GetScene().NScrollXToScrollX().
                    // Adding 7 puts the line near the middle of the tile.
                    int MX = x1 * 16 - G.m_game.GetScene().NScrollXToScrollX();
                    int MY = y1 * 16;
                    int NX = x2 * 16 - G.m_game.GetScene().NScrollXToScrollX();
                    int NY = y2 * 16;
                    if ((x1 != 0 || y1 != 0) && (x2 != 0 || y2 != 0) && (Mathf.Abs(x1 - x2) > 1 || Mathf.Abs(y1 - y2) > 1))
                    {
                        G.m_graphics.DrawLine(MX + 7, MY + 7, NX + 7, NY + 7, m_routeColor, 3);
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

                // The two meshes are used in turn. m_meshIndex flips after every draw, so the next call
                // rebuilds the other mesh.
                m_meshes[m_meshIndex].Clear(false);
                m_vertices = new Vector3[MAX_STEP_COUNT * 4];
                m_uvs = new Vector2[MAX_STEP_COUNT * 4];
                m_triangles = new int[MAX_STEP_COUNT * 6];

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
                        float vx = (SX / w * 2 - 1) * ratio;
                        float vy = SY / h * 2 - 1;

                        m_vertices[v].x = vx;
                        m_vertices[v].y = -vy;

                        m_vertices[v + 1].x = vx + size2;
                        m_vertices[v + 1].y = -vy;

                        m_vertices[v + 2].x = vx + size2;
                        m_vertices[v + 2].y = -(vy + size1);

                        m_vertices[v + 3].x = vx;
                        m_vertices[v + 3].y = -(vy + size1);

                        m_vertices[v + 0].z = 0;
                        m_vertices[v + 1].z = 0;
                        m_vertices[v + 2].z = 0;
                        m_vertices[v + 3].z = 0;

                        // Each quad covers the whole texture. v = 1 is on the top edge.
                        m_uvs[v + 0].x = 0; m_uvs[v + 0].y = 1;
                        m_uvs[v + 1].x = 1; m_uvs[v + 1].y = 1;
                        m_uvs[v + 2].x = 1; m_uvs[v + 2].y = 0;
                        m_uvs[v + 3].x = 0; m_uvs[v + 3].y = 0;

                        // The quad is split into triangles (0,1,2) and (2,3,0).
                        m_triangles[t + 0] = v + 0;
                        m_triangles[t + 1] = v + 1;
                        m_triangles[t + 2] = v + 2;
                        m_triangles[t + 3] = v + 2;
                        m_triangles[t + 4] = v + 3;
                        m_triangles[t + 5] = v + 0;

                        STEP_COUNT++;
                    }

                    STEP = STEP + 2;
                }

                Material material = G.m_game.m_routeMarker == null ? G.m_colorMaterial : G.m_game.m_routeMarker.m_material;
                m_meshes[m_meshIndex].vertices = m_vertices;
                m_meshes[m_meshIndex].uv = m_uvs;
                m_meshes[m_meshIndex].triangles = m_triangles;

                if (m_meshes[m_meshIndex] != null)
                {
                    G.m_graphics.ResetMatrix();
                    G.m_graphics.DrawMesh(m_meshes[m_meshIndex], material, 1, BLEND.DEFAULT);
                }

                m_meshIndex = 1 - m_meshIndex;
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
            // Uses the same window of items and slots as the hit test in HitTestItem.
            int m = m_inventoryScroll;
            for (int i = 0; i < G.m_game.m_inventorySlotCount && m < m_items.Count; i++, m++)
            {
                Obj obj = m_items[m];
                if (obj == null)
                {
                    continue;
                }
                Sprite sprite = obj.GetIcon();
                if (sprite != null && sprite.m_material != null)
                {
                    G.m_graphics.DrawMaterial(sprite.m_material, G.m_game.m_rcSlots[G.m_game.m_firstItemSlot + i], 1, BLEND.DEFAULT);
                }
            }
        }
        // Portraits start at slot m_firstPortraitSlot. The index advances for every other entry, null ones
        // included, so each keeps its own slot.
        index = G.m_game.m_firstPortraitSlot;
        for (int i = 0; i < G.m_game.m_playerList.Length; i++)
        {
            Player t = G.m_game.m_playerList[i];
            if (t == this)
            {
                continue;
            }
            if (t != null && t.m_icon != null && t.m_icon.m_material != null)
            {
                G.m_graphics.DrawMaterial(t.m_icon.m_material, G.m_game.m_rcSlots[index], 1, BLEND.DEFAULT);
            }
            index++;
        }
    }
}
