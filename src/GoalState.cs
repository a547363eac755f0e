using UnityEngine;

/// <summary>
/// Plain field holder with no constructor, so every field starts null until assigned.
/// </summary>
public class GoalState
{
    public string _358;
    public Script _361;
    public Script _42;
}
