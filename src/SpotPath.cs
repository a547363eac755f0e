/// <summary>
/// Tracks position, waiting, pausing and loop counts while moving along m_spots. Start and Stop
/// both rewind to index 0 and clear the wait time, pause flag and loop counter. They differ only in
/// m_loop, which Start takes from its caller and Stop sets to -1.
/// </summary>
public class SpotPath
{
    public Spot[] m_spots;

    public int m_index;

    public float m_waitCounter;

    public float m_waitTime;

    public bool m_paused;
    public int m_loop;

    public int m_loopCounter;

    public void Start(int loop)
    {
        m_index = 0;
        m_waitTime = 0f;
        m_paused = false;
        m_loop = loop;
        m_loopCounter = 0;
    }

    public void Stop()
    {
        m_index = 0;
        m_waitTime = 0f;
        m_paused = false;
        m_loop = -1;
        m_loopCounter = 0;
    }
    public void Pause()
    {
        m_paused = true;
    }

    public void Resume()
    {
        m_paused = false;
    }

    /// <summary>
    /// Only a m_waitTime of exactly -1 is reset to zero.
    /// </summary>
    public void Continue()
    {
        if (m_waitTime == -1f)
        {
            m_waitTime = 0f;
        }
    }
}
