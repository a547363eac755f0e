/*
 * Plain data holder pairing a name string with two public Script references.
 */
using UnityEngine;

public class GoalState
{
    public string m_name;
    public Script m_onEnter;
    public Script m_onExit;
}
