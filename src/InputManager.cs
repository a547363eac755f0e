/*
 * Reads Unity mouse or touch input in Update, keeps press state across frames in its fields, and
 * maps the pointer from window pixels into view and scene coordinates that are copied into
 * G.m_game together with the cursor and held-item icon rectangles. A left click, touch release,
 * touch start, drag or second finger goes to OnAction, and a right press goes to OnAltAction.
 * OnAction checks open UI layers first, then the inventory strip, then labels, scene objects,
 * doors and the background. When a target has a walk cell, OnAction, CallUseEvent and
 * CallDetachEvent put the action in a Message and hand it with that cell to the player's
 * SceneObj.Touch; otherwise the action runs at once. UpdatePointerPath sends the pointer's target
 * cell to the router so a route preview follows the pointer.
 */
using UnityEngine;

/// <summary>
/// Turns Unity mouse and touch input into game actions once per frame and keeps the pointer in
/// three coordinate spaces: window pixels, view pixels (m_viewX/m_viewY) and scene coordinates
/// (m_x/m_y).
/// </summary>
public class InputManager
{
    /// <summary>
    /// Update sets these and the view coordinates to -65535 in touch mode when no finger is down.
    /// </summary>
    public int m_x = 0;
    public int m_y = 0;
    public int m_viewX = 0;
    public int m_viewY = 0;
    /// <summary>
    /// True while the primary button or first touch is held; m_isDownTime holds G.m_game.m_time
    /// from the press and is 0 once released.
    /// </summary>
    public bool m_isDown = false;
    public float m_isDownTime = 0;
    /// <summary>
    /// G.m_game.m_time of the last drag scroll over the inventory arrows, compared against 0.5 in
    /// OnAction.
    /// </summary>
    public float m_inventoryScrollTime = 0;

    /// <summary>
    /// Time at which a second finger first appeared. It returns to 0 whenever fewer than two
    /// touches remain, so each multi-finger touch raises isTouchSecond once.
    /// </summary>
    public float m_isSecondDownTime = 0;
    /// <summary>
    /// The right button is latched the same way as the left, with its own press time.
    /// </summary>
    public bool  m_isRightDown      = false;
    public float m_isRightDownTime  = 0;

    /// <summary>
    /// The local flags collect this frame's events, and the order of steps matters: input mode and
    /// press state come first, then pointer coordinates, then action dispatch, so the actions
    /// always see this frame's pointer.
    /// </summary>
    public void Update()
    {
        bool isTouchDown   = false;
        bool isTouchMove   = false;
        bool isTouchSecond = false;
        bool isDownMouse   = false;
        bool isUpMouse     = false;
        bool isKeyDown     = false;
        bool isMoved       = false;

        // In auto input mode the most recent device wins: a held mouse button switches to mouse
        // mode and any touch switches to touch mode.
        if (G.m_inputMode == G.m_autoInputMode)
        {
            if (G.m_touchMode)
            {
                if (Input.GetMouseButton(0) || Input.GetMouseButton(1)) G.m_touchMode = false;
            }
            else
            {
                if (Input.touchCount > 0) G.m_touchMode = true;
            }
        }

        if (!G.m_touchMode)
        {
            bool b = Input.GetMouseButton(0);
            // A press is latched in m_isDown and only released once the button is up and more than 0.1
            // of G.m_game.m_time has passed since the press, so a quick release is not read as a second
            // click.
            if (m_isDown)
            {
                if (!b && G.m_game.m_time - m_isDownTime > 0.1f)
                {
                    m_isDown = false;
                    m_isDownTime = 0;
                }
            }
            else
            {
                if (b)
                {
                    m_isDown = true;
                    m_isDownTime = G.m_game.m_time;
                    // The flag is set on the frame the left button goes down, so in mouse mode
                    // OnAction runs with every touch flag false and treats the click as a
                    // committing action.
                    isUpMouse = true;
                }
            }
            // In debug builds, holding Z or pressing X while a dialog with a speaker is open
            // raises isKeyDown, which later calls the speaker's SceneObj_AdjustFlagAndSpeed and
            // clears the dialog hover.
            if (G.m_game.m_debug && G.m_game.m_menuDialog.IsActive() && G.m_game.m_menuDialog.m_speaker != null && (Input.GetKey(KeyCode.Z) || Input.GetKeyDown(KeyCode.X)))
            {
                isKeyDown = true;
            }
        }
        else
        {
            // A touch with four or more fingers calls G.m_game.ShowMenu(false) and skips all other
            // handling for this frame.
            if (Input.touchCount >= 4)
            {
                G.m_game.ShowMenu(false);
                return;
            }

            // Three fingers do the same as the debug Z/X keys.
            if (G.m_game.m_debug && G.m_game.m_menuDialog.IsActive() && G.m_game.m_menuDialog.m_speaker != null && Input.touchCount == 3)
            {
                isKeyDown = true;
            }

            if (Input.touchCount > 1)
            {
                if (m_isSecondDownTime == 0)
                {
                    isTouchSecond = true;
                    m_isSecondDownTime = G.m_game.m_time;
                }
            }
            else
            {
                m_isSecondDownTime = 0;
            }

            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
                // Began, Moved and Stationary latch the press, keeping the first press time. Ended
                // releases it and raises isUpMouse so OnAction commits. Any other phase, such as
                // Canceled, releases without an action.
                switch (t.phase)
                {
                case TouchPhase.Began:
                    isTouchDown = true;
                    if (!m_isDown)
                    {
                        m_isDown = true;
                        m_isDownTime = G.m_game.m_time;
                    }
                    break;
                case TouchPhase.Moved:
                    isTouchMove = true;
                    if (!m_isDown)
                    {
                        m_isDown = true;
                        m_isDownTime = G.m_game.m_time;
                    }
                    break;
                case TouchPhase.Stationary:
                    if (!m_isDown)
                    {
                        m_isDown = true;
                        m_isDownTime = G.m_game.m_time;
                    }
                    break;
                case TouchPhase.Ended:
                    isUpMouse = true;
                    m_isDown = false;
                    m_isDownTime = 0;
                    break;
                default:
                    m_isDown = false;
                    m_isDownTime = 0;
                    break;
                }
            }
            else
            {
                m_isDown = false;
                m_isDownTime = 0;
            }
        }

        if (!G.m_touchMode)
        {
            // A new right press raises isDownMouse, which Update routes to OnAltAction only if no
            // primary event happened this frame.
            bool b = Input.GetMouseButton(1);
            if (m_isRightDown)
            {
                if (!b && G.m_game.m_time - m_isRightDownTime > 0.1f)
                {
                    m_isRightDown = false;
                    m_isRightDownTime = 0;
                }
            }
            else
            {
                if (b)
                {
                    m_isRightDown = true;
                    m_isRightDownTime = G.m_game.m_time;
                    isDownMouse = true;
                }
            }
        }

        // Update scene view position.
        Scene scene = G.m_game.GetScene();
        if (!G.m_touchMode)
        {
            // Subtracts the client rectangle's origin and scales by view size over client size.
            // For example, client x 100 and width 800 with view width 400 turns mouse x 500 into
            // (500-100)/800*400 = 200. Y is flipped because Unity's mouse origin is the
            // bottom-left.
            m_viewX = (int)((Input.mousePosition.x - G.m_rcClient.x) / G.m_rcClient.width * G.m_rcView.width);
            m_viewY = (int)((G.m_rcWindow.height - Input.mousePosition.y - G.m_rcClient.y) / G.m_rcClient.height * G.m_rcView.height);
            // Without a scene, scene coordinates simply equal view coordinates.
            if (scene == null) {
                m_x = m_viewX;
                m_y = m_viewY;
            }
            else {
                // Two scene conversions are applied in this order for each axis. isMoved is only
                // detected in mouse mode; in touch mode movement comes from isTouchMove.
                int sceneX = scene.NXtoOX(scene.VXtoOX(m_viewX), true),
                    sceneY = scene.NYtoOY(scene.VYtoOY(m_viewY));
                if (sceneX != m_x || sceneY != m_y) {
                    isMoved = true;
                }
                m_x = sceneX;
                m_y = sceneY;
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                Vector2 v = Input.GetTouch(0).position;
                m_viewX = (int)((v.x - G.m_rcClient.x) / G.m_rcClient.width  * G.m_rcView.width);
                m_viewY = (int)((G.m_rcWindow.height - v.y - G.m_rcClient.y) / G.m_rcClient.height * G.m_rcView.height);
                if (scene == null) {
                    m_x = m_viewX;
                    m_y = m_viewY;
                }
                else {
                    m_x = scene.NXtoOX(scene.VXtoOX(m_viewX), true);
                    m_y = scene.NYtoOY(scene.VYtoOY(m_viewY));
                }
            }
            else
            {
                // With no finger down there is no pointer, so every coordinate takes this value.
                m_viewX = m_viewY = m_x = m_y = -65535;
            }
        }
        G.m_game.m_pointerViewX = m_viewX;
        G.m_game.m_pointerViewY = m_viewY;
        G.m_game.m_pointerSceneX = m_x;
        G.m_game.m_pointerSceneY = m_y;
        // The cursor rectangle is centred on the pointer. For example, with m_iconWidth 32 at
        // m_viewX 100 it starts at x 84.
        G.m_game.m_cursor.Set(m_viewX - G.m_game.m_iconWidth / 2, m_viewY - G.m_game.m_iconHeight / 2, G.m_game.m_iconWidth, G.m_game.m_iconHeight);
        // Each non-null icon among the held item's four slots follows the cursor, which is how a
        // picked-up item is drawn under the pointer.
        if (G.m_game.m_heldObj != null)
        {
            for(int i=0; i<4; i++)
            {
                if (G.m_game.m_heldObj.m_icons[i] != null)
                {
                    G.m_game.m_heldObj.m_icons[i].Set(m_viewX - G.m_game.m_iconWidth / 2, m_viewY - G.m_game.m_iconHeight / 2, G.m_game.m_iconWidth, G.m_game.m_iconHeight);
                }
            }
        }

        // Update input.
        if (isUpMouse || isTouchDown || isTouchMove || isTouchSecond)
        {
            OnAction(isTouchDown, isTouchMove, isTouchSecond);
        }
        else if (isDownMouse)
        {
            OnAltAction();
        }
        // An open message box stops the debug key action and the route update.
        if (MessageBox.Instance.IsActive()) return;
        if (isKeyDown)
        {
            G.m_game.m_menuDialog.m_speaker.SceneObj_AdjustFlagAndSpeed();
            G.m_game.m_menuDialog.m_hover = -1;
        }

        // View event for scene objects.
        Router router = G.m_game.GetRouter();
        // The route preview is refreshed only when a router exists and the active player shows
        // routes and has a scene object.
        if (router != null)
        {
            Player pl = G.m_game.GetPlayer();
            if (pl != null && pl.m_showRoute && pl.m_sceneObj != null)
            {
                // m_viewX/m_viewY of -65535 from an empty touch frame are tested here like any
                // other point.
                bool inView = G.m_rcView.Contains(m_viewX, m_viewY);
                if (inView)
                {
                    // The pointer is sent for network play only on input or movement, when
                    // scene.m_gotoStart is set, or in the state checked below, which limits traffic when
                    // the pointer is idle.
                    if (isDownMouse || isUpMouse || isMoved || isTouchDown || isTouchMove)
                    {
                        UpdatePointerPath();
                        return;
                    }
                    else if(scene.m_gotoStart)
                    {
                        UpdatePointerPath();
                        return;
                    }
                    else if (pl.m_sceneObj.m_walking == 1 && !pl.m_sceneObj.SceneObj_IsReducingRot() && pl.m_sceneObj.m_turnStep == -1)
                    {
                        UpdatePointerPath();
                        return;
                    }
                }
                else
                {
                    // When the pointer leaves the view, the router is sent the ClearPath update
                    // instead of a position.
                    router.ClearPath();
                }
            }
        }
    }

    /// <summary>
    /// Sends the pointer position to the router in the local scene object's cell coordinates, with
    /// the object's m_posX to m_row values. It exits without sending if any prerequisite is missing or
    /// the pointer is outside the view.
    /// </summary>
    public void UpdatePointerPath()
    {
        Router router = G.m_game.GetRouter();
        if (router == null) return;
        Player pl = G.m_game.GetPlayer();
        if (pl == null || !pl.m_showRoute || pl.m_sceneObj == null) return;
        bool inView = G.m_rcView.Contains(m_viewX, m_viewY);
        if (!inView) return;

        // m_x/m_y must already hold this frame's scene position, so Update calls this only after
        // the coordinates are set.
        Point pt = new Point(m_x, m_y);
        // Converts the pointer position in place through m_scene before the cell lookup.
        pl.m_sceneObj.m_scene.OToN(ref pt);
        // No cell at the converted point means no target, so nothing is sent.
        SceneCell c = pl.m_sceneObj.GetSceneCellAt(pt.x, pt.y);
        if (c == null) return;
        // Sends the scene object's current position and cell together with the target cell's X and
        // Y.
        router.FindPath(pl.m_sceneObj.m_posX, pl.m_sceneObj.m_posY, pl.m_sceneObj.m_col, pl.m_sceneObj.m_row, c.GetX(), c.GetY());
    }

    /// <summary>
    /// Handles a click or tap. b is true for touch-start, touch-move or second-finger events, which
    /// only move highlights, while b false is a release or click that commits an action. Open UI
    /// layers are checked first, from the top down: message box, then m_cinematicPlayer, m_menu, m_menuDialog.
    /// </summary>
    private void OnAction(bool isTouchDown, bool isTouchMove, bool isTouchSecond)
    {
        // With isTouchMove and isTouchSecond both handled by early returns below, b later stays
        // true only for a touch start.
        bool b    = (isTouchDown || isTouchMove || isTouchSecond);
        Scene scene = G.m_game.GetScene();

        // While fading, every input is dropped, including message box clicks.
        if (G.m_game.IsFading) return;

        if (MessageBox.Instance.IsActive())
        {
            if (!b) MessageBox.Instance.Click(m_viewX, m_viewY);
            return;
        }
        else if (G.m_game.m_cinematicPlayer.IsActive())
        {
            // A cinematic ends only on a release, when the game is not locked and the cinematic's
            // m_flag is set; other input is swallowed.
            if (!b && !G.m_game.IsLocked() && G.m_game.m_cinematicPlayer.m_cinematic.m_flag)
                G.m_game.m_cinematicPlayer.Finish();
            return;
        }
        else
        {
            if (G.m_game.m_menu.IsActive())
            {
                if (!b) G.m_game.m_menu.Click(m_viewX, m_viewY);
                return;
            }
            if (G.m_game.m_menuDialog.IsActive())
            {
                if (!b) G.m_game.m_menuDialog.Click(m_viewX, m_viewY);
                return;
            }
        }
        if (scene == null) return;

        bool isMouseChecked = true;
        // The hover checks CheckGravity may switch the scene or player, so both are fetched again
        // afterwards and the method exits if either is gone.
        if (!b) {
            isMouseChecked = scene.CheckGravity();
            scene = G.m_game.GetScene();     if (scene == null) return;
        }
        Player pl = G.m_game.GetPlayer();     if (pl == null) return;
        // isMouseChecked starts true, so on a touch start or drag neither CheckGravity call runs.
        // The player's check runs only when the scene's check returns false.
        if (!isMouseChecked) {
            pl.CheckGravity();
            scene = G.m_game.GetScene();     pl = G.m_game.GetPlayer();
            if (scene == null || pl == null) return;
        }
        if (pl.m_sceneObj == null) return;
        SceneObj sceneObj = pl.m_sceneObj;

        // Check scene animation.
        if (!G.m_game.CanAct()) return;

        // A second finger only toggles m_inventoryOpen, and only while an item is held.
        if (isTouchSecond)
        {
            if (G.m_game.m_heldObj != null) G.m_game.m_inventoryOpen = !G.m_game.m_inventoryOpen;
            return;
        }

        // Check GUI.
        if (!G.m_game.m_inventoryLocked && !G.m_game.m_showInventory && m_viewY < G.m_rcViewUI.y + G.m_game.m_iconHeight && G.m_game.m_rcSlots[G.m_game.m_inventoryIconSlot].Contains(m_viewX, m_viewY))
        {
            if (!b)
            {
                G.m_game.m_inventoryOpen = !G.m_game.m_inventoryOpen;
            }
            else if (isTouchMove && G.m_game.m_heldObj != null)
            {
                G.m_game.m_inventoryOpen = false;
            }
            return;
        }
        // In touch mode, dragging over the up or down inventory buttons scrolls at most once every
        // 0.5 of G.m_game.m_time (timed by m_inventoryScrollTime), so a held drag does not scroll on every frame.
        if (G.m_touchMode && G.m_game.m_upSlot != -1)
        {
            if (isTouchMove && G.m_game.m_heldObj != null && G.m_game.IsInventoryActive())
            {
                // Only the bottom icon-height band of the UI rectangle counts. For example, with
                // m_time 3.2 and the last scroll at 2.9, 0.3 is not over 0.5, so nothing scrolls.
                if (m_viewY > G.m_rcViewUI.Bottom() - G.m_game.m_iconHeight && G.m_game.m_time - m_inventoryScrollTime > 0.5f)
                {
                    if (G.m_game.m_rcSlots[G.m_game.m_upSlot].Contains(m_viewX, m_viewY))
                    {
                        pl.m_inventoryScroll--;
                        pl.ClampInventoryScroll();
                        m_inventoryScrollTime = G.m_game.m_time;
                        return;
                    }
                    else if (G.m_game.m_rcSlots[G.m_game.m_downSlot].Contains(m_viewX, m_viewY))
                    {
                        pl.m_inventoryScroll++;
                        pl.ClampInventoryScroll();
                        m_inventoryScrollTime = G.m_game.m_time;
                        return;
                    }
                }
            }
        }

        // Any other drag does nothing.
        if (isTouchMove) return;

        // From here on the event is a touch start or a release.
        if(G.m_game.IsInventoryActive() && m_viewY > G.m_rcViewUI.Bottom() - G.m_game.m_iconHeight)
        {
            Obj objTap = pl.HitTestItem(m_viewX, m_viewY);
            // Inventory
            if (objTap != null)
            {
                // Picking up works on a touch start as well as on a release. The item's icons are
                // zeroed and are then placed at the pointer by Update from the next frame.
                if (G.m_game.m_heldObj == null)
                {
                    G.m_game.m_heldObj = objTap;
                    for(int i=0; i<4; i++)
                    {
                        if (objTap.m_icons[i] != null)
                        {
                            objTap.m_icons[i].Set(0, 0, 0, 0);
                        }
                    }
                }
                else if (!b && objTap != G.m_game.m_heldObj)
                {
                    G.m_game.m_inventoryOpen = false;
                    CallUseEvent(pl, G.m_game.m_heldObj, objTap, null, null, true, null);
                }
            }
            else if (!isTouchDown)
            {
                // Detach
                if (G.m_game.m_detachSlot != -1 && G.m_game.m_rcSlots[G.m_game.m_detachSlot].Contains(m_viewX, m_viewY))
                {
                    if (G.m_game.m_heldObj != null)
                    {
                        G.m_game.m_inventoryOpen = false;
                        CallDetachEvent(pl, G.m_game.m_heldObj);
                    }
                }
                else
                {
                    // A tapped portrait switches to that player when nothing is held, or uses the
                    // held item on that player's object.
                    Player proPlayer = G.m_game.HitTestPortrait(m_viewX, m_viewY);
                    // Status
                    if (proPlayer != null)
                    {
                        if (G.m_game.m_heldObj == null)
                        {
                            G.m_game.SwitchPlayer(proPlayer.m_uid);
                        }
                        else
                        {
                            if (proPlayer.m_obj != null)
                            {
                                CallUseEvent(pl, G.m_game.m_heldObj, proPlayer.m_obj, null, null, false, null);
                            }
                        }
                    }
                    else if (G.m_game.m_menuSlot != -1 && G.m_game.m_rcSlots[G.m_game.m_menuSlot].Contains(m_viewX, m_viewY))
                    {
                        G.m_game.m_heldObj = null;
                        G.m_game.m_inventoryOpen = false;
                        G.m_game.m_menu.Open(G.m_game.m_inGameMenu ? 3 : 2, false, G.m_game.m_saveMenuLocked, false);
                    }
                    // Up
                    else if (G.m_game.m_upSlot != -1 && G.m_game.m_rcSlots[G.m_game.m_upSlot].Contains(m_viewX, m_viewY))
                    {
                        // In touch mode, the arrow buttons also drop the held item.
                        if (G.m_touchMode) G.m_game.m_heldObj = null;
                        pl.m_inventoryScroll--;
                        pl.ClampInventoryScroll();
                    }
                    // Down
                    else if (G.m_game.m_downSlot != -1 && G.m_game.m_rcSlots[G.m_game.m_downSlot].Contains(m_viewX, m_viewY))
                    {
                        if (G.m_touchMode) G.m_game.m_heldObj = null;
                        pl.m_inventoryScroll++;
                        pl.ClampInventoryScroll();
                    }
                    else
                    {
                        // In touch mode, tapping an item slot that holds no item drops the held
                        // item.
                        if (G.m_touchMode)
                        {
                            for (int i = 0; i < G.m_game.m_inventorySlotCount; i++)
                            {
                                if (G.m_game.m_rcSlots[G.m_game.m_firstItemSlot + i].Contains(m_viewX, m_viewY))
                                {
                                    G.m_game.m_heldObj = null;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            return;
        }

        // A touch start outside the inventory ends here, so scene interactions happen only on
        // release.
        if (isTouchDown) return;

        G.m_game.m_inventoryOpen = false;

        // Labels matched by this first test win over scene objects; the test at 564 with false
        // runs only after the object check.
        SceneLabel lb = scene.HitTestLabel(m_x, m_y, true);
        SceneObj   spec = null;
        SubObj     subObjSpec = null;

        // Obj specified.
        if (lb == null)
        {
            spec = scene.HitTestSceneObj(m_x, m_y, G.m_game.m_heldObj == null);
            if (spec != null)
            {
                subObjSpec = scene.GetPixel(spec, m_x, m_y);
                // Clicking the player's own object with nothing held falls through to the label
                // checks.
                if (spec == sceneObj)
                {
                    if (G.m_game.m_heldObj != null)
                    {
                        CallUseEvent(pl, G.m_game.m_heldObj, spec.m_obj, spec, subObjSpec, false, null);
                        return;
                    }
                }
                else
                {
                    if(G.m_game.m_heldObj == null)
                    {
                        // Without a walk cell, the player stops walking and looks at the object at
                        // once.
                        SceneCell c2 = sceneObj.GetSceneCellFromObj(spec.m_obj);
                        if (c2 == null)
                        {
                            sceneObj.ResetWalking(false);
                            G.m_game.LookAtObj(spec.m_obj, subObjSpec);
                            return;
                        }

                        Message msg = new Message();
                        msg.m_type = 1;// WALK_TO_OBJ_LOOK
                        msg.m_player = pl;
                        msg.m_sceneObj = spec;
                        msg.m_subObj = subObjSpec;
                        // A cell condition of 0, or one that IsSucceeded accepts, adds the
                        // walk-with-text fields to the message.
                        if (c2.m_objCondition == 0 || G.m_game.IsSucceeded(c2.m_objCondition))
                        {
                            msg.m_anim = pl.m_obj.FindAnim(c2.m_objAnim);
                            msg.m_dir = c2.m_objDir;
                        }
                        msg.m_actionFrame = -2;
                        msg.m_state = 1;
                        // The message rides along with the walk to the cell, so the action happens
                        // after the walk.
                        sceneObj.Touch(c2.GetX(), c2.GetY(), msg, true);
                        return;
                    }
                    else
                    {
                        CallUseEvent(pl, G.m_game.m_heldObj, spec.m_obj, spec, subObjSpec, false, null);
                        return;
                    }
                }

            }
        }

        // Label specified.
        if (lb == null)
        {
            lb = scene.HitTestLabel(m_x, m_y, false);
        }
        if (lb != null)
        {
            if (G.m_game.m_heldObj == null)
            {
                SceneCell c = sceneObj.GetSceneCellFromLabel(lb);
                if (c == null)
                {
                    sceneObj.ResetWalking(false);
                    scene.CheckLabelClick(lb);
                    return;
                }

                Message msg = new Message();
                msg.m_player = pl;
                msg.m_type = 6;
                msg.m_label = lb;
                    // Labels follow the same pattern as objects, with message type 6 and the label
                    // fields of the cell.
                    if (c.m_labelCondition == 0 || G.m_game.IsSucceeded(c.m_labelCondition))
                {
                    msg.m_anim = pl.m_obj.FindAnim(c.m_labelAnim);
                    msg.m_dir = c.m_labelDir;
                }
                msg.m_actionFrame = -2;
                msg.m_state = 1;
                sceneObj.Touch(c.GetX(), c.GetY(), msg, true);
            }
            else
            {
                CallUseEvent(pl, G.m_game.m_heldObj, null, null, null, false, lb);
            }
            return;
        }

        // Holding an item and clicking anything other than a label or object just drops the item.
        if (G.m_game.m_heldObj != null)
        {
            G.m_game.m_heldObj = null;
            return;
        }

        // A door with no walk cell opens at once. A second click while the pending message already
        // targets the same door closes it instead.
        SceneDoor doorTap = scene.HitTestDoor(m_x, m_y);
        // Door.
        if (doorTap != null)
        {
            SceneCell c = pl.m_sceneObj.GetSceneCellFromDoor(doorTap);
            if (c == null)
            {
                pl.m_sceneObj.ResetWalking(false);
                scene.CheckDoorOpen(doorTap);
                return;
            }

            Message m = pl.m_sceneObj.m_message;
            if (m != null && m.m_type == 7 && m.m_door == doorTap)
            {
                scene.CheckDoorClose(doorTap);
                return;
            }

            Message msg = new Message();
            msg.m_player = pl;
            msg.m_type = 7;
            msg.m_door = doorTap;
            if (c.m_doorCondition == 0 || G.m_game.IsSucceeded(c.m_doorCondition))
            {
                msg.m_anim = pl.m_obj.FindAnim(c.m_doorAnim);
                msg.m_dir = c.m_doorDir;
            }
            msg.m_actionFrame = -2;
            msg.m_state = 1;
            pl.m_sceneObj.Touch(c.GetX(), c.GetY(), msg, true);
        }
        // Background.
        else
        {
            // The background point is converted with OToN, as in UpdatePointerPath.
            Point p = new Point(m_x, m_y);
            scene.OToN(ref p);
            // Walking happens only when the background point passes CheckBlocked. Otherwise the tap is
            // ignored.
            if (!scene.CheckBlocked(p.x, p.y))
            {
                return;
            }
            Player pActive = G.m_game.GetPlayer();
            // The walk is sent only if the active player and its scene object did not change
            // during the checks above.
            if (pActive == pl && pActive.m_sceneObj == sceneObj)
            {
                sceneObj.Touch(p.x, p.y, null, true);
            }
        }
    }

    /// <summary>
    /// Handles the secondary button. It quits m_menuDialog when m_choicesShown is set and m_locked is not. Otherwise it
    /// toggles m_inventoryOpen unless m_inventoryLocked is set.
    /// </summary>
    private void OnAltAction()
    {
        if (MessageBox.Instance.IsActive()) return;
        if (G.m_game.m_menuDialog.IsActive() && G.m_game.m_menuDialog.m_choicesShown)
        {
            if (!G.m_game.m_menuDialog.m_locked)
            {
                G.m_game.m_menuDialog.Quit();
            }
            return;
        }

        // Toggling the inventory also needs a scene, a player with a scene object and CanAct.
        if (G.m_game.GetScene() == null) return;
        Player pl = G.m_game.GetPlayer();     if (pl == null || pl.m_sceneObj == null) return;

        // Check scene animation.
        if (!G.m_game.CanAct()) return;

        if (!G.m_game.m_inventoryLocked) G.m_game.m_inventoryOpen = !G.m_game.m_inventoryOpen;
    }

    /// <summary>
    /// Uses objCursor on a target item (message type 3) or, when objTrg is null, on labelTrg (type
    /// 4). Without a walk cell it runs the action at once. Either way the held item m_heldObj is
    /// cleared.
    /// </summary>
    private void CallUseEvent(Player player, Obj objCursor, Obj objTrg, SceneObj sceneObjTrg, SubObj subObjTrg, bool twice, SceneLabel labelTrg)
    {
        SceneCell c = null;
        if (objTrg != null)
        {
            // The walk cell is looked up by object target or label target, always paired with the
            // item being used.
            c = player.m_sceneObj.GetSceneCellFromObjCursor(objTrg, objCursor);
        }
        else
        {
            c = player.m_sceneObj.GetSceneCellFromLabelCursor(labelTrg, objCursor);
        }

        // Without a cell there is no walk: an object target goes to UseObjOnObj with twice, and a
        // label target goes to the scene's CheckMagnifyClick.
        if (c == null)
        {
            player.m_sceneObj.ResetWalking(false);
            G.m_game.m_heldObj = null;

            if (objTrg != null)
            {
                G.m_game.UseObjOnObj(objCursor, objTrg, subObjTrg, twice);
            }
            else
            {
                Scene scene = G.m_game.GetScene();
                if (scene != null)
                {
                    scene.CheckMagnifyClick(objCursor, labelTrg);
                }
            }
            return;
        }

        Message msg = new Message();
        msg.m_type = (objTrg != null) ? 3 : 4;//HIT_OBJ_OBJ:HIT_OBJ_LABEL
        msg.m_player = player;
        msg.m_sceneObj = sceneObjTrg;
        msg.m_subObj = subObjTrg;
        msg.m_objA = objCursor;
        msg.m_objB = objTrg;
        msg.m_label = labelTrg;
        msg.m_twice = twice;

        // The held item is cleared before the walk starts, so the cursor no longer carries it
        // during the walk.
        G.m_game.m_heldObj = null;
        // Label targets read the cell's use-label fields and object targets read its use-object
        // fields, each gated by its own condition.
        if (objTrg == null)
        {
            if (c.m_useLabelCondition == 0 || G.m_game.IsSucceeded(c.m_useLabelCondition))
            {
                msg.m_anim = player.m_obj.FindAnim(c.m_useLabelAnim);
                msg.m_dir = c.m_useLabelDir;
            }
        }
        else if (c.m_useObjCondition == 0 || G.m_game.IsSucceeded(c.m_useObjCondition))
        {
            msg.m_anim = player.m_obj.FindAnim(c.m_useObjAnim);
            msg.m_dir = c.m_useObjDir;
        }
        msg.m_actionFrame = -2;
        msg.m_state = 1;
        player.m_sceneObj.Touch(c.GetX(), c.GetY(), msg, true);
    }

    /// <summary>
    /// Detaches obj the way CallUseEvent uses an item: with no walk cell it calls DetachObj at
    /// once; otherwise it sends a type 5 message with only m_objA set and the cell's detach
    /// animation and direction. The held item is cleared in both cases.
    /// </summary>
    private void CallDetachEvent(Player player, Obj obj)
    {
        SceneCell c = player.m_sceneObj.GetSceneCellFromCursor(obj);
        if (c == null)
        {
            player.m_sceneObj.ResetWalking(false);
            G.m_game.m_heldObj = null;
            G.m_game.DetachObj(obj);
            return;
        }

        Message msg = new Message();
        msg.m_type = 5;// HIT_OBJ_DETACH
        msg.m_player = player;
        msg.m_sceneObj = null;
        msg.m_subObj = null;
        msg.m_objA = obj;
        msg.m_objB = null;
        msg.m_label = null;
        msg.m_twice = false;

        G.m_game.m_heldObj = null;
        if (c.m_detachCondition == 0 || G.m_game.IsSucceeded(c.m_detachCondition))
        {
            msg.m_anim = player.m_obj.FindAnim(c.m_detachAnim);
            msg.m_dir = c.m_detachDir;
        }
        msg.m_actionFrame = -2;
        msg.m_state = 1;
        player.m_sceneObj.Touch(c.GetX(), c.GetY(), msg, true);
    }
}
