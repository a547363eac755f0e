/*
 * Grayscale layer with no parameters of its own: Load creates the material, Unload destroys it,
 * and Draw binds the texture only for the one draw.
 */
using UnityEngine;

public class EffectItem_Grayscale : EffectItem
{
	public Material m_material;

	public EffectItem_Grayscale(Effect parent)
	{
		m_parent = parent;
	}

	public override void Load(Asset asset)
	{
		base.Load(asset);
		m_material = G.CreateMaterial(SHADER.GRAYSCALE, null);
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
		G.m_graphics.Draw(m_material, opacity, blend);
		m_material.mainTexture = null;
	}
}
