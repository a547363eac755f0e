/*
 * Loads audio files one at a time from a first-in, first-out queue of FileItem records and reports
 * each result back to the Sound that asked for it. OpenAudioFile appends a request and starts the
 * Streaming coroutine only when the queue was empty, so a single coroutine drains it. Cancel only
 * flags entries, and Streaming removes them once they reach the head. Streaming opens a WWW
 * request for the head item, polls it each frame, calls the success, failure or cancelled
 * callback, and sets m_progress from the head's download.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// One queued load. It stays at the head of the queue until its load ends or it is cancelled.
/// </summary>
public class FileItem
{
    // Variables
    public string m_path = "";
    public Sound m_sound;
    /// <summary>
    /// Created by Streaming only when the item reaches the head, so items further back have none.
    /// </summary>
    public WWW m_www;
    public bool m_cancelled = false;
    public float m_progress = 0.0f;
}

public class FileBehavior : MonoBehaviour
{
    // Statics
    public static FileBehavior Instance;

    private void Awake()
    {
        Instance = this;
    }

    // Variables
    List<FileItem> m_items = new List<FileItem>();
    float m_startTime = 0.0f;

    public float m_progress = 0.0f;

    // Methods
    public bool IsBusy(float duration = 0.0f)
    {
        // With duration 0 this only says whether anything is queued. Otherwise it is true only
        // after more than duration seconds since the queue last started: started at 10 and now
        // 11.5 with duration 2 gives false.
        bool busy = m_items.Count != 0;
        if (busy == false || duration == 0.0f)
            return busy;

        return Time.time - m_startTime > duration;
    }

    public int GetProgress()
    {
        // Truncates the 0..1 fraction, so 0.456 gives 45.
        return (int)(m_progress * 100.0f);
    }

    public void OpenAudioFile(Sound sound, string path)
    {
        FileItem item = new FileItem();
        item.m_sound = sound;
        item.m_path = path;
        m_items.Add(item);

        // A second request while one is loading is only queued, because the running coroutine will
        // reach it.
        if (m_items.Count == 1)
        {
            m_startTime = Time.time;
            StartCoroutine(Streaming());
        }
    }

    public void Cancel(Sound sound)
    {
        for (int i = 0; i < m_items.Count; i++)
        {
            // Flags every queued item for this Sound.
            if (m_items[i].m_sound == sound)
                m_items[i].m_cancelled = true;
        }
    }

    IEnumerator Streaming()
    {
        while (m_items.Count > 0)
        {
            FileItem item = m_items[0];
            if (item.m_cancelled)
            {
                if (item.m_sound != null)
                    item.m_sound.CallbackAboutGettingMusicCancelled();

                if (item.m_www != null)
                    item.m_www.Dispose();
                m_items.RemoveAt(0);
            }
            else
            {
                if (item.m_www == null)
                    item.m_www = new WWW(item.m_path);

                // An unfinished request leaves the item at the head for the next frame.
                if (item.m_www.isDone == true)
                {
                    // WWW reports success as a null or empty error.
                    if (item.m_www.error == null || item.m_www.error == "")
                    {
                        if (item.m_cancelled)
                            Debug.Log("WWW cancelled");

                        if (item.m_sound != null)
                        {
                            // The WWW is handed to the Sound here and not disposed, unlike in the
                            // failure and cancel paths.
                            item.m_sound.CallbackAboutGettingMusicSuccess(item.m_www, item.m_path);
                        }
                        m_items.RemoveAt(0);
                    }
                    else
                    {
                        if (item.m_sound != null)
                        {
                            item.m_sound.CallbackAboutGettingMusicFailed();
                        }
                        item.m_www.Dispose();
                        m_items.RemoveAt(0);
                    }
                }
            }

            // Progress tracks only the head item: 1 once the queue is empty, and 0 until the head
            // has a request.
            m_progress = m_items.Count == 0 ? 1.0f : m_items[0].m_www != null ? m_items[0].m_www.progress : 0.0f;

            // Handles at most one item per frame. The coroutine ends without yielding once the
            // queue empties, and the next OpenAudioFile starts a new one.
            if (m_items.Count > 0)
                yield return null;
        }
    }

    void Update()
    {
    }
}
