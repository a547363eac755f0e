/*
 * Base layer of an effect: Load reads a byte count of string key/value pairs into m_params and
 * maps "fusion" to m_fusion, and subclasses add a material and drawing.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectItem
{
	public Effect m_parent;

	public Dictionary<string, string> m_params;

	public float m_fusion;

	public virtual void Load(Asset asset)
	{
		int count = asset.ReadByte();
		m_params = new Dictionary<string, string>();
		for (int i = 0; i < count; i++)
		{
			// A repeated key makes Dictionary.Add throw.
			m_params.Add(asset.ReadString(), asset.ReadString());
		}
		if (!m_params.TryGetValue("fusion", out var fusion))
		{
			return;
		}
		// "Addition" gives 1, "Mask" gives 2, and any other value leaves 0.
		if (!(fusion == "Addition"))
		{
			if (!(fusion == "Mask"))
			{
				return;
			}
			m_fusion = 2f;
		}
		else
		{
			m_fusion = 1f;
		}
	}

	public virtual void Unload()
	{
		m_params = null;
	}

	public virtual void Reset()
	{
	}

	public virtual void Draw(Texture texture, float opacity, BLEND blend)
	{
	}
}
