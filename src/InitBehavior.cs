/*
 * Runs startup as a step counter that advances across frames. Awake initializes G with the screen
 * size, and Start moves to step 1. After 0.1 seconds, Update starts a worker thread that only
 * advances the step. Step 3 calls G.Done, and step 4 waits one more second before settling at 5.
 */
using UnityEngine;

using System.Threading;

public class InitBehavior : MonoBehaviour
{
    float m_startTime = 0.0f;
    int m_step = 0;

    Thread m_thread;

    void Awake()
    {
        G.Init(Screen.width, Screen.height, Screen.fullScreen);
        m_startTime = Time.time;
    }

    void Start()
    {
        m_step++;
    }

    void Update()
    {
        switch (m_step)
        {
            // Thread initialize
            case 1:
                if (Time.time - m_startTime > 0.1f)
                {
                    // The step moves to 2 before the thread starts, so the thread's increment
                    // lands on 3.
                    m_step++;
                    m_thread = new Thread(OnThreadStart);
                    m_thread.Start();
                }
                break;
            case 2:
                break;
            case 3:
                // Application ready
                m_step++;
                G.Done();
                m_startTime = Time.time;
                break;
            case 4:
                if (Time.time - m_startTime > 1.0f)
                    m_step++;
                break;
            default:
                break;
        }
    }

    void OnThreadStart()
    {
        m_step++;
    }
}
