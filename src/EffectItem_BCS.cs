/*
 * Brightness, contrast and saturation layer: Load reads the three values from the base parameters
 * and creates its own material, Unload destroys it, and Draw passes the values to the shader for
 * one draw of the given texture.
 */
using UnityEngine;

public class EffectItem_BCS : EffectItem
{
	public Material m_material;

	public float m_brightness;

	public float m_contrast;

	public float m_saturation;

	public EffectItem_BCS(Effect parent)
	{
		m_parent = parent;
	}

	public override void Load(Asset asset)
	{
		base.Load(asset);
		m_material = G.CreateMaterial(SHADER.BCS, null);
		// All three keys must be present, because the dictionary indexer throws on a missing one.
		m_brightness = G.ToFloat(m_params["brightness"]);
		m_contrast = G.ToFloat(m_params["contrast"]);
		m_saturation = G.ToFloat(m_params["saturation"]);
	}

	public override void Unload()
	{
		G.Destroy(m_material);
		m_material = null;
		base.Unload();
	}

	public override void Draw(Texture texture, float opacity, BLEND blend)
	{
		m_material.mainTexture = texture;
		m_material.SetFloat("_brightness", m_brightness);
		m_material.SetFloat("_contrast", m_contrast);
		m_material.SetFloat("_saturation", m_saturation);
		G.m_graphics.Draw(m_material, opacity, blend);
		m_material.mainTexture = null;
	}
}
