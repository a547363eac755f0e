/*
 * Holds one timed delay: a type (EVENT or GOAL), a float duration with elapsed time, a name, and
 * two state indices that stay -1 until set.
 */
using UnityEngine;

public class Delay
{
	public const int EVENT = 1;

	public const int GOAL = 2;

	public int m_type;

	public float m_duration;

	public float m_elapsed;

	public string m_name;

	public int m_fromState = -1;

	public int m_toState = -1;

	public Delay(int type, float duration, string name)
	{
		this.m_type = type;
		this.m_duration = duration;
		this.m_name = name;
	}
}
