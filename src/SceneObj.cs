/*
 * Drives one Obj placed in a Scene: its position in thousandths of a pixel on a grid of 16-pixel
 * tiles, its current animation, facing and frame, walking along routes found by the current
 * sheet's router, scripted spot paths, speech text pages, chasing another object, and drawing with
 * an optional motion trail. Saved state comes in through Reset, UnserializeWorld or SerializeSave;
 * Init then turns it into a live position and Deinit releases renderers and routers. Each Update
 * advances, in order, the text page, the spot path, the turn or walk, the chase, the animation
 * frame, any pending arrival Message and the trail. A Message attached by Touch waits out the
 * walk; Stop either runs it at once or plays its anim, and Update runs it when that anim reaches
 * the chosen frame. The G.m_game globals are shared with the rest of the game.
 */
using System.Collections.Generic;

using UnityEngine;
using movpkm;

public class SceneObj
{
  public Scene m_scene;
  public Obj m_obj;
  public int m_id;
  /// <summary>
  /// Start position in pixels, used by Init when no loaded position is waiting; m_startY also
  /// stands in as depth when m_fixedZ is set.
  /// </summary>
  public int m_startX;
  public int m_startY;
  /// <summary>
  /// Added to m_z by GetZ; m_z itself is rebuilt from the position by SceneObj_ViewRectangles.
  /// </summary>
  public int m_zOffset;
  public bool m_fixedZ;
  /// <summary>
  /// Base walking speeds, multiplied by the speed factors of the cell underfoot in GetSpeed and by
  /// m_scale in SceneObj_UpdatePath.
  /// </summary>
  public int m_speedX;
  public int m_speedY;
  public BLEND m_blend;
  /// <summary>
  /// When set, SceneObj_ViewRectangles passes false as the second argument of NXtoOX instead of
  /// true.
  /// </summary>
  public bool m_fixedX;
  public PLACEMENT m_placement;
  /// <summary>
  /// Indexed by m_pathIndex; Init resets slots 0 to 7, so the array must hold at least eight
  /// entries.
  /// </summary>
  public SpotPath[] m_spotPaths;
  /// <summary>
  /// Indexed by m_sheetIndex; Init and Deinit visit slots 0 to 7, so at least eight entries are
  /// needed.
  /// </summary>
  public Sheet[] m_sheets;
  /// <summary>
  /// Ascending y limits, each paired with the value at the same index; GetScale and GetScaleZ read
  /// Length, so these arrays must not be null.
  /// </summary>
  public int[] m_scaleLimits;
  public float[] m_scaleValues;
  public int[] m_zoomLimits;
  public float[] m_zoomValues;
  /// <summary>
  /// Set when a saved position has been read; Init consumes it once and clears it.
  /// </summary>
  public bool m_dataLoaded;
  public int m_loadedX;
  public int m_loadedY;
  public int m_loadedCol;
  public int m_loadedRow;
  public string m_flag;
  /// <summary>
  /// Paint draws only when this is 1; Reset sets -1 and Init forces 0 for killed objects.
  /// </summary>
  public int m_visible;
  public string m_animStop;
  public string m_animWalk;
  public string m_animTalk;
  public int m_pathIndex;
  public bool m_pathStarted;
  public int m_sheetIndex;
  public Anim m_anim;
  /// <summary>
  /// Goal advanced, and dialog started, when the current anim runs out of loops; UseAnim clears all
  /// three.
  /// </summary>
  public Goal m_animGoal;
  public string m_animDialog;
  public int m_animSentence;
  /// <summary>
  /// Index into m_anim.m_dirs, with -1 meaning no facing; SetDir only stores a value the current
  /// anim has.
  /// </summary>
  public int m_dir;
  public int m_frame;
  /// <summary>
  /// Time accumulated from G.m_game.m_speed since the last frame change.
  /// </summary>
  public float m_frameTime;
  /// <summary>
  /// Counters of whole-anim repeats and partial-loop repeats; m_partialLoops of -1 marks the
  /// partial phase as done.
  /// </summary>
  public int m_loops;
  public int m_partialLoops;
  public int m_randomFrameIndex;
  /// <summary>
  /// Scene-space rectangle in pixels; m_rcPaint holds the same box in tenths of a pixel for
  /// drawing.
  /// </summary>
  public Rectangle m_rcView;
  public Rectangle m_rcPaint;
  /// <summary>
  /// Game time of the last trail capture, compared against m_obj.m_trailInterval.
  /// </summary>
  public float m_trailTime;
  public int m_z;
  public int m_reserved;
  /// <summary>
  /// Last size factor from GetScale, applied to both movement step and drawn rectangles.
  /// </summary>
  public float m_scale;
  /// <summary>
  /// Number of lines on the current speech page, counted from m_textLine.
  /// </summary>
  public int m_textLineCount;
  /// <summary>
  /// Anchor of the speech text, above the object's view rectangle.
  /// </summary>
  public Point m_textPos;
  public float m_textTime;
  public float m_textDuration;
  /// <summary>
  /// Facing restored when speech ends, or -1 to leave the facing alone.
  /// </summary>
  public int m_textPrevDir;
  /// <summary>
  /// m_textKeepAnim keeps a sentence anim after the text ends; m_textWaitAnim holds the page until
  /// that anim finishes.
  /// </summary>
  public bool m_textKeepAnim;
  public bool m_textWaitAnim;
  /// <summary>
  /// Object being followed; m_chaseCol and m_chaseRow are the tile offset from it that Update walks
  /// to.
  /// </summary>
  public SceneObj m_chase;
  public int m_chaseCol;
  public int m_chaseRow;
  /// <summary>
  /// Action to run on arrival; m_state 1 while walking, 2 while its arrival anim plays.
  /// </summary>
  public Message m_message;
  /// <summary>
  /// Intermediate facings played one by one before walking, indexed by m_turnStep.
  /// </summary>
  public int[] m_turnDirs;
  public float m_turnTime;
  /// <summary>
  /// Tells Update to switch to the walk anim once the turn ends.
  /// </summary>
  public bool m_walkAfterTurn;
  public bool m_byUser;
  /// <summary>
  /// 1 while walking, 0 otherwise; Touch stores the router result and only 1 starts a walk.
  /// </summary>
  public int m_walking;
  /// <summary>
  /// Position in thousandths of a pixel; GetX divides by 1000, GetTileX by 16000.
  /// </summary>
  public int m_posX;
  public int m_posY;
  /// <summary>
  /// Tile of the position, refreshed only at start, on snapping and on arrival, so it can lag
  /// GetTileX while walking.
  /// </summary>
  public int m_col;
  public int m_row;
  /// <summary>
  /// Name of the extra cell under the object, or empty; SceneObj_CheckFlagAndSpeed fires events
  /// when it changes.
  /// </summary>
  public string m_flagTrigger;
  /// <summary>
  /// Heading in radians; movement adds sine to X and cosine to Y.
  /// </summary>
  public float m_rotation;
  public bool m_isHero; // a hero object: skipped by its placement layer, drawn in Scene's hero pass
  public int m_placementOffset;
  public bool m_placing; // shown this frame; set by CheckFinalMove

  /// <summary>
  /// Current random frame sequence ended by -1; seven slots hold the longest sequence plus the end
  /// marker.
  /// </summary>
  public int[] m_randomFrames = new int[7];
  /// <summary>
  /// Parallel lists, newest capture first, trimmed to m_obj.m_trailLength.
  /// </summary>
  public List<Frame> m_trailFrames = new List<Frame>();
  public List<Rectangle> m_trailRects = new List<Rectangle>();
  /// <summary>
  /// -1 when no speech text is showing; SceneObj_IsReducingRot tests this.
  /// </summary>
  public int m_textLine = -1;
  public BreakTextInfo m_textInfo = new BreakTextInfo();
  /// <summary>
  /// Cleared for each new page so PaintText scrolls the scene at most once per page.
  /// </summary>
  public bool m_textScrolled = true;
  /// <summary>
  /// Last tile of the chased object; -1 forces a first Touch when a chase starts.
  /// </summary>
  public int m_chaseLastCol = -1;
  public int m_chaseLastRow = -1;
  /// <summary>
  /// -1 when no turn is in progress; otherwise the index into m_turnDirs.
  /// </summary>
  public int m_turnStep = -1;

  public void Reset()
  {
    // Deinit releases the renderer and routers first and returns early when there is no m_obj.
    Deinit(null);
    m_dataLoaded = false;
    m_animStop = "STOP";
    m_animWalk = "WALK";
    m_animTalk = "TALK";
    m_flag = "";
    m_visible = -1;
    m_pathIndex = 0;
    m_pathStarted = false;
    m_sheetIndex = 0;
    m_anim = null;
    m_animGoal = null;
    m_animDialog = "";
    m_animSentence = 0;
    m_dir = 1;
    m_frame = 0;
    m_frameTime = 0;
    m_loops = 0;
    m_partialLoops = 0;
    m_textLine = -1;
    m_chase = null;
    m_chaseCol = 0;
    m_chaseRow = 0;
    m_chaseLastCol = -1;
    m_chaseLastRow = -1;
    // UseAnim looks the name up through m_obj, so an object without one stops here with no anim.
    if (m_obj == null)
      return;
    UseAnim(m_animStop);
  }

  /// <summary>
  /// Writes this object's world state as JSON; UnserializeWorld reads the same keys back.
  /// </summary>
  public void SerializeWorld(JsonObj json)
  {
    json.SetInt("id", m_id);
    json.SetString("defStop", m_animStop);
    json.SetString("defWalk", m_animWalk);
    json.SetString("defTalk", m_animTalk);
    json.SetString("flag", m_flag);
    json.SetInt("visible", m_visible);
    json.SetInt("path", m_pathIndex);
    json.SetBool("pathStarted", m_pathStarted);
    json.SetInt("sheet", m_sheetIndex);
    // Walk and talk anims only last while moving or speaking, so they are saved as the stop anim
    // and the object loads standing.
    if (m_anim == null)
      json.SetString("anim", m_animStop);
    else if (m_anim.m_name == m_animWalk || m_anim.m_name == m_animTalk)
      json.SetString("anim", m_animStop);
    else
      json.SetString("anim", m_anim.m_name);
    json.SetString("animGoal", m_animGoal == null ? "" : m_animGoal.m_name);
    json.SetString("animDialog", m_animDialog);
    json.SetInt("animSentence", m_animSentence);
    json.SetInt("dir", m_dir);
    // The chase target is stored by its Obj uid and found again through FindSceneObj with this
    // scene's uid.
    json.SetString("chase", m_chase != null ? m_chase.m_obj.m_uid : "");
    json.SetInt("chaseCol", m_chaseCol);
    json.SetInt("chaseRow", m_chaseRow);

    // Position is only written for objects of the scene now shown; others load with whatever
    // m_dataLoaded state they already had.
    if (G.m_game.GetScene() == m_scene)
    {
      JsonObj position = json.AddObj("position");
      // GetX and GetY truncate the thousandths, so a saved position loses its sub-pixel part.
      position.SetInt("x", GetX());
      position.SetInt("y", GetY());
      position.SetInt("col", m_col);
      position.SetInt("row", m_row);
    }
  }

  /// <summary>
  /// Reads state from the asset stream in a fixed order, so the stream must hold the values in
  /// exactly this sequence.
  /// </summary>
  public void SerializeSave(Asset asset)
  {
    m_animStop = asset.ReadString();
    m_animWalk = asset.ReadString();
    m_animTalk = asset.ReadString();
    m_flag = asset.ReadString();
    m_visible = asset.ReadInt();
    m_pathIndex = asset.ReadInt();
    m_pathStarted = asset.ReadBool();
    m_sheetIndex = asset.ReadInt();
    // UseAnim clears goal, dialog and sentence, so those are read after it; it also has to come
    // before SetDir, which does nothing without an anim.
    UseAnim(asset.ReadString());
    m_animGoal = m_scene.GetGoal(asset.ReadString());
    m_animDialog = asset.ReadString();
    m_animSentence = asset.ReadSmallInt();
    // SetDir ignores -1 and a direction the loaded anim lacks, keeping or defaulting the facing
    // instead.
    SetDir(asset.ReadInt());
    m_chase = G.m_game.FindSceneObj(m_scene.m_uid, asset.ReadString());
    m_chaseCol = asset.ReadSmallInt();
    m_chaseRow = asset.ReadSmallInt();
    // The four position values are present only when this flag was stored as true.
    m_dataLoaded = asset.ReadBool();
    if (m_dataLoaded)
    {
      m_loadedX = asset.ReadSmallInt();
      m_loadedY = asset.ReadSmallInt();
      m_loadedCol = asset.ReadSmallInt();
      m_loadedRow = asset.ReadSmallInt();
    }
  }

  /// <summary>
  /// Same order as SerializeSave: the anim first, then the fields UseAnim would clear, then the
  /// facing.
  /// </summary>
  public void UnserializeWorld(JsonObj json)
  {
    m_animStop = json.GetString("defStop");
    m_animWalk = json.GetString("defWalk");
    m_animTalk = json.GetString("defTalk");
    m_flag = json.GetString("flag");
    m_visible = json.GetInt("visible");
    m_pathIndex = json.GetInt("path");
    m_pathStarted = json.GetBool("pathStarted");
    m_sheetIndex = json.GetInt("sheet");
    UseAnim(json.GetString("anim"));
    m_animGoal = m_scene.GetGoal(json.GetString("animGoal"));
    m_animDialog = json.GetString("animDialog");
    m_animSentence = json.GetInt("animSentence");
    SetDir(json.GetInt("dir"));
    m_chase = G.m_game.FindSceneObj(m_scene.m_uid, json.GetString("chase"));
    m_chaseCol = json.GetInt("chaseCol");
    m_chaseRow = json.GetInt("chaseRow");

    // When the position key is absent, m_dataLoaded is left as it was.
    JsonObj position = json.GetObj("position", false);
    if (position != null)
    {
      m_dataLoaded = true;
      m_loadedX = position.GetInt("x");
      m_loadedY = position.GetInt("y");
      m_loadedCol = position.GetInt("col");
      m_loadedRow = position.GetInt("row");
    }
  }

  /// <summary>
  /// Builds the live state for a scene visit: position from loaded data or start values, flag name
  /// under it, reset spot paths and initialised routers.
  /// </summary>
  public void Init(Asset asset)
  {
    if (m_obj == null)
      return;

    // Trails from a previous visit would otherwise be drawn at stale places.
    m_trailTime = 0;
    m_trailFrames.Clear();
    m_trailRects.Clear();

    // Objects with m_killed always start hidden.
    if (m_obj.m_killed && m_visible != 0)
      m_visible = 0;

    m_obj.Init(asset, m_scene);

    // parse position
    if (m_dataLoaded)
    {
      m_dataLoaded = false;
      // Pixels become thousandths; a start of (40, 100) gives m_posX 40000 and m_col 2, m_row 6.
      m_posX = m_loadedX * 1000;
      m_posY = m_loadedY * 1000;
      m_col = m_loadedCol;
      m_row = m_loadedRow;
    }
    else
    {
      m_posX = m_startX * 1000;
      m_posY = m_startY * 1000;
      m_col = m_posX / 16000;
      m_row = m_posY / 16000;
    }

    // get flag
    m_flagTrigger = GetFlagTriggerName(m_posX / 1000, m_posY / 1000);

    if (m_spotPaths != null)
    {
      m_pathStarted = false;
      // Every path slot goes back to its first spot with no wait, no pause and m_loop -1, which
      // UpdateSpotPath treats as looping forever.
      for (int i = 0; i < 8; i++)
      {
        if (m_spotPaths[i] != null)
        {
          m_spotPaths[i].m_index = 0;
          m_spotPaths[i].m_waitTime = 0;
          m_spotPaths[i].m_paused = false;
          m_spotPaths[i].m_loop = -1;
          m_spotPaths[i].m_loopCounter = 0;
        }
      }

      // A path with spots overrides any loaded or start position with its first spot, whose column
      // and row are used as pixels here.
      if (m_spotPaths[m_pathIndex] != null && m_spotPaths[m_pathIndex].m_spots.Length > 0)
      {
        m_posX = m_spotPaths[m_pathIndex].m_spots[0].column * 1000;
        m_posY = m_spotPaths[m_pathIndex].m_spots[0].row * 1000;

        m_col = m_posX / 16000;
        m_row = m_posY / 16000;
      }
    }

    if (m_sheets != null)
    {
      for (int i = 0; i < 8; i++)
      {
        if (m_sheets[i] == null)
          continue;

        if (m_sheets[i].m_router != null) m_sheets[i].m_router.Init();
        if (m_sheets[i].m_secondaryRouter != null) m_sheets[i].m_secondaryRouter.Init();
      }
    }
  }

  /// <summary>
  /// Releases the object when leaving a scene; nextScene is handed on to m_obj.Deinit.
  /// </summary>
  public void Deinit(Scene nextScene = null)
  {
    if (m_obj == null)
      return;

    // unload anim
    ClearAnimRenderer();

    if (m_sheets != null)
    {
      for (int i = 0; i < 8; i++)
      {
        if (m_sheets[i] == null)
          continue;

        if (m_sheets[i].m_router != null) m_sheets[i].m_router.Deinit();
        if (m_sheets[i].m_secondaryRouter != null) m_sheets[i].m_secondaryRouter.Deinit();
      }
    }

    // Walking, message and chase memory are dropped, so the next visit starts idle and a chase
    // retargets at once.
    m_walking = 0;
    m_obj.Deinit(m_scene, nextScene);

    m_message = null;
    m_chaseLastCol = -1;
    m_chaseLastRow = -1;
  }

  /// <summary>
  /// 16000 thousandths make one 16-pixel tile; m_posX 40000 gives tile 2 and pixel 40.
  /// </summary>
  public int GetTileX() { return m_posX / 16000; }
  public int GetTileY() { return m_posY / 16000; }
  public int GetX() { return m_posX / 1000; }
  public int GetY() { return m_posY / 1000; }
  public int GetZ() { return m_z + m_zOffset; }

  /// <summary>
  /// A name with no match gives null, which the overload below treats as no anim.
  /// </summary>
  public void UseAnim(string name) { UseAnim(m_obj.FindAnim(name)); }
  /// <summary>
  /// Switches the current anim, resetting its frame counters and keeping the facing when the new
  /// anim has it.
  /// </summary>
  public void UseAnim(Anim anim)
  {
    // The old frame's renderer is cleared before m_anim changes, since afterwards GetFrame points
    // into the new anim.
    ClearAnimRenderer();

    // reset anim variables
    bool same = m_anim == anim;

    // Sprites of the old anim are released only on a real switch; reselecting the same anim keeps
    // them.
    if (m_anim != null && m_anim.m_sprites != null && !same)
      for (int i = 0; i < m_anim.m_sprites.Count; i++)
        m_anim.m_sprites[i].Deinit();

    // Any anim switch releases the global anim lock and forgets goal and dialog, so callers that
    // need them must set them after this call.
    G.m_game.m_animLock = false;
    m_animGoal = null;
    m_animDialog = "";
    m_animSentence = 0;

    m_anim = anim;

    // Without an anim the counters reset and SelectRandomFrame returns at once, since GetAnimDir
    // is null.
    if (m_anim == null)
    {
      m_dir = 1;
      m_frame = 0;
      m_frameTime = 0;
      m_loops = 0;
      m_partialLoops = 0;
      m_randomFrames[0] = -1;
      m_randomFrameIndex = -1;

      SelectRandomFrame();

      return;
    }

    // update overlays
    bool needsInit = m_anim.m_sprites != null && m_anim.m_sprites.Count > 0 && m_anim.m_sprites[0].m_material == null;
    if (m_anim.m_sprites != null && (!same || needsInit))
    {
      // When the graphics asset is not available the sprites are left uninitialised.
      Asset asset = G.GetAsset(G.m_graphicsFile, false);
      if (asset != null)
        for (int i = 0; i < m_anim.m_sprites.Count; i++)
          m_anim.m_sprites[i].Init(asset);
    }

    // Reapplying the current facing makes SetDir pick a valid direction for the new anim and reset
    // the frame counters.
    SetDir(m_dir);
  }
  public Anim GetAnim() { return m_anim; }
  /// <summary>
  /// Sets the facing by index and restarts the frame sequence; without an anim or with -1 nothing
  /// changes.
  /// </summary>
  public void SetDir(int dir)
  {
    if (m_anim == null || dir == -1)
      return;

    ClearAnimRenderer();

    // A missing direction keeps the current one if valid, else the anim's default; with dirs 0 and
    // 1, asking for 5 while facing 1 stays at 1.
    if (m_anim.HasDir(dir)) m_dir = dir;
    else if (!m_anim.HasDir(m_dir)) m_dir = m_anim.m_defaultDir.m_id;

    m_frame = 0;
    m_frameTime = 0;
    m_loops = 0;
    m_partialLoops = 0;
    // Clearing the random sequence makes SelectRandomFrame build a fresh one for the new
    // direction.
    m_randomFrames[0] = -1;
    m_randomFrameIndex = -1;

    SelectRandomFrame();
  }

  /// <summary>
  /// Indexes m_dirs directly by m_dir, trusting SetDir to have stored only a valid direction.
  /// </summary>
  public AnimDir GetAnimDir()
  {
    if (m_anim == null)
      return null;

    if (m_dir == -1)
      return null;

    return m_anim.m_dirs[m_dir];
  }

  /// <summary>
  /// Faces 0 when the other object is further left and 1 otherwise, so equal X gives 1.
  /// </summary>
  public void SetDir(SceneObj sceneObj)
  {
    if (m_anim == null || sceneObj == null)
      return;

    SetDir(m_posX > sceneObj.m_posX ? 0 : 1);
  }

  public void SetDir(SceneLabel sceneLabel)
  {
    if (m_anim == null || sceneLabel == null)
      return;

    SetDir(GetX() > sceneLabel.GetX() ? 0 : 1);
  }

  /// <summary>
  /// Only facings 0 and 1 can see: facing 0 sees tile columns to the left, 1 to the right, same
  /// column never; dir limits which facing counts, so with dir 0 an object facing 1 sees nothing.
  /// </summary>
  public bool IsSeeing(SceneObj sceneObj, int dir = -1)
  {
    if (m_anim == null || sceneObj == null)
      return false;

    switch (m_dir)
    {
      case 0:
        if (dir == -1 || dir == 0)
          if (sceneObj.GetTileX() < GetTileX())
            return true;
        break;
      case 1:
        if (dir == -1 || dir == 1)
          if (sceneObj.GetTileX() > GetTileX())
            return true;
        break;
    }

    return false;
  }

  /// <summary>
  /// Returns null for no anim, an out-of-range direction or a frame index past the end, which
  /// happens briefly while a loop wraps.
  /// </summary>
  public Frame GetFrame()
  {
    if (m_anim == null)
      return null;

    if (m_dir == -1 || m_dir >= m_anim.m_dirs.Length)
      return null;

    if (m_frame >= m_anim.m_dirs[m_dir].GetFrameCount())
      return null;

    return m_anim.m_dirs[m_dir].m_frames[m_frame];
  }

  public void ClearAnimRenderer()
  {
    Frame frame = GetFrame();
    if (frame != null) frame.m_sprite.ClearRenderer();
  }

  /// <summary>
  /// Pixels become tile indices; with 20 scene columns, pixel (40, 100) is tile (2, 6) and key 122.
  /// Returns null without a current sheet or cell.
  /// </summary>
  public SceneCell GetSceneCell(int x, int y)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    // Converts pixels to tile indices; cells are keyed by row * m_columns + column.
    x /= 16;
    y /= 16;

    SceneCell cell;
    if (m_sheets[m_sheetIndex].m_mapCellByIndex.TryGetValue(y * m_scene.m_columns + x, out cell))
      return cell;
    else
      return null;
  }

  public SceneCell GetSceneCellByTile(int col, int row)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    SceneCell cell;
    if (m_sheets[m_sheetIndex].m_mapCellByIndex.TryGetValue(row * m_scene.m_columns + col, out cell))
      return cell;
    else
      return null;
  }

  public SceneCell GetSceneCellByName(string name)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    SceneCell cell;
    if (m_sheets[m_sheetIndex].m_mapCellByName.TryGetValue(name, out cell))
      return cell;
    else
      return null;
  }

  /// <summary>
  /// Linear scan of the sheet's extra cells; the first one on the tile of (x, y) wins, and empty
  /// means none.
  /// </summary>
  public string GetFlagTriggerName(int x, int y)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return "";

    x /= 16;
    y /= 16;

    for (int i = 0; i < m_sheets[m_sheetIndex].m_extraCells.Length; i++)
      if (m_sheets[m_sheetIndex].m_extraCells[i].m_col == x && m_sheets[m_sheetIndex].m_extraCells[i].m_row == y)
        return m_sheets[m_sheetIndex].m_extraCells[i].m_name;

    return "";
  }

  /// <summary>
  /// Compares (x, y) with each cell's GetX and GetY; ties keep the earlier cell, and null comes
  /// back when the sheet has no destination cells.
  /// </summary>
  public SceneCell GetSceneCellAt(int x, int y)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    // Finds the closest cell with m_isDestination set, comparing cell positions.
    int minD = 268435455, d;
    SceneCell cellNearest = null, cell;
    for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
    {
      cell = m_sheets[m_sheetIndex].m_cells[i];
      if (!cell.m_isDestination) continue;

      int cx = cell.GetX(), cy = cell.GetY();

      d = G.Distance(x, y, cx, cy);
      if (d < minD)
      {
        minD = d;
        cellNearest = cell;
      }
    }

    return cellNearest;
  }

  /// <summary>
  /// This and the lookups below return the first cell of the current sheet whose stored uid or name
  /// equals the argument by G.Compare, or null.
  /// </summary>
  public SceneCell GetSceneCellFromObj(Obj obj)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
      if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_objUid, obj.m_uid) == 0) return m_sheets[m_sheetIndex].m_cells[i];

    return null;
  }
  public SceneCell GetSceneCellFromLabel(SceneLabel label)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
      if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_labelName, label.m_name) == 0) return m_sheets[m_sheetIndex].m_cells[i];

    return null;
  }
  public SceneCell GetSceneCellFromDoor(SceneDoor door)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
      if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_doorName, door.m_name) == 0) return m_sheets[m_sheetIndex].m_cells[i];

    return null;
  }
  /// <summary>
  /// Both the cursor uid and the target uid must match on the same cell.
  /// </summary>
  public SceneCell GetSceneCellFromObjCursor(Obj obj, Obj cursor)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
      if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_useObjCursorUid, cursor.m_uid) == 0 && G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_useObjTargetUid, obj.m_uid) == 0)
        return m_sheets[m_sheetIndex].m_cells[i];

    return null;
  }
  public SceneCell GetSceneCellFromLabelCursor(SceneLabel label, Obj cursor)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
      if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_useLabelCursorUid, cursor.m_uid) == 0 && G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_useLabelName, label.m_name) == 0)
        return m_sheets[m_sheetIndex].m_cells[i];

    return null;
  }

  public SceneCell GetSceneCellFromCursor(Obj obj)
  {
    if (m_sheets == null || m_sheets[m_sheetIndex] == null)
      return null;

    for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
      if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_detachUid, obj.m_uid) == 0) return m_sheets[m_sheetIndex].m_cells[i];

    return null;
  }

  /// <summary>
  /// Base speeds scaled by the factors of the cell at the current pixel position; off any cell they
  /// stay unscaled.
  /// </summary>
  public void GetSpeed(out float speedX, out float speedY)
  {
    speedX = m_speedX;
    speedY = m_speedY;

    SceneCell cell = GetSceneCell(GetX(), GetY());
    if (cell != null)
    {
      speedX *= cell.m_speedFactorX;
      speedY *= cell.m_speedFactorY;
    }
  }

  /// <summary>
  /// Size factor for a y, piecewise across the bands of m_scaleLimits; with limits [100, 200],
  /// values [0.5, 1.0] and y 150, the band shrinks to 108..192 and G.Interpolate gets 0.5 between
  /// 0.5 and 1.0.
  /// </summary>
  public float GetScale(int y)
  {
    float f = 1.0f;

    // With fewer than two limits the factor stays 1.0.
    if (m_scaleLimits.Length >= 2)
    {
      if (y <= m_scaleLimits[0])
        f = m_scaleValues[0];
      else if (y >= m_scaleLimits[m_scaleLimits.Length - 1])
        f = m_scaleValues[m_scaleValues.Length - 1];
      else
      {
        for (int i = 0; i < m_scaleLimits.Length - 1; i++)
        {
          int y1 = m_scaleLimits[i];
          int y2 = m_scaleLimits[i + 1];

          if (y >= y1 && y <= y2)
          {
            // to avoid zooming too fast, discount 8 pixels from limits.
            y1 += 8;
            y2 -= 8;

            if (y < y1) y = y1;
            else if (y > y2) y = y2;

            float percent = 0.5f;
            if (y1 != y2) percent = (float)(y - y1) / (y2 - y1);

            f = G.Interpolate(percent, m_scaleValues[i], m_scaleValues[i + 1]);
            break;
          }
        }
      }
    }

    // Result is kept in (0, 1]: zero or negative becomes a tiny positive value so sizes never
    // collapse or flip.
    if (f <= 0.0f)
      return 0.00001f;
    else if (f > 1.0f)
      return 1.0f;
    else
      return f;
  }

  /// <summary>
  /// Zoom factor for a y; on a running spot path whose current and next spots both carry valueB,
  /// that path value wins over the y bands.
  /// </summary>
  public float GetScaleZ(int y)
  {
    float f = 1.0f;

    if (m_pathStarted)
    {
      SpotPath spotPath = m_spotPaths[m_pathIndex];

      Spot spotCur = spotPath.m_spots[spotPath.m_index];
      Spot spotNext = (spotPath.m_index + 1 < spotPath.m_spots.Length)
        ? spotPath.m_spots[spotPath.m_index + 1] : spotCur;

      // p grows from 0 at the current spot to 1 at the next; with segment length 100 and 25 pixels
      // left, p is 0.75. This result skips the 1..4 clamp.
      if (spotCur.valueB != 0.0f && spotNext.valueB != 0.0f)
      {
        float d = G.DistanceF(spotCur.column, spotCur.row, spotNext.column, spotNext.row);

        // Two spots at the same place would divide by zero, so the current spot's value is
        // returned.
        if (d == 0.0f)
          return spotCur.valueB;

        float dP = G.DistanceF(GetX(), GetY(), spotNext.column, spotNext.row);
        float p = 1.0f - G.Clamp(dP / d);

        return G.Interpolate(p, spotCur.valueB, spotNext.valueB);
      }
    }

    if (m_zoomLimits.Length >= 2)
    {
      if (y <= m_zoomLimits[0])
        f = m_zoomValues[0];
      else if (y >= m_zoomLimits[m_zoomLimits.Length - 1])
        f = m_zoomValues[m_zoomValues.Length - 1];
      else
      {
        for (int i = 0; i < m_zoomLimits.Length - 1; i++)
        {
          int y1 = m_zoomLimits[i];
          int y2 = m_zoomLimits[i + 1];

          if (y >= y1 && y <= y2)
          {
            // to avoid zooming too fast, discount 8 pixels from limits.
            y1 += 8;
            y2 -= 8;

            if (y < y1) y = y1;
            else if (y > y2) y = y2;

            float percent = 0.5f;
            if (y1 != y2) percent = (float)(y - y1) / (y2 - y1);

            f = G.Interpolate(percent, m_zoomValues[i], m_zoomValues[i + 1]);
            break;
          }
        }
      }
    }

    // Band result is clamped to [1, 4]; no limits give 1.
    if (f < 1.0f) return 1.0f;
    else if (f > 4.0f) return 4.0f;
    else return f;
  }

  /// <summary>
  /// Starts a walk to the destination cell nearest (x, y), attaching msg to run on arrival; when
  /// already on that tile the message runs at once through Stop.
  /// </summary>
  public void Touch(int x, int y, Message msg = null, bool byUser = true)
  {
    // An object already on its walk anim keeps it, so the walk cycle does not restart on every new
    // target.
    bool same = (m_anim != null && m_anim.m_name == m_animWalk);
    // Any previous walk and pending message are dropped before the new one is set up.
    ResetWalking(same);

    // Without a router the object just stays reset and msg is discarded.
    if (m_sheets == null || m_sheets[m_sheetIndex] == null || m_sheets[m_sheetIndex].m_router == null)
      return;

    Sheet sheet = m_sheets[m_sheetIndex];

    SceneCell cell = GetSceneCellAt(x, y);
    if (cell == null) return;

    // Compares the live tile with the target cell; standing on it needs no path.
    bool controlled = (GetTileX() == cell.m_col && GetTileY() == cell.m_row);
    bool toStop = false;

    m_turnStep = -1;
    m_byUser = byUser;

    if (controlled)
      m_walking = 1;
    else
      m_walking = sheet.m_router.FindPath(m_posX, m_posY, m_col, m_row, cell.GetX(), cell.GetY());

    if (m_walking == 1)
    {
      StopRotReduction();

      // toStop marks that a walk anim was newly chosen, the only case where stepwise turning is
      // allowed.
      if (!same)
      {
        toStop = true;
        Anim walkAnim = m_obj.FindAnim(m_animWalk);

        // With no walk frames the object glides in its stop anim and no walk anim is restored
        // after a turn.
        if (walkAnim == null || walkAnim.m_frameCount == 0)
        {
          m_walkAfterTurn = false;
          UseAnim(m_animStop);
        }
        else
        {
          m_walkAfterTurn = true;
          UseAnim(m_animWalk);
        }
      }

      // The message is attached after ResetWalking, which would otherwise clear it.
      m_message = msg;

      if (!controlled)
      {
        // A zero step sets the router's target without moving, so the heading can aim at it.
        sheet.m_router.MoveScanline(m_posX, m_posY, 0);
        m_rotation = G.GetRotation(m_posX, m_posY, sheet.m_router.m_targetX, sheet.m_router.m_targetY);
        if (m_rotation == -1.0f) m_rotation = 0.0f;
      }

      // Already on the target tile: Stop runs the message or its anim now, and no turn is started.
      if (controlled)
      {
        toStop = false;
        Stop();
      }

      if (toStop && m_obj.m_turnInSteps)
      {
        // turn step by step towards the walking direction
        AnimDir curAnimDir = GetAnimDir();
        Anim stopAnim = m_obj.FindAnim(m_animStop);

        if (curAnimDir != null && stopAnim != null && stopAnim.m_frameCount > 0)
        {
          int dirStart = curAnimDir.m_id;

          // A 14-direction facing is tried first; if the stop anim lacks it, a 6-direction choice
          // relative to the start facing is used.
          int rotDir = G.GetDirFromRotation14(m_rotation);
          if (rotDir == -1 || !stopAnim.HasDir(rotDir))
            rotDir = G.GetDirFromRotation6(m_rotation, dirStart);

          List<AnimDir> dirMin = stopAnim.GetTurnDirsClockwise(dirStart, rotDir);
          List<AnimDir> dirMax = stopAnim.GetTurnDirsCounterclockwise(dirStart, rotDir);

          // The shorter way round wins; on equal lengths the counterclockwise list is used except
          // when turning from 1 to 0.
          if (dirMin.Count != 0 && dirMax.Count != 0)
          {
            List<AnimDir> dirTmp = dirMax;
            if (dirMin.Count < dirMax.Count) dirTmp = dirMin;
            else if (dirMin.Count > dirMax.Count) dirTmp = dirMax;
            else if (dirStart == 1 && rotDir == 0) dirTmp = dirMin;

            // The lists hold start and end, so only entries between them are played; a list [1, 2,
            // 3, 0] gives turn directions [2, 3]. The final facing is set later from the heading.
            int pathLength = dirTmp.Count - 2;
            if (pathLength > 0)
            {
              m_turnDirs = new int[pathLength];
              for (int i = 0; i < pathLength; i++)
                m_turnDirs[i] = dirTmp[i + 1].m_id;
              m_turnStep = 0;
              m_turnTime = 0.0f;

              // switch to "stop" anim
              UseAnim(m_animStop);
              SetDir(m_turnDirs[0]);
            }
          }
        }
      }

      // Clearing the flag name makes the next SceneObj_CheckFlagAndSpeed see any flag underfoot as
      // entered.
      m_flagTrigger = "";

      if (!controlled)
      {
        // The first step is taken in the same frame, after the ENTER event.
        G.m_game.GetScene().CheckEvent(9, m_obj.m_uid, "ENTER", false, false, null);
        SceneObj_UpdatePath();
      }
    }
    else
      ResetWalking(false);
  }

  /// <summary>
  /// Ends a walk and handles the attached message in state 1: without an anim it faces the target
  /// and runs the action now; with one it plays it, moves to state 2 and leaves the action to
  /// Update.
  /// </summary>
  public void Stop()
  {
    // Repeated calls do nothing once walking has stopped.
    if (m_walking == 0)
      return;
    m_walking = 0;

    UseAnim(m_animStop);

    if (m_message != null && m_message.m_state == 1)
    {
      Scene curScene = G.m_game.GetScene();
      // Without a current scene the message is dropped unrun.
      if (curScene == null) { m_message = null; return; }

      Message msg = m_message;
      // Types call, in order: LookAtObj, SelectObj, UseObjOnObj, CheckMagnifyClick, DetachObj,
      // CheckLabelClick, CheckDoorOpen, CheckMultiTouch, and for 9 goal and dialog; Update uses
      // the same mapping.
      switch (m_message.m_type)
      {
        case 1:
          if (msg.m_anim == null)
          {
            // The message is cleared before the action runs, so the object holds nothing pending
            // during the call.
            m_message = null;
            if (msg.m_dir == -1) SetDir(msg.m_sceneObj);
            else SetDir(msg.m_dir);
            G.m_game.LookAtObj(msg.m_sceneObj.m_obj, msg.m_subObj);
          }
          else
          {
            // State 2 is what Update waits for before running the action at the anim's action
            // frame.
            msg.m_state++;
            UseAnim(msg.m_anim);
            // SetDir comes after UseAnim so the facing is applied to the arrival anim.
            if (msg.m_dir == -1) SetDir(msg.m_sceneObj);
            else SetDir(msg.m_dir);
          }

          break;

        case 2:
          if (msg.m_anim == null)
          {
            m_message = null;
            if (msg.m_dir == -1) SetDir(msg.m_sceneObj);
            else SetDir(msg.m_dir);
            G.m_game.SelectObj(msg.m_sceneObj.m_obj, msg.m_subObj);
          }
          else
          {
            msg.m_state++;
            UseAnim(msg.m_anim);
            if (msg.m_dir == -1) SetDir(msg.m_sceneObj);
            else SetDir(msg.m_dir);
          }

          break;

        case 3:
          if (msg.m_anim == null)
          {
            m_message = null;
            if (msg.m_dir == -1) SetDir(msg.m_sceneObj);
            else SetDir(msg.m_dir);

            G.m_game.UseObjOnObj(msg.m_objA, msg.m_objB, msg.m_subObj, msg.m_twice);
          }
          else
          {
            msg.m_state++;
            UseAnim(msg.m_anim);
            if (msg.m_dir == -1) SetDir(msg.m_sceneObj);
            else SetDir(msg.m_dir);
          }

          break;

        case 4:
          if (msg.m_anim == null)
          {
            m_message = null;
            if (msg.m_dir == -1) SetDir(msg.m_label);
            else SetDir(msg.m_dir);
            curScene.CheckMagnifyClick(msg.m_objA, msg.m_label);
          }
          else
          {
            msg.m_state++;
            UseAnim(msg.m_anim);
            if (msg.m_dir == -1) SetDir(msg.m_label);
            else SetDir(msg.m_dir);
          }

          break;

        // Types 5, 7 and 8 turn only when an explicit direction is given.
        case 5:
          if (msg.m_anim == null)
          {
            m_message = null;
            if (msg.m_dir != -1) SetDir(msg.m_dir);
            G.m_game.DetachObj(msg.m_objA);
          }
          else
          {
            msg.m_state++;
            UseAnim(msg.m_anim);
            if (msg.m_dir != -1) SetDir(msg.m_dir);
          }

          break;

        case 6:
          if (msg.m_anim == null)
          {
            m_message = null;
            if (msg.m_dir == -1) SetDir(msg.m_label);
            else SetDir(msg.m_dir);
            curScene.CheckLabelClick(msg.m_label);
          }
          else
          {
            msg.m_state++;
            UseAnim(msg.m_anim);
            if (msg.m_dir == -1) SetDir(msg.m_label);
            else SetDir(msg.m_dir);
          }

          break;

        case 7:
          if (msg.m_anim == null)
          {
            m_message = null;
            if (msg.m_dir != -1) SetDir(msg.m_dir);
            curScene.CheckDoorOpen(msg.m_door);
          }
          else
          {
            msg.m_state++;
            UseAnim(msg.m_anim);
            if (msg.m_dir != -1) SetDir(msg.m_dir);
          }

          break;

        case 8:
          if (msg.m_anim == null)
          {
            m_message = null;
            if (msg.m_dir != -1) SetDir(msg.m_dir);
            curScene.CheckMultiTouch(msg.m_sceneObj.m_obj, msg.m_post);
          }
          else
          {
            msg.m_state++;
            UseAnim(msg.m_anim);
            if (msg.m_dir != -1) SetDir(msg.m_dir);
          }

          break;

        case 9:
          if (msg.m_anim == null)
          {
            m_message = null;
            if (msg.m_dir != -1) SetDir(msg.m_dir);
            else if (msg.m_sceneObj != null) SetDir(msg.m_sceneObj);

            // The goal moves on only if it is still in the state recorded in the message, so a
            // goal already advanced is not advanced again.
            if (msg.m_goal != null && msg.m_goal.m_selectedStateIndex == msg.m_goalStateIndex)
              msg.m_goal.NextState();

            if (msg.m_dialog != "") G.m_game.StartDialog(msg.m_dialog, msg.m_sentenceId);
          }
          else
          {
            msg.m_state++;
            UseAnim(msg.m_anim);
            if (msg.m_dir != -1) SetDir(msg.m_dir);
            else if (msg.m_sceneObj != null) SetDir(msg.m_sceneObj);
          }

          break;
      }
    }
  }

  /// <summary>
  /// Drops the walk and any pending message without running it; keepCurAnim leaves the current anim
  /// playing.
  /// </summary>
  public void ResetWalking(bool keepCurAnim = false)
  {
    m_walking = 0;
    m_message = null;
    if (!keepCurAnim) UseAnim(m_animStop);
  }

  /// <summary>
  /// Ends the speech text shown over this object, restores its anim and facing and stops the voice;
  /// does nothing when no text is showing.
  /// </summary>
  public void StopRotReduction()
  {
    if (m_textLine == -1)
      return;

    m_textLine = -1;
    m_textLineCount = 0;
    m_textInfo.Clear();
    m_textTime = 0.0f;
    m_textDuration = 0.0f;

    if (m_obj != null)
    {
      // A kept sentence anim stays after the text, unless the object is walking.
      if (m_textKeepAnim) // no stop animation
      {
        if (m_walking == 1) // currently walking
          UseAnim(m_animWalk);
      }
      else
      {
        // When the stop anim is already playing, the facing is left as is instead of restoring
        // m_textPrevDir.
        bool stayAsStop = false;
        if (m_walking == 1) // currently walking
          UseAnim(m_animWalk);
        else if (this.GetAnim() == null || this.GetAnim().m_name != m_animStop)
          UseAnim(m_animStop);
        else
          stayAsStop = true;

        if (m_textPrevDir != -1 && !stayAsStop)
          SetDir(m_textPrevDir);
      }
    }

    G.m_game.StopVoice();
  }

  /// <summary>
  /// Shows one paragraph of a sentence over this object and returns the paragraph index used;
  /// returns 0 without change when text is already showing.
  /// </summary>
  public int StartRotReduction(Sentence sentence, int indexParagraph)
  {
    if (m_textLine != -1)
      return 0;

    int maxTextWidth = 0;
    // Narrator text gets two thirds of the UI width, others half; a 1200-pixel UI gives 800 or
    // 600.
    if (m_obj == null || m_obj.m_isNarrator) maxTextWidth = G.m_rcViewUI.width * 2 / 3;
    else maxTextWidth = G.m_rcViewUI.width / 2;

    // select anim
    if (m_obj != null)
    {
      AnimDir dirAnim = GetAnimDir();
      m_textPrevDir = (dirAnim == null) ? -1 : dirAnim.m_id;
      m_textWaitAnim = false;
      m_textKeepAnim = false;

      Anim textAnim = null;

      // Only a sentence anim with finite loop and partial-loop counts makes the page wait for it
      // to finish, since a looping one never ends.
      if (sentence.m_anim != "")
      {
        textAnim = m_obj.FindAnim(sentence.m_anim);
        if (textAnim != null && textAnim.m_frameCount > 0)
          if (textAnim.m_loopCount != -1 && textAnim.m_partialLoopCount != -1) m_textWaitAnim = true;
      }

      // Falls back to the talk anim; m_keepAnim is honoured only when the sentence's own anim is
      // used.
      if (textAnim == null || textAnim.m_frameCount == 0)
        textAnim = m_obj.FindAnim(m_animTalk);
      else
        m_textKeepAnim = sentence.m_keepAnim;

      if (textAnim == null || textAnim.m_frameCount == 0)
      {
        if (this.GetAnim() == null || this.GetAnim().m_name != m_animStop)
          UseAnim(m_animStop);
      }
      else
        UseAnim(textAnim.m_name);

      SceneObj target = m_scene.GetSceneObj(sentence.m_lookAt);
      if (target != null)
        SetDir(target);
      else if (sentence.m_dir != -1)
        SetDir(sentence.m_dir);

      // With m_keepDir the facing picked for the speech stays after it ends.
      if (sentence.m_keepDir && m_dir != -1)
        m_textPrevDir = m_dir;

      // Rebuilds m_rcView so the text anchor uses the speaking frame.
      SceneObj_ViewRectangles();
    }

    string[] text = sentence.m_term.GetParagraphs();

    // An out-of-range index falls back to the first paragraph.
    if (indexParagraph >= text.Length)
      indexParagraph = 0;

    // Without m_isChoice and with m_isRandom a random paragraph is chosen, overriding the index passed in.
    if (!sentence.m_isChoice && sentence.m_isRandom)
      indexParagraph = G.Random(text.Length);

    m_textLine = 0;
    m_textLineCount = 0;

    G.BreakText(m_textInfo, text[indexParagraph], G.m_game.GetFont(), maxTextWidth, -1.0f, true);

    SceneObj_AdjustFlagAndSpeed();

    // An empty name is passed when the sentence has no voice.
    if (sentence.m_voice == null) G.m_game.PlayVoice("");
    else G.m_game.PlayVoice(sentence.m_voice.GetFile(indexParagraph));

    return indexParagraph;
  }

  /// <summary>
  /// Moves to the next page: skips the lines just shown, then gathers the next run of non-empty
  /// lines; past the end it ends the text.
  /// </summary>
  public void SceneObj_AdjustFlagAndSpeed()
  {
    if (m_textLine == -1)
      return;

    // Marks the dialog menu's page start at the current game time.
    G.m_game.m_menuDialog.m_pageTime = G.m_game.m_time;

    m_textLine += m_textLineCount;

    if (m_textLine >= m_textInfo.LineCount())
    {
      StopRotReduction();
      return;
    }

    int ascii = 0;
    int length = 0;
    m_textLineCount = 0;

    // Empty lines separate pages; with lines [a, b, "", c] the first page is a and b, the next
    // call skips the empty line and shows c.
    for (int i = m_textLine; i < m_textInfo.LineCount(); i++)
    {
      if (m_textInfo.Lines[i] == "")
      {
        if (m_textLineCount != 0) break;
        else m_textLine++;
        continue;
      }

      m_textLineCount++;
      length += m_textInfo.LineValues[i];
      ascii += m_textInfo.Lines[i].Length;
    }

    // A new page may scroll the scene once, and its position and timer start over.
    m_textScrolled = false;
    m_textPos.x = GetX();
    m_textPos.y = m_scene.OYtoNY(m_rcView.y - 20);
    m_textTime = 0.0f;

    // CJK text is timed by character count, other scripts by the summed line widths from LineValues.
    if (G.m_game.GetAlphabetType() == Localization.ALPHABET.CJK)
      m_textDuration = Localization.GetTextDuration(ascii);
    else
      m_textDuration = Localization.GetTextDuration(length);
  }

  public bool SceneObj_IsReducingRot()
  {
    return (m_textLine != -1);
  }

  /// <summary>
  /// Per-frame step; the order matters because text, turning and anim ends can each consume or
  /// redirect the frame.
  /// </summary>
  public void Update()
  {
    // Records that the page advanced this frame, so an anim ending below does not advance it a
    // second time.
    bool sceneObjDirty = false;

    if (SceneObj_IsReducingRot())
    {
      m_textTime += G.m_game.m_speed;
      // A duration of -1 never expires.
      if (m_textTime >= m_textDuration && m_textDuration != -1)
      {
        // Does not advance past the last line while PlayingVoice is set, nor while the talk anim must
        // finish first.
        if (!(G.m_game.PlayingVoice != null && m_textLine + m_textLineCount >= m_textInfo.LineCount()))
          if (!m_textWaitAnim)
          {
            SceneObj_AdjustFlagAndSpeed();
            sceneObjDirty = true;
          }
      }
    }

    // Spot paths move even while the object is speaking.
    SceneObj_UpdateSpotPath();

    // Walking pauses while text is showing.
    if (m_walking == 1 && !SceneObj_IsReducingRot())
    {
      // A turn in progress blocks walking until every intermediate direction has shown for m_turnStepTime
      // time each.
      if (m_turnStep != -1)
      {
        m_turnTime += G.m_game.m_speed;
        if (m_turnTime >= m_obj.m_turnStepTime)
        {
          m_turnTime = 0.0f;

          m_turnStep++;
          if (m_turnStep >= m_turnDirs.Length)
          {
            m_turnStep = -1;

            if (m_walkAfterTurn)
              UseAnim(m_animWalk);
          }
          else
            SetDir(m_turnDirs[m_turnStep]);
        }

        // While turning, this return skips the chase, animation, messages and trail for the frame.
        if (m_turnStep != -1)
          return;
      }

      SceneObj_UpdatePath();
    }

    if (m_chase != null && !SceneObj_IsReducingRot())
    {
      int x = m_chase.GetTileX();
      int y = m_chase.GetTileY();

      // The chase only retargets when the target changes tile; a target at tile (5, 3) with offset
      // (-1, 0) sends the object to pixel (72, 56), the centre of tile (4, 3).
      if (m_chaseLastCol != x || m_chaseLastRow != y)
      {
        m_chaseLastCol = x;
        m_chaseLastRow = y;

        int px = x + m_chaseCol;
        int py = y + m_chaseRow;

        px = px * 16 + 8;
        py = py * 16 + 8;

        // A type 9 message with no goal or dialog only faces the chased object on arrival.
        Message msg = new Message();
        msg.m_type = 9;
        msg.m_sceneObj = m_chase;
        msg.m_state = 1;

        // byUser false marks this as a walk not started by the player.
        Touch(px, py, msg, false);
      }
    }

    Anim anim = GetAnim();
    AnimDir animDir = GetAnimDir();
    // Nothing to animate without an anim and a valid direction.
    if (anim == null || animDir == null) return;

    // update animation

    bool needAdvance = false;
    m_frameTime += G.m_game.m_speed;

    // Frames advance at m_fps per second; the leftover time is dropped, not carried.
    if (m_frameTime >= 1.0f / anim.m_fps)
    {
      m_frameTime = 0.0f;
      needAdvance = true;

      // The renderer of the frame about to be replaced is cleared first.
      ClearAnimRenderer();
    }

    // Holds the advanced frame before any wrap, so the message checks below can see it went past
    // the end.
    int cachedFrame = m_frame;
    bool needReset = false;

    if (needAdvance)
    {
      // Profile anims step through random frames and never count loops, so they never end on their
      // own.
      if (anim.m_profile != PROFILE.NONE)
      {
        SelectRandomFrame();
      }
      else
      {
        m_frame++;
        cachedFrame = m_frame;

        //copy these values
        Goal animGoal = m_animGoal;
        string animDialog = m_animDialog;
        int animSentence = m_animSentence;

        // m_partialLoopEnd of -1 means the partial loop runs to the last frame; m_partialLoopCount sets how often frames
        // m_partialLoopStart..loopCount repeat (-1 forever, 0 once); m_partialLoops of -1 marks that phase done.
        int loopCount = (anim.m_partialLoopEnd == -1) ? animDir.GetFrameCount() - 1 : anim.m_partialLoopEnd;

        if (m_frame > loopCount && m_partialLoops != -1)
        {
          if (anim.m_partialLoopCount == -1)
          {
            m_frame = anim.m_partialLoopStart;
          }
          else if (anim.m_partialLoopCount > 0)
          {
            m_partialLoops++;
            if (m_partialLoops <= anim.m_partialLoopCount) m_frame = anim.m_partialLoopStart;
            else m_partialLoops = -1;
          }
          else
          {
            m_partialLoops = -1;
          }
        }

        if (m_frame >= animDir.GetFrameCount())
        {
          // m_loopCount counts whole-anim repeats the same way (-1 forever); when used up, the anim ends
          // and falls back to STOP.
          if (anim.m_loopCount == -1)
          {
            m_frame = 0;
            m_partialLoops = 0;
          }
          else if (anim.m_loopCount > 0)
          {
            m_loops++;
            if (m_loops <= anim.m_loopCount) { m_frame = 0; m_partialLoops = 0; }
            else needReset = true;
          }
          else
          {
            needReset = true;
          }
        }

        if (needReset)
        {
          UseAnim(m_animStop);

          // Text waiting for the anim advances here, unless it already advanced this frame or the
          // last page is still voiced.
          if (!sceneObjDirty && SceneObj_IsReducingRot())
          {
            if (!(G.m_game.PlayingVoice != null && m_textLine + m_textLineCount >= m_textInfo.LineCount()))
              SceneObj_AdjustFlagAndSpeed();
          }

          if (animGoal != null)
          {
            G.m_game.m_animLock = false;
            m_animGoal = null;
            animGoal.NextState();
          }

          if (animDialog != "")
          {
            G.m_game.m_animLock = false;
            m_animDialog = "";
            m_animSentence = 0;
            G.m_game.StartDialog(animDialog, animSentence);
          }
        }
      }
    }

    // Rectangles follow the new frame and position.
    SceneObj_ViewRectangles();

    // process messages

    if (m_message != null && m_message.m_state == 2 && G.m_game.GetScene() != null)
    {
      bool execute = false;

      // m_actionFrame says when an arrival action fires: -2 once (at frame m_actionFrame if set), -1 at the anim's
      // end, otherwise at that frame number.
      switch (m_message.m_actionFrame)
      {
        case -2: // repeat anim one time
          if (m_message.m_anim.m_actionFrame == -1)
          {
            // A frame past the end together with needReset means the anim has finished rather than
            // wrapped.
            if (cachedFrame >= animDir.GetFrameCount() && needReset)
              execute = true;
          }
          else
          {
            if (cachedFrame >= m_message.m_anim.m_actionFrame)
              execute = true;
          }
          break;

        case -1: // repeat anim to finish
          if (cachedFrame >= animDir.GetFrameCount() && needReset)
            execute = true;
          break;

        default: // wait a number of frames
          if (cachedFrame >= m_message.m_actionFrame)
            execute = true;
          break;
      }

      if (execute)
      {
        // must copy these values because handling the message
        // may reset it

        Scene curScene = G.m_game.GetScene();

        int code = m_message.m_type;
        SceneObj sceneObj = m_message.m_sceneObj;
        SubObj subObj = m_message.m_subObj;
        Obj objA = m_message.m_objA;
        Obj objB = m_message.m_objB;
        bool twice = m_message.m_twice;
        SceneLabel label = m_message.m_label;
        SceneDoor door = m_message.m_door;
        string post = m_message.m_post;
        string dialog = m_message.m_dialog;
        int startIndex = m_message.m_sentenceId;
        Goal goal = m_message.m_goal;
        int goalStatus = m_message.m_goalStateIndex;

        m_message = null;

        // Same action mapping as in Stop.
        switch (code)
        {
          case 1: G.m_game.LookAtObj(sceneObj.m_obj, subObj); break;
          case 2: G.m_game.SelectObj(sceneObj.m_obj, subObj); break;
          case 3: G.m_game.UseObjOnObj(objA, objB, subObj, twice); break;
          case 4: curScene.CheckMagnifyClick(objA, label); break;
          case 5: G.m_game.DetachObj(objA); break;
          case 6: curScene.CheckLabelClick(label); break;
          case 7: curScene.CheckDoorOpen(door); break;
          case 8: curScene.CheckMultiTouch(sceneObj.m_obj, post); break;
          case 9:
            if (goal != null && goal.m_selectedStateIndex == goalStatus)
              goal.NextState();

            if (dialog != "")
              G.m_game.StartDialog(dialog, startIndex);
            break;
        }
      }
    }

    // motion trail

    if (m_obj.m_hasTrail && (G.m_game.m_time - m_trailTime) > m_obj.m_trailInterval)
    {
      Frame frame = GetFrame();

      if (frame != null)
      {
        m_trailFrames.Insert(0, frame);

        Rectangle rectTmp = m_rcPaint;
        // Stored rectangles are shifted by the scroll so they keep their scene place as it scrolls;
        // Paint shifts them back.
        rectTmp.x += m_scene.NScrollXToScrollX() * 10;
        m_trailRects.Insert(0, rectTmp);

        // Both lists are cut together so frames and rectangles stay paired.
        if (m_trailFrames.Count > m_obj.m_trailLength)
        {
          m_trailFrames.RemoveRange(m_obj.m_trailLength, m_trailFrames.Count - m_obj.m_trailLength);
          m_trailRects.RemoveRange(m_obj.m_trailLength, m_trailRects.Count - m_obj.m_trailLength);
        }

        m_trailTime = G.m_game.m_time;
      }
    }
  }

  /// <summary>
  /// Moves one step along the router's current segment, then handles arrival, cell walk anims,
  /// facing and flag cells; a blocked flag cell sends the object back.
  /// </summary>
  public void SceneObj_UpdatePath()
  {
    // No movement during a stepwise turn.
    if (m_turnStep != -1)
      return;

    // Assumes Touch has found a sheet and router before walking was set.
    Sheet sheet = m_sheets[m_sheetIndex];

    // move the obj

    float speedX, speedY;
    GetSpeed(out speedX, out speedY);
    m_scale = GetScale(GetY());

    // The router target is read before moving, so a true result below snaps to the point aimed at.
    int scanX = sheet.m_router.m_targetX;
    int scanY = sheet.m_router.m_targetY;

    // Start position is kept for the revert when a flag cell blocks the move.
    int screenX = m_posX, screenY = m_posY;

    // The weights sin/(sin+cos) and cos/(sin+cos) blend X and Y speeds by heading; heading 0 moves
    // along Y, giving speedY 60, scale 1 and m_speed 0.016 a step of 960 thousandths.
    float sin = UnityEngine.Mathf.Abs(UnityEngine.Mathf.Sin(m_rotation));
    float cos = UnityEngine.Mathf.Abs(UnityEngine.Mathf.Cos(m_rotation));
    float ttl = sin + cos;

    bool tooClose = UnityEngine.Mathf.Approximately(ttl, 0.0f);
    float sinO = tooClose ? 0.0f : sin / ttl;
    float cosO = tooClose ? 0.0f : cos / ttl;

    int step = (int)((speedX * sinO + speedY * cosO) * m_scale * G.m_game.m_speed * 1000.0f);
    // The step stays under one tile of 16000 thousandths.
    if (step >= 15999) step = 15998;

    bool crashed = sheet.m_router.MoveScanline(m_posX, m_posY, step);

    m_posX += (int)(UnityEngine.Mathf.Sin(m_rotation) * step);
    m_posY += (int)(UnityEngine.Mathf.Cos(m_rotation) * step);

    // On a true result the position is set to the saved target and the heading is recomputed
    // towards the router's current target.
    if (crashed)
    {
      m_posX = scanX;
      m_posY = scanY;

      m_col = m_posX / 16000;
      m_row = m_posY / 16000;

      m_rotation = G.GetRotation(m_posX, m_posY, sheet.m_router.m_targetX, sheet.m_router.m_targetY);
      if (m_rotation == -1.0f) m_rotation = 0.0f;
    }

    // Arrival needs every waypoint used and the live tile equal to the target tile.
    bool arrived = (sheet.m_router.m_waypointIndex == sheet.m_router.m_waypointCount && GetTileX() == sheet.m_router.m_targetX / 16000 && GetTileY() == sheet.m_router.m_targetY / 16000);
    // Chasing a moving object keeps walking even on the target tile.
    if (m_chase != null && m_chase.m_walking != 0)
      arrived = false;

    if (arrived)
    {
      m_col = m_posX / 16000;
      m_row = m_posY / 16000;

      SceneCell cell = GetSceneCellByTile(m_col, m_row);
      if (cell != null)
      {
        // Arrival cells of these kinds snap the position through G.SnapToCellCenter.
        if (cell.HasAction() || cell.m_snapToCenter)
        {
          m_posX = G.SnapToCellCenter(m_posX);
          m_posY = G.SnapToCellCenter(m_posY);
        }
      }

      // Stop runs or starts the arrival message before the EXIT event fires.
      Stop();
      G.m_game.GetScene().CheckEvent(9, m_obj.m_uid, "EXIT", false, false, null);
    }
    else
    {
      SceneCell cell = GetSceneCell(GetX(), GetY());

      if (cell != null && cell.m_walkAnim != "" && m_anim != null)
      {
        string data = cell.m_walkAnim;
        // A leading star picks a named default or strips the star: *WALK becomes m_animWalk, *RUN
        // becomes RUN.
        if (data[0] == '*')
        {
          if (data == "*STOP") data = m_animStop;
          else if (data == "*WALK") data = m_animWalk;
          else if (data == "*TALK") data = m_animTalk;
          else data = data.Substring(1);
        }

        if (data != m_anim.m_name)
          UseAnim(data);
      }

      // rotation

      float rot = m_rotation;
      if (rot != -1.0f)
      {
        int dir = G.GetDirFromRotation14(rot);

        // if dir is not present on current animation, using 6 dir instead of 14
        if (dir != m_dir && m_anim != null && !m_anim.HasDir(dir)) dir = G.GetDirFromRotation6(rot, m_dir);

        if (dir != m_dir && m_anim != null && m_anim.HasDir(dir))
        {
          // A cell can forbid some facings; off any cell all are allowed.
          if (cell == null || cell.m_allowedDirs[dir])
          {
            SetDir(dir);
          }
        }
      }
    }

    // Runs after every step, arrived or not; a refused flag ends the walk at the start position
    // snapped to its cell centre.
    if (!SceneObj_CheckFlagAndSpeed())
    {
      // back to original position
      ResetWalking(false);

      m_posX = G.SnapToCellCenter(screenX);
      m_posY = G.SnapToCellCenter(screenY);

      m_col = m_posX / 16000;
      m_row = m_posY / 16000;

      m_rotation = 0.0f;
      m_flagTrigger = "";
    }
  }

  /// <summary>
  /// Moves the object along its active spot path by distance instead of by router, firing triggers
  /// and pausing at spots.
  /// </summary>
  public void SceneObj_UpdateSpotPath()
  {
    if (m_spotPaths == null || m_spotPaths[m_pathIndex] == null || !m_pathStarted)
      return;

    SpotPath spotPath = m_spotPaths[m_pathIndex];

    // Needs at least two spots, an index inside the path and no pause.
    if (m_obj == null || spotPath.m_spots.Length < 2 || spotPath.m_index >= spotPath.m_spots.Length ||
      spotPath.m_paused)
      return;

    Spot spot = spotPath.m_spots[spotPath.m_index];
    // m_waitTime of -1 freezes the route; a positive value is a pause that counts up in m_waitCounter.
    if (spotPath.m_waitTime == -1.0f) return;

    if (spotPath.m_waitTime > 0.0f)
    {
      spotPath.m_waitCounter += G.m_game.m_speed;
      if (spotPath.m_waitCounter < spotPath.m_waitTime)
        return;

      // The pause is over; m_waitCounter is reset when the next pause starts.
      spotPath.m_waitTime = 0.0f;
    }

    // The current spot's index field is the speed, in pixels per unit of G.m_game.m_speed.
    float loop = spot.index * G.m_game.m_speed;
    float x = m_posX / 1000.0f;
    float y = m_posY / 1000.0f;
    int i = spotPath.m_index;

    // The distance is spent across as many spots as it reaches; from (0, 0) towards (10, 0) with
    // 15 to travel, the spot is reached with 5 left for the next segment.
    while (loop > 0.0f)
    {
      i++;

      // Passing the last spot jumps back to the first and counts a lap; m_loop of -1 means loop
      // forever, otherwise the route stops after m_loop laps.
      if (i >= spotPath.m_spots.Length)
      {
        x = spotPath.m_spots[0].column;
        y = spotPath.m_spots[0].row;

        spotPath.m_index = 0;
        spotPath.m_loopCounter++;

        // After a lap the leftover distance is dropped for this frame.
        if (spotPath.m_loop == -1 || spotPath.m_loopCounter < spotPath.m_loop)
          break;

        spotPath.Stop();
        m_pathStarted = false;
        break;
      }

      Spot next = spotPath.m_spots[i];
      // Rotation and distance use integer-truncated coordinates, so sub-pixel progress along a
      // segment is not carried into them.
      float rot = G.GetRotation((int)x, (int)y, next.column, next.row);
      float dist = G.DistanceF((int)x, (int)y, next.column, next.row);

      if (loop < dist)
      {
        x += UnityEngine.Mathf.Sin(rot) * loop;
        y += UnityEngine.Mathf.Cos(rot) * loop;

        loop = 0.0f;
      }
      else
      {
        x += UnityEngine.Mathf.Sin(rot) * dist;
        y += UnityEngine.Mathf.Cos(rot) * dist;

        loop -= dist;

        spotPath.m_index++;

        bool pause = false;

        // A spot's valueA starts a pause after reaching it.
        float wt = spotPath.m_spots[spotPath.m_index].valueA;
        if (wt != 0.0f)
        {
          spotPath.m_waitTime = wt;
          spotPath.m_waitCounter = 0.0f;
          pause = true;
        }

        // Spots named other than "SPOT" fire a trigger on arrival; the trigger may halt the route
        // via m_paused.
        if (next.spotName != "SPOT")
        {
          m_scene.CheckEvent(12, m_obj.m_uid, next.spotName, false, false, null);
          if (spotPath.m_paused) break;
        }

        if (pause)
          break;
      }
    }

    // Writes the position back in thousandths.
    m_posX = (int)(x * 1000.0f);
    m_posY = (int)(y * 1000.0f);
  }

  /// <summary>
  /// Returns false when entering a flag cell is refused; fires an exit event for the old flag and
  /// an enter event for the new one only when the name changes.
  /// </summary>
  public bool SceneObj_CheckFlagAndSpeed()
  {
    string cache = m_flagTrigger;

    m_flagTrigger = GetFlagTriggerName(GetX(), GetY());
    // Same flag or still none: no events.
    if (m_flagTrigger == cache) // nothing has changed?
    {
      return true;
    }

    Scene curScene = G.m_game.GetScene();
    if (curScene == null)
    {
      return true; // no current scene, walk
    }

    if (cache != "")
    {
      // exit flag
      curScene.CheckEvent(11, m_obj.m_uid, cache, false, false, null);
    }

    bool prevent = false;

    if (m_flagTrigger != "")
    {
      // enter flag
      Variable returnValue = new Variable();
      // Any returned value other than "0" refuses entry.
      curScene.CheckEvent(10, m_obj.m_uid, m_flagTrigger, false, false, returnValue);

      if (returnValue.m_value != "0")
      {
        prevent = true;
      }
    }

    return !prevent;
  }

  /// <summary>
  /// Rebuilds m_z, m_scale, m_rcView and m_rcPaint from the current frame, hotspot and position.
  /// </summary>
  public void SceneObj_ViewRectangles()
  {
    if (m_obj == null)
      return;

    Rectangle rcFrame, rcPaint;
    Frame frame = GetFrame();

    if (frame == null)
    {
      // Without a frame both rectangles become zero-size at the hotspot's offset.
      rcFrame.x = rcFrame.y = rcFrame.width = rcFrame.height = 0;
      rcPaint.x = rcPaint.y = rcPaint.width = rcPaint.height = 0;
    }
    else
    {
      rcFrame = frame.m_rcFrame;
      rcPaint = rcFrame;
    }

    int y = GetY();
    // A fixed depth keeps the start row for layering and scaling, whatever the live y.
    m_z = m_fixedZ ? m_startY : y;

    int x = m_scene.NXtoOX(GetX(), !m_fixedX);
    int z = m_scene.NYtoOY(y);

    m_scale = GetScale(m_z);

    // Frame offsets are measured from the hotspot and scaled; x 200, frame x 0, hotspot 32 and
    // scale 0.5 give 200 - 16 = 184.
    m_rcView.x = x + (int)UnityEngine.Mathf.Round((rcFrame.x - m_obj.m_hotspotX) * m_scale);
    m_rcView.y = z + (int)UnityEngine.Mathf.Round((rcFrame.y - m_obj.m_hotspotY) * m_scale);
    m_rcView.width = (int)UnityEngine.Mathf.Round(rcFrame.width * m_scale);
    m_rcView.height = (int)UnityEngine.Mathf.Round(rcFrame.height * m_scale);

    // The paint rectangle is kept in tenths of a pixel, rounded down instead of to nearest.
    m_rcPaint.x = (int) ( x * 10 + (rcPaint.x - m_obj.m_hotspotX) * m_scale * 10 );
    m_rcPaint.y = (int) ( z * 10 + (rcPaint.y - m_obj.m_hotspotY) * m_scale * 10 );

    m_rcPaint.width = (int)(rcPaint.width * m_scale * 10);
    m_rcPaint.height = (int)(rcPaint.height * m_scale * 10);
  }

  /// <summary>
  /// Steps through the stored random frame sequence, building a new one from the anim's profile
  /// when it reaches the -1 end marker.
  /// </summary>
  public void SelectRandomFrame()
  {
    AnimDir dir = GetAnimDir();
    if (dir == null || dir.GetFrameCount() == 0)
      return;

    // The index starts at -1 after a reset, so the first call reads slot 0, finds -1 and builds a
    // sequence.
    m_randomFrameIndex++;
    int selFrame = m_randomFrames[m_randomFrameIndex];

    if (selFrame != -1)
    {
      // A stored frame outside a shorter direction falls back to 0.
      m_frame = (selFrame < dir.GetFrameCount()) ? selFrame : 0;
      return;
    }

    // Calmer profiles get longer sequences; profiles not listed get a count of 0, so the sequence
    // is empty and m_frame becomes 0.
    int count = 0;
    switch (m_anim.m_profile)
    {
      case PROFILE.ARROGANT: case PROFILE.CALM: case PROFILE.MODEST:
        count = G.Random(4, 6);
        break;
      case PROFILE.NEUTRAL: case PROFILE.PROUD: case PROFILE.SHY:
        count = G.Random(2, 5);
        break;
      case PROFILE.ANGRY: case PROFILE.HYSTERIC: case PROFILE.NERVOUS:
        count = G.Random(1, 3);
        break;
    }

    // Frames split into three equal bands of max frames each; e.g. 10 frames gives max 3, bands
    // 0-2, 3-5, 6-8, and frame 9 is never picked. Under 3 frames max is 0, no frame is chosen and
    // the next call starts an empty sequence again.
    int max = dir.GetFrameCount() / 3;
    if (max == 0)
    {
      m_randomFrames[0] = -1;
      m_randomFrameIndex = -1;
      return;
    }

    // From band 0 the next sequence jumps to band 1 or 2 with profile-weighted odds; from any
    // other band modeNext stays 0 and it returns to band 0. With max 3, frame 1 is band 0 and
    // frame 4 is band 1.
    int mode = m_frame / max;
    int modeNext = 0;

    if (mode == 0)
    {
      switch (m_anim.m_profile)
      {
        case PROFILE.MODEST: case PROFILE.NERVOUS: case PROFILE.SHY:
          modeNext = G.Random(6) == 0 ? 2 : 1;
          break;
        case PROFILE.NEUTRAL: case PROFILE.CALM: case PROFILE.HYSTERIC:
          modeNext = G.Random(2) == 0 ? 1 : 2;
          break;
        case PROFILE.ANGRY: case PROFILE.ARROGANT: case PROFILE.PROUD:
          modeNext = G.Random(6) == 0 ? 1 : 2;
          break;
      }
    }

    m_randomFrameIndex = 0;
    // The end marker goes right after the picks, so the next call past them builds a new sequence.
    m_randomFrames[count] = -1;

    for (int i = 0; i < count; i++)
    {
      int select = 0;
      // With one frame a band there is nothing else to pick, so the picks repeat.
      do
      {
        // Rejects a repeat of the previous pick and, for NEUTRAL, the same offset within the band
        // as the previous pick.
        select = modeNext * max + G.Random(max);
      } while (max > 1 && (i > 0 && select == m_randomFrames[i - 1] || (m_anim.m_profile == PROFILE.NEUTRAL && i > 0 && m_randomFrames[i - 1] % max == select % max)));

      m_randomFrames[i] = select;
    }

    m_frame = (m_randomFrames[m_randomFrameIndex] == -1) ? 0 : m_randomFrames[m_randomFrameIndex];
  }

  /// <summary>
  /// Draws the trail, oldest faintest, then the current frame, each through the path chosen by
  /// mesh, blend mode and layer.
  /// </summary>
  public void Paint()
  {
    if (m_visible != 1 || m_obj.m_hidden)
      return;

    Frame frame = GetFrame();

    if (m_obj.m_hasTrail)
    {
      for (int i = 0; i < m_trailFrames.Count; i++)
      {
        // Opacity falls with age; a trail length of 4 gives 0.75, 0.5, 0.25 and 0.
        float percent = 1.0f - (i + 1) / (float)m_obj.m_trailLength;

        Frame f = m_trailFrames[i];
        Rectangle rcTrail = m_trailRects[i];
        // Removes the scroll offset added at capture so the trail keeps its scene place.
        rcTrail.x -= m_scene.NScrollXToScrollX() * 10;

        // The off-screen test works in whole pixels, hence the division by ten.
        if (f != null && f.m_sprite != null && !m_scene.IsSceneObjOffScreen(rcTrail.x / 10, rcTrail.width / 10))
        {
          f.m_sprite.UpdateSpriteRenderer();

          if (m_obj.m_isColorMesh) G.m_graphics.DrawColorMeshFrame(f, rcTrail, percent, m_blend);
          else if (m_blend == BLEND.SOFTLIGHT)
          {
            // The soft-light material takes the frame texture only for this draw and is cleared
            // afterwards.
            G.m_softLightMaterial.mainTexture = f.m_sprite.m_texture;
            G.m_graphics.SetLayoutRect(rcTrail);
            G.m_graphics.SetUV(f.m_source, f.m_sprite.m_width, f.m_sprite.m_height, f.m_rotated, f.m_flipped);
            G.m_graphics.Draw(G.m_softLightMaterial, percent, BLEND.DEFAULT);
            G.m_graphics.ResetUV();
            G.m_softLightMaterial.mainTexture = null;
          }
          else if (f.m_layer == -1) G.m_graphics.DrawFrame(f, rcTrail, percent, m_blend);
          else G.m_graphics.DrawFrameColors(m_obj.m_colors, f, rcTrail, percent, m_blend);

          // The current frame's renderer is left alone, since it is drawn again below.
          if (f != frame)
            f.m_sprite.ClearRenderer();
        }
      }
    }

    if (frame != null && frame.m_sprite != null && !m_scene.IsSceneObjOffScreen(m_rcPaint.x / 10, m_rcPaint.width / 10))
    {
      frame.m_sprite.UpdateSpriteRenderer();

      if (m_obj.m_isColorMesh) G.m_graphics.DrawColorMeshFrame(frame, m_rcPaint, 1.0f, m_blend);
      else if (m_blend == BLEND.SOFTLIGHT)
      {
        G.m_softLightMaterial.mainTexture = frame.m_sprite.m_texture;
        G.m_graphics.SetLayoutRect(m_rcPaint);
        G.m_graphics.SetUV(frame.m_source, frame.m_sprite.m_width, frame.m_sprite.m_height, frame.m_rotated, frame.m_flipped);
        G.m_graphics.Draw(G.m_softLightMaterial, 1.0f, BLEND.DEFAULT);
        G.m_graphics.ResetUV();
        G.m_softLightMaterial.mainTexture = null;
      }
      else if (frame.m_layer == -1) G.m_graphics.DrawFrame(frame, m_rcPaint, 1.0f, m_blend);
      else G.m_graphics.DrawFrameColors(m_obj.m_colors, frame, m_rcPaint, 1.0f, m_blend);
    }
  }

  /// <summary>
  /// Lays out and draws the current page of speech text, keeping it inside the UI and scrolling the
  /// scene once per page when it overflows.
  /// </summary>
  public void PaintText()
  {
    if (m_textLine == -1 || G.m_game.m_subtitleMode == 0 || !G.m_game.m_showSpeechText)
      return;

    // get real lines count

    int linesCount = 0;
    // Only lines with a non-zero vertical position are drawn.
    for (int i = 0; i < m_textLineCount; i++)
    {
      int index = m_textLine + i;
      if (m_textInfo.LinePositions[index].y != 0)
        linesCount++;
    }

    if (linesCount == 0)
      return;

    string[] lines = new string[linesCount];
    Point[] origins = new Point[linesCount];

    int borderX = G.m_game.GetFont().m_spaceWidth;
    int borderY = G.m_game.GetFont().m_maxHeight / 2;

    int cx = 0, cy = 0;

    // Narrator text sits centred at the bottom of the UI; other text follows the object.
    if (m_obj == null || m_obj.m_isNarrator)
    {
      cx = G.m_rcViewUI.x + G.m_rcViewUI.width / 2;
      cy = G.m_rcViewUI.Bottom();
    }
    else
    {
      cx = m_scene.OXtoVX(m_textPos.x);
      cy = m_scene.OYtoVY(m_textPos.y);
    }

    // The text base may not go below the UI's bottom border.
    if (cy > G.m_rcViewUI.Bottom() - borderY)
      cy = G.m_rcViewUI.Bottom() - borderY;

    // Scene-space horizontal extent of the page, used to decide whether to scroll.
    int totalMin = m_scene.m_width, totalMax = 0;

    for (int i = 0; i < m_textLineCount; i++)
    {
      int index = m_textLine + i;
      if (m_textInfo.LinePositions[index].y != 0)
      {
        int xMin = m_scene.VXtoOX(cx - m_textInfo.LinePositions[index].x / 2 + m_textInfo.LineBounds[index].x);
        if (xMin < totalMin) totalMin = xMin;
        xMin = m_scene.VXtoOX(cx - m_textInfo.LinePositions[index].x / 2 + m_textInfo.LineBounds[index].Right());
        if (xMin > totalMax) totalMax = xMin;
      }
    }

    int totalMinScene = m_scene.NXtoOX(totalMin, true);
    int totalMaxScene = m_scene.NXtoOX(totalMax, true);

    if (!m_textScrolled)
    {
      m_textScrolled = true;

      if (totalMinScene < G.m_rcViewUI.x)
        m_scene.StartGotoScene(totalMin, true);
      else if (totalMaxScene > G.m_rcViewUI.Right())
        m_scene.StartGotoScene(totalMax, false);
    }

    int posY = cy;
    // A page whose top would be above the UI is pushed down by the overflow.
    if (cy - m_textInfo.LinePositions[m_textLine].y < G.m_rcViewUI.y)
      posY += G.m_rcViewUI.y - (cy - m_textInfo.LinePositions[m_textLine].y);

    int localMin = 0;
    int localMax = 0;

    // localMin is the largest overflow past the left border and localMax past the right; both
    // shifts apply to every line.
    for (int i = 0; i < m_textLineCount; i++)
    {
      int index = m_textLine + i;
      if (m_textInfo.LinePositions[index].y != 0)
      {
        int px = cx - m_textInfo.LinePositions[index].x / 2 + m_textInfo.LineBounds[index].x;

        if (px < borderX)
        {
          px = borderX - px;
          if (px > localMin) localMin = px;
        }
        else if (px + m_textInfo.LineBounds[index].width > G.m_rcViewUI.Right() - borderX)
        {
          px = px + m_textInfo.LineBounds[index].width - (G.m_rcViewUI.Right() - borderX);
          if (px > localMax) localMax = px;
        }
      }
    }

    int lineIndex = 0;
    for (int i = 0; i < m_textLineCount; i++)
    {
      int index = m_textLine + i;
      if (m_textInfo.LinePositions[index].y != 0)
      {
        int px = cx - m_textInfo.LinePositions[index].x / 2 + m_textInfo.LineBounds[index].x;

        px += localMin;
        px -= localMax;

        int py = posY - m_textInfo.LinePositions[index].y + m_textInfo.LineBounds[index].y;

        lines[lineIndex] = m_textInfo.Lines[index];
        origins[lineIndex] = new Point(px, py);
        lineIndex++;
      }
    }

    // Text without an Obj uses the game's colour, otherwise the object's own.
    if (m_obj == null)
      G.m_game.GetFont().Draw(G.m_game.m_textColor, lines, origins, G.m_game.m_drawTextBack, -1.0f);
    else
      G.m_game.GetFont().Draw(m_obj.m_textColor, lines, origins, G.m_game.m_drawTextBack, -1.0f);
  }

  // Run by Scene after every object's Update: rebuilds depth and rectangles from the final position.
  public void CheckFinalMove()
  {
    SceneObj_ViewRectangles();
    // An object counts as placed this frame only when visible and showing a frame.
    m_placing = m_visible == 1 && GetFrame() != null;
  }

  /// <summary>
  /// m_isHero is set only here, so it reflects m_heroObjs as it was at the time of the call.
  /// </summary>
  public void MegaFixHeroLayers()
  {
    m_isHero = System.Array.IndexOf(m_scene.m_heroObjs, this) >= 0;
  }
}
