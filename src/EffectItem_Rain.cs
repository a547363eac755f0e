/*
 * Draws a rain layer over a given texture with a RAIN shader material. The material is built in
 * Load and destroyed in Unload. It is fed a clamped drop count, a distance and a light color read
 * from the item's parameters.
 */
using UnityEngine;

public class EffectItem_Rain : EffectItem
{
	public Material		m_material;
	public int			m_count;
	public float		m_distance;
	public Color		m_color;

	public			EffectItem_Rain(Effect parent) { m_parent = parent; }
	public override void Load(Asset asset)
	{
		base.Load(asset);

		m_material		= G.CreateMaterial(SHADER.RAIN);

		// Out-of-range values are clamped, not rejected: a count of 250 becomes 100 and a distance
		// of 0 becomes 1.
		m_count		= G.Clamp(G.ToInt(m_params["count"]), 0, 100);
		m_distance		= G.Clamp(G.ToInt(m_params["distance"]), 1, 1000);
		m_color		= G.ToColor(m_params["color"]);
	}
	public override void Unload()
	{
		G.Destroy(m_material);
		m_material		= null;

		base.Unload();
	}
	public override void Draw(Texture texture, float opacity, BLEND blend)
	{
		m_material.mainTexture	= texture;
		// The shared noise texture comes from G.m_noiseSprite and is not released by this item.
		m_material.SetTexture("_noiseTex", G.m_noiseSprite.m_texture);
		m_material.SetFloat("_fusion", m_fusion);
		m_material.SetInt("_count", m_count);
		m_material.SetFloat("_distance", m_distance);
		m_material.SetColor("_lightColor", m_color);
		G.m_graphics.Draw(m_material, opacity, blend);
		m_material.mainTexture	= null;
	}
}
