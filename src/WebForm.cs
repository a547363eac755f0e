/*
 * A singleton component whose status methods always report idle: IsBusy returns false and
 * GetProgress returns 0. Disable deactivates the object named "WebForm".
 */
using UnityEngine;

public class WebForm : MonoBehaviour
{
    // Statics
    public static WebForm Instance;

    private void Awake()
    {
        Instance = this;
    }

    public bool m_hasError = false;

    // Methods
    public void Disable()
    {
        GameObject obj = GameObject.Find("WebForm");
        obj.SetActive(false);
    }

    public bool IsBusy()
    {
        return false;
    }

    public int GetProgress()
    {
        return 0;
    }
}
