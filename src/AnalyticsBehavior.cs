/*
 * A singleton component with three event methods that share one way of building parameters: names
 * are paired with values by index in a dictionary. Awake publishes the instance, and Disable
 * deactivates the scene object named "Analytics".
 */
using System.Collections.Generic;

using UnityEngine;

public class AnalyticsBehavior : MonoBehaviour
{
    // Statics
    public static AnalyticsBehavior Instance;

    /// <summary>
    /// Instance holds whichever copy woke last, so a second copy in the scene replaces the first.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    // Methods
    public void Disable()
    {
        // GameObject.Find returns null when no active object has this name, and then SetActive
        // throws.
        GameObject obj = GameObject.Find("Analytics");
        obj.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void EnterEvent(string name, string[] paramNames, float[] paramValues)
    {
        Dictionary<string, object> ps = new Dictionary<string, object>();
        if (paramNames != null)
        {
            for (int i = 0; i < paramNames.Length; i++)
            {
                // An empty name ends the list, so {"a","","b"} yields only a. A null entry is not
                // caught here, and Add throws on it.
                if (paramNames[i] == "")
                    break;

                // Values pair by index, and a missing or short value array gives 0: names
                // {"a","b"} with values {5} yield a=5, b=0. Dictionary.Add throws on a repeated
                // name.
                if (paramValues != null && i < paramValues.Length)
                    ps.Add(paramNames[i], paramValues[i]);
                else
                    ps.Add(paramNames[i], 0.0f);
            }
        }
    }

    public void ExitEvent(string name, string[] paramNames, float[] paramValues)
    {
        // Builds the same name-to-value pairs as EnterEvent.
        Dictionary<string, object> ps = new Dictionary<string, object>();
        if (paramNames != null)
        {
            for (int i = 0; i < paramNames.Length; i++)
            {
                if (paramNames[i] == "")
                    break;

                if (paramValues != null && i < paramValues.Length)
                    ps.Add(paramNames[i], paramValues[i]);
                else
                    ps.Add(paramNames[i], 0.0f);
            }
        }
    }

    public void CustomEvent(string name, string[] paramNames, float[] paramValues)
    {
        // Builds the same name-to-value pairs as EnterEvent.
        Dictionary<string, object> ps = new Dictionary<string, object>();
        if (paramNames != null)
        {
            for (int i = 0; i < paramNames.Length; i++)
            {
                if (paramNames[i] == "")
                    break;

                if (paramValues != null && i < paramValues.Length)
                    ps.Add(paramNames[i], paramValues[i]);
                else
                    ps.Add(paramNames[i], 0.0f);
            }
        }
    }
}
