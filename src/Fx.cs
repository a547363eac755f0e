/*
 * Ordered list of shared Effect references. Copy duplicates the list but not the effects, Add
 * ignores null, and IsSame is true only for equal length and the same effect objects at each
 * position.
 */
using System.Collections.Generic;

public class Fx
{
	public List<Effect> m_effects = new List<Effect>();

	public void Clear()
	{
		m_effects.Clear();
	}

	public void Copy(Fx fx)
	{
		m_effects.Clear();
		for (int i = 0; i < fx.m_effects.Count; i++)
		{
			m_effects.Add(fx.m_effects[i]);
		}
	}

	public bool IsSame(Fx fx)
	{
		if (Count() != fx.Count())
		{
			return false;
		}
		for (int i = 0; i < m_effects.Count; i++)
		{
			if (m_effects[i] != fx.m_effects[i])
			{
				return false;
			}
		}
		return true;
	}

	public void Add(Effect effect)
	{
		if (effect != null)
		{
			m_effects.Add(effect);
		}
	}

	public Effect Get(int index)
	{
		return m_effects[index];
	}

	public int Count()
	{
		return m_effects.Count;
	}
}
