public class Box
{
    /// <summary>
    /// The values are the type codes read from the game data, so they must not be renumbered.
    /// </summary>
    public enum TYPE
    {
        START = 257,
        END = 260,
        PUZZLE = 256,
        STEP = 258,
        CINEMATIC = 259,
        DESTINY = 261,
    }

    public Box.TYPE m_type;
    public int m_id;
    public string m_name;
    public string m_cinematic;
    public string m_step;
    public Script m_onEnter;
    public Script m_onExit;
    public bool m_scripted;
    public int[] m_parentIds;
    public int[] m_childIds;
    public Box[] m_parents;
    public Box[] m_children;
    public string m_path;
    public int m_idDestinyChoice;
    public bool m_initialSuccess;
    public Box[] m_defaultChildren;
    public bool m_success;
    public bool m_entered;
    public bool m_exited;

    /// <summary>
    /// The depth is one more than the number of dots in the path, so "a.b" gives 2 and an empty
    /// path gives 1.
    /// </summary>
    public int GetDepth()
    {
        int count = 1;
        for (int i = 0; i < m_path.Length; ++i)
        {
            if (m_path[i] == '.')
            {
                (count)++;
            }
        }
        return count;
    }

    public bool HasInitialSuccessChild()
    {
        for (int i = 0; i < m_children.Length; ++i)
        {
            if (m_children[i].m_initialSuccess)
            {
                return true;
            }
        }
        return false;
    }

    public void Succeed()
    {
        // This is idempotent; the flag is raised only on the first success of a puzzle or destiny
        // box.
        if (m_success) return;

        m_success = true;
        if (G.m_game.m_autoSave)
        {
            Box.TYPE type = m_type;
            if (type == Box.TYPE.PUZZLE || type == Box.TYPE.DESTINY)
            {
                G.m_game.m_saveRequested = true;
            }
        }
    }
}
