/*
 * Runs a scenario graph of boxes read from an asset. Load reads every box, links parents and
 * children by id in a second pass, then calls Reset, which marks box 0 entered and succeeded and
 * makes it the only stack entry. Process walks the stack over and over: it enters boxes whose
 * parents have exited, exits boxes that have succeeded and pushes their children, stopping when a
 * pass adds nothing. Succeed(int) lets game code complete a puzzle box, and m_steps keeps a nested
 * list of step names that STEP boxes update. Progress can be saved to JSON and restored from JSON
 * or from a binary asset.
 */
using System;
using System.Collections.Generic;
using Config = G;

public class Scenario
{
    /// <summary>
    /// Boxes in asset order; Reset treats index 0 as the start box.
    /// </summary>
    public Box[] m_boxes;
    public Dictionary<int, Box> m_boxById;
    /// <summary>
    /// Boxes being processed; a box leaves once it has exited and its children have been added.
    /// </summary>
    public List<Box> m_stack = new List<Box>();
    /// <summary>
    /// Nested step names, with the innermost last, kept up to date by STEP boxes in ProcessBox.
    /// </summary>
    public List<string> m_steps = new List<string>();

    public void Load(Asset asset)
    {
        // Each box is read in a fixed field order, so the asset layout must match exactly,
        // including the destiny choice int that is present only when the debug flag is set.
        m_boxes = new Box[asset.ReadInt()];
        m_boxById = new Dictionary<int, Box>(m_boxes.Length);

        for (int i = 0; i < m_boxes.Length; ++i)
        {
            m_boxes[i] = new Box();
            m_boxes[i].m_type = (Box.TYPE)asset.ReadSmallInt();
            m_boxes[i].m_id = asset.ReadInt();
            // Dictionary.Add throws on a duplicate id.
            m_boxById.Add(m_boxes[i].m_id, m_boxes[i]);

            m_boxes[i].m_name = "";
            m_boxes[i].m_cinematic = "";
            m_boxes[i].m_step = "";

            if (m_boxes[i].m_type == Box.TYPE.CINEMATIC)
            {
                m_boxes[i].m_name = asset.ReadString();
                m_boxes[i].m_cinematic = asset.ReadString();
            }
            else if (m_boxes[i].m_type == Box.TYPE.STEP)
            {
                m_boxes[i].m_step = asset.ReadString();
            }

            // Each script gets a back reference to the box that owns it.
            m_boxes[i].m_onEnter = asset.ReadScript();
            m_boxes[i].m_onEnter.m_box = m_boxes[i];

            m_boxes[i].m_onExit = asset.ReadScript();
            m_boxes[i].m_onExit.m_box = m_boxes[i];

            m_boxes[i].m_path = asset.ReadString();

            m_boxes[i].m_parentIds = new int[asset.ReadByte()];
            m_boxes[i].m_parents = new Box[m_boxes[i].m_parentIds.Length];
            for (int j = 0; j < m_boxes[i].m_parentIds.Length; ++j)
            {
                m_boxes[i].m_parentIds[j] = asset.ReadInt();
            }

            m_boxes[i].m_childIds = new int[asset.ReadByte()];
            m_boxes[i].m_children = new Box[m_boxes[i].m_childIds.Length];
            // Default children share the same array as m_children; SaveJson compares these
            // references to spot a redirected box, and Reset restores them.
            m_boxes[i].m_defaultChildren = m_boxes[i].m_children;
            for (int j = 0; j < m_boxes[i].m_childIds.Length; ++j)
            {
                m_boxes[i].m_childIds[j] = asset.ReadInt();
            }

            m_boxes[i].m_initialSuccess = (asset.ReadByte() != 0);

            // Outside debug, m_idDestinyChoice stays 0 for every box.
            if (Config.m_game.m_debug)
            {
                m_boxes[i].m_idDestinyChoice = asset.ReadInt();
            }
        }
        // Links are resolved only after all boxes exist, because an id may point to a later box;
        // an unknown id leaves a null entry. The id arrays are dropped once resolved.
        for (int i = 0; i < m_boxes.Length; ++i)
        {
            for (int j = 0; j < m_boxes[i].m_parents.Length; ++j)
            {
                m_boxes[i].m_parents[j] = GetBox(m_boxes[i].m_parentIds[j]);
            }
            for (int j = 0; j < m_boxes[i].m_children.Length; ++j)
            {
                m_boxes[i].m_children[j] = GetBox(m_boxes[i].m_childIds[j]);
            }
            m_boxes[i].m_parentIds = null;
            m_boxes[i].m_childIds = null;
        }

        Reset();
    }

    public void Reset()
    {
        for (int i = 0; i < m_boxes.Length; ++i)
        {
            m_boxes[i].m_children = m_boxes[i].m_defaultChildren;
            m_boxes[i].m_success = m_boxes[i].m_initialSuccess;
            m_boxes[i].m_entered = false;
            m_boxes[i].m_exited = false;
            m_boxes[i].m_scripted = false;
        }
        // A box with no parents can never pass the entry check in ProcessBox, so box 0 is entered
        // and succeeded here.
        m_boxes[0].m_entered = true;
        m_boxes[0].Succeed();
        m_stack.Clear();
        m_stack.Add(m_boxes[0]);

        m_steps.Clear();

        // Sentences tied to boxes that start out succeeded become visible if their dialog allows
        // it, as Succeed(int) does for later successes.
        for (int i = 0; i < m_boxes.Length; ++i)
        {
            if (m_boxes[i].m_success)
            {
                for (int j = 0; j < Config.m_game.m_allSentences.Count; ++j)
                {
                    Sentence son = Config.m_game.m_allSentences[j];
                    if (son.m_onSuccess == m_boxes[i].m_id && son.m_dialog.CanShow(son.m_id))
                    {
                        son.m_visible = true;
                    }
                }
            }
        }
    }

    public void SaveJson(JsonObj json)
    {
        JsonArray boxes = json.AddArray("boxes");
        for (int i = 0; i < m_boxes.Length; ++i)
        {
            JsonObj j = boxes.AddObj();
            j.AddInt("id", m_boxes[i].m_id);
            // -1 means the box still has its default children; otherwise only the first id of the
            // redirected list is stored.
            j.AddInt("target", m_boxes[i].m_children == m_boxes[i].m_defaultChildren ? -1 : m_boxes[i].m_children[0].m_id);
            j.AddBool("success", m_boxes[i].m_success);
            j.AddBool("enter", m_boxes[i].m_entered);
            j.AddBool("exit", m_boxes[i].m_exited);
            j.AddBool("script", m_boxes[i].m_scripted);
        }

        JsonArray stack = json.AddArray("stack");
        for (int i = 0; i < m_stack.Count; ++i)
        {
            stack.AddInt(m_stack[i].m_id);
        }

        JsonArray steps = json.AddArray("steps");
        for (int i = 0; i < m_steps.Count; ++i)
        {
            steps.AddString(m_steps[i]);
        }
    }

    /// <summary>
    /// Reads a binary save in this order: for each box, a redirect flag with an optional target id,
    /// then the success, enter, exit and script flags; after that, a stack count and that many box
    /// ids. Boxes must appear in the same order as m_boxes.
    /// </summary>
    public void LoadState(Asset asset)
    {
        for (int i = 0; i < m_boxes.Length; ++i)
        {
            if (asset.ReadBool())
            {
                // A redirected box gets exactly one child.
                m_boxes[i].m_children = new Box[1];
                m_boxes[i].m_children[0] = GetBox(asset.ReadInt());
            }
            m_boxes[i].m_success = asset.ReadBool();
            m_boxes[i].m_entered = asset.ReadBool();
            m_boxes[i].m_exited = asset.ReadBool();
            m_boxes[i].m_scripted = asset.ReadBool();
        }

        m_stack.Clear();
        int count = asset.ReadInt();
        for (int i = 0; i < count; ++i)
        {
            m_stack.Add(GetBox(asset.ReadInt()));
        }
    }

    /// <summary>
    /// A missing object or an unknown id skips that entry, and an unknown target leaves the
    /// children unchanged, so the rest of the save still loads.
    /// </summary>
    public void LoadJson(JsonObj json)
    {
        JsonArray boxes = json.GetArray("boxes", false);
        if (boxes != null)
        {
            for (int k = 0; k < boxes.Count(); ++k)
            {
                JsonObj o = boxes.GetObj(k);

                if (o == null)
                {
                    continue;
                }

                int id = o.GetInt("id");

                Box box = GetBox(id);
                if (box == null)
                {
                    continue;
                }

                int target = o.GetInt("target");
                if (target != -1 && GetBox(target) != null)
                {
                    box.m_children = new Box[1];
                    box.m_children[0] = GetBox(target);
                }

                box.m_success = o.GetBool("success");
                box.m_entered = o.GetBool("enter");
                box.m_exited = o.GetBool("exit");
                box.m_scripted = o.GetBool("script");
            }
        }

        // Stack ids are appended in saved order, and unknown ids are skipped.
        JsonArray stack = json.GetArray("stack", false);
        if (stack != null)
        {
            for (int j = 0; j < stack.Count(); ++j)
            {
                int id = stack.GetInt(j);

                Box box = GetBox(id);
                if (box == null)
                {
                    continue;
                }
                m_stack.Add(box);
            }
        }

        JsonArray steps = json.GetArray("steps", false);
        if (steps != null)
        {
            for (int j = 0; j < steps.Count(); ++j)
            {
                m_steps.Add(steps.GetString(j));
            }
        }
    }

    /// <summary>
    /// In each pass, every stack box is processed first, then exited boxes are removed and the
    /// collected children are appended. A child is therefore handled in the next pass, and it can
    /// enter and exit in that same call if it has already succeeded.
    /// </summary>
    public void Process()
    {
        List<Box> next = new List<Box>();
        do
        {
            next.Clear();
            for (int i = 0; i < m_stack.Count; ++i)
            {
                ProcessBox(m_stack[i], next);
            }

            // Decrementing i after RemoveAt keeps the next element from being skipped.
            for (int i = 0; i < m_stack.Count; ++i)
            {
                if (m_stack[i].m_exited)
                {
                    m_stack.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < next.Count; ++i)
            {
                m_stack.Add(next[i]);
            }
        }
        while (next.Count > 0);
    }

    /// <summary>
    /// Handles entry and exit in one call: the box enters when its parents allow it, then exits
    /// once it has succeeded, adding its children to newStack without duplicates.
    /// </summary>
    public void ProcessBox(Box box, List<Box> newStack)
    {
        if (!box.m_entered)
        {
            int count = 0;

            // Parents deeper than this box are optional and count only once they have exited; all
            // parents at the same or a lower depth must have exited, or entry waits. Example: a
            // depth 2 box with parents at depth 1 and depth 3 enters as soon as the depth 1 parent
            // exits.
            for (int i = 0; i < box.m_parents.Length; i++)
            {
                if (box.m_parents[i].GetDepth() > box.GetDepth())
                {
                    if (box.m_parents[i].m_exited)
                    {
                        (count)++;
                    }
                }
                else
                {
                    if (!box.m_parents[i].m_exited)
                    {
                        return;
                    }
                    (count)++;
                }
            }

            // At least one exited parent is needed, so a box with no parents never enters here.
            if (count == 0)
            {
                return;
            }

            box.m_onEnter.Run();
            box.m_entered = true;

            // START, STEP and END boxes succeed on entry. A CINEMATIC box that has not yet
            // succeeded is sent to the cinematic player, and other types stay unsucceeded here.
            switch (box.m_type)
            {
                case Box.TYPE.START:
                case Box.TYPE.STEP:
                case Box.TYPE.END:
                    box.Succeed();
                    break;
                case Box.TYPE.CINEMATIC:
                    if (!box.m_success)
                    {
                        (Config.m_game.m_cinematicPlayer).Request(box);
                    }
                    break;
            }
        }

        if (!box.m_exited)
        {
            if (!box.m_success) { return; }
            // Skips onExit when Succeed(int) has already run it.
            if (!box.m_scripted)
            {
                box.m_onExit.Run();
            }
            box.m_exited = true;

            // A DESTINY box with several children follows only the child whose id is
            // m_idDestinyChoice, and falls back to the first child when that id is not found.
            if (box.m_type == Box.TYPE.DESTINY && box.m_children.Length > 1)
            {
                Box next = Config.m_game.m_scenario.GetBox(box.m_idDestinyChoice);
                if (next == null)
                {
                    next = box.m_children[0];
                }

                if (newStack.IndexOf(next) == -1)
                {
                    newStack.Add(next);
                }
            }
            else
            {
                for (int i = 0; i < box.m_children.Length; ++i)
                {
                    Box next2 = box.m_children[i];
                    if (newStack.IndexOf(next2) == -1)
                    {
                        newStack.Add(next2);
                    }
                }
            }

            // A name ending in _in pushes the base name, and _out pops it only if it is the
            // innermost step. A plain name starts the list or replaces its single entry; any other
            // case raises an alert. Example: "cave_in" pushes "cave", then "cave_out" removes it.
            if (box.m_type == Box.TYPE.STEP)
            {
                int jLen = box.m_step.Length;
                if (box.m_step.EndsWith("_in", StringComparison.Ordinal))
                {
                    m_steps.Add(box.m_step.Substring(0, jLen - 3));
                }
                else if (box.m_step.EndsWith("_out", StringComparison.Ordinal))
                {
                    string substr = box.m_step.Substring(0, jLen - 4);
                    if (m_steps.Count > 0 && m_steps[m_steps.Count - 1] == substr)
                    {
                        m_steps.RemoveAt(m_steps.Count - 1);
                    }
                    else
                    {
                        Config.Alert("Step in/out error: " + box.m_step);
                    }
                }
                else if (m_steps.Count == 0)
                {
                    m_steps.Add(box.m_step);
                }
                else if (m_steps.Count == 1)
                {
                    m_steps[0] = box.m_step;
                }
                else
                {
                    Config.Alert("Step in/out error: " + box.m_step);
                }
            }

            // An END box with no children finishes the game: it changes the scene, sets the
            // finished flags and opens the menu.
            if (box.m_type == Box.TYPE.END && box.m_children.Length == 0)
            {
                Config.m_game.m_inventoryOpen = false;
                Config.m_game.ChangeScene("", true, false);
                Config.m_game.m_gameFinished = true;
                Config.m_game.m_menu.m_gameEnded = true;
                Config.m_game.m_menu.Open(10, false, true, false);
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public Box GetBox(int id)
    {
        Box box;
        if (!m_boxById.TryGetValue(id, out box))
        {
            return null;
        }
        return box;
    }

    /// <summary>
    /// Completes a PUZZLE box from outside the graph walk. Id 0, an unknown id or another box type
    /// returns false. A box not yet entered raises an alert listing its unsucceeded parent ids and
    /// returns false. An already succeeded box returns true and nothing more happens to it.
    /// </summary>
    public bool Succeed(int id)
    {
        if (id == 0)
        {
            return false;
        }
        Box box = GetBox(id);
        if (box == null)
        {
            return false;
        }
        if (box.m_type != Box.TYPE.PUZZLE)
        {
            return false;
        }
        if (!box.m_entered)
        {
            string ln = "";
            for (int i = 0; i < box.m_parents.Length; ++i)
            {
                if (!box.m_parents[i].m_success)
                {
                    ln = ln + (box.m_parents[i].m_id).ToString() + ",";
                }
            }
            Config.Alert("success failed (box not started) #" + box.m_id + "/" + ln);
            return false;
        }
        Config.m_game.Trace("success ok #" + id);
        if (box.m_success)
        {
            return true;
        }
        box.Succeed();

        for (int i = 0; i < Config.m_game.m_allSentences.Count; ++i)
        {
            Sentence son = Config.m_game.m_allSentences[i];
            if (son.m_onSuccess == id && son.m_dialog.CanShow(son.m_id))
            {
                son.m_visible = true;
            }
        }

        // m_scripted is set before onExit runs, so ProcessBox does not run onExit again when the
        // box exits.
        box.m_scripted = true;
        box.m_onExit.Run();
        return true;
    }

    public bool IsSucceeded(int id)
    {
        Box box = GetBox(id);
        if (box != null && box.m_success)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Active means entered but not yet succeeded.
    /// </summary>
    public bool IsActive(int id)
    {
        Box box = GetBox(id);
        if (box != null && box.m_entered && !box.m_success)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Searches every step, starting from the innermost one.
    /// </summary>
    public bool IsInStep(string name)
    {
        for (int i = m_steps.Count - 1; i >= 0; --i)
        {
            if (m_steps[i] == name)
            {
                return true;
            }
        }
        return false;
    }
}
