using UnityEngine;

public class EffectItem_Fire : EffectItem
{
	public Material		m_material;
	public float		m_speed;

	public		EffectItem_Fire(Effect parent) { m_parent = parent; }
	public override void Load(Asset asset)
	{
		base.Load(asset);

		m_material		= G.CreateMaterial(SHADER.FIRE);
		// The speed is read once at load, so later changes to the asset value take effect only
		// after reloading.
		m_speed		= G.ToFloat(m_params["speed"]);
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
		// m_fusion and the screen ratio are set on every draw because they can change between frames.
		m_material.SetFloat("_fusion", m_fusion);
		m_material.SetFloat("_ratio", G.m_game.ViewRatio);
		m_material.SetFloat("_speed", m_speed);
		G.m_graphics.Draw(m_material, opacity, blend);
		m_material.mainTexture	= null;
	}
}
