/*
 * A singleton wrapper around a Facepunch.Steamworks Client for one app ID. Init must succeed
 * before the achievement methods are called, because they use m_client without a null check.
 * Update pumps the client each frame while it exists, and OnDestroy disposes it.
 */
using UnityEngine;

using Facepunch.Steamworks;

public class SteamworksBehavior : MonoBehaviour
{
    // Statics
    public static SteamworksBehavior Instance;

    private void Awake()
    {
        Instance = this;
    }

    // Variables
    public uint m_appID;
    Client m_client;

    // Methods
    public void Disable()
    {
        GameObject obj = GameObject.Find("Steamworks");
        obj.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
        // m_client stays null until Init succeeds and again after OnDestroy.
        if (m_client == null)
            return;

        try
        {
            m_client.Update();
        }
        finally
        {
        }
    }

    void OnDestroy()
    {
        if (null != m_client)
        {
            m_client.Dispose();
            m_client = null;
        }
    }

    public bool Init(string appID)
    {
        // The G.ToInt result is cast to uint, and 0 counts as no app ID, so Init fails without
        // creating a client.
        m_appID = (uint)G.ToInt(appID);
        if (m_appID == 0)
            return false;

        Config.ForUnity(Application.platform.ToString());

        m_client = new Client(m_appID);
        // An invalid client is dropped, so Update and OnDestroy skip it.
        if (m_client.IsValid == false)
        {
            m_client = null;
            return false;
        }

        return true;
    }

    public bool NeedToQuit()
    {
        // Relies on the m_appID that Init stored.
        if (Client.RestartIfNecessary(m_appID))
            return true;

        return false;
    }

    public void ResetAchievements()
    {
        foreach (var achievement in m_client.Achievements.All)
            achievement.Reset();
    }

    public bool LockAchievement(string name)
    {
        Achievement achievement = m_client.Achievements.Find(name);
        // An unknown name returns false without calling Trigger.
        if (achievement == null)
            return false;

        return achievement.Trigger(false);
    }

    public bool UnlockAchievement(string name)
    {
        Achievement achievement = m_client.Achievements.Find(name);
        if (achievement == null)
            return false;

        return achievement.Trigger(true);
    }

    public bool HasAchievement(string name)
    {
        Achievement achievement = m_client.Achievements.Find(name);
        if (achievement == null)
            return false;

        // An unknown name and an unachieved one both give false.
        return achievement.State;
    }
}
