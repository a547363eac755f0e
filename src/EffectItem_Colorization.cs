/*
 * Two-tone colorization layer with grain: Load turns the shadow, highlight, smooth, gain and
 * dynamic parameters into shader values, and Draw sets them on its material for one draw.
 */
using UnityEngine;

public class EffectItem_Colorization : EffectItem
{
	public Material m_material;

	public Color m_shadowColor;

	public Color m_highlightColor;

	public float m_smooth;

	public float m_smoothLen;

	public float m_smoothMin;

	public float m_grainGain;

	public float m_grainSpeed;

	public EffectItem_Colorization(Effect parent)
	{
		m_parent = parent;
	}

	public override void Load(Asset asset)
	{
		base.Load(asset);
		m_material = G.CreateMaterial(SHADER.COLORIZATION, null);
		m_shadowColor = G.ToColor(m_params["shadow"]);
		m_highlightColor = G.ToColor(m_params["highlight"]);
		// Smooth is clamped to 1..100 and scaled to 0.005..0.5. The band then starts at 0.5-smooth
		// with length 2*smooth, so smooth 40 gives 0.2, a minimum of 0.3 and a length of 0.4.
		m_smooth = G.Clamp(G.ToInt(m_params["smooth"]), 1, 100) / 100f * 0.5f;
		m_smoothMin = 0.5f - m_smooth;
		m_smoothLen = 0.5f + m_smooth - m_smoothMin;
		m_grainGain = G.Clamp(G.ToInt(m_params["gain"]), 0, 100) / 100f;
		// Grain speed is 1 when "dynamic" is true and 0 otherwise.
		m_grainSpeed = (G.ToBool(m_params["dynamic"]) ? 1f : 0f);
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
		m_material.SetColor("_shadowColor", m_shadowColor);
		m_material.SetColor("_highlightColor", m_highlightColor);
		m_material.SetFloat("_smoothMin", m_smoothMin);
		m_material.SetFloat("_smoothLen", m_smoothLen);
		m_material.SetFloat("_grainGain", m_grainGain);
		m_material.SetFloat("_grainSpeed", m_grainSpeed);
		G.m_graphics.Draw(m_material, opacity, blend);
		m_material.mainTexture = null;
	}
}
