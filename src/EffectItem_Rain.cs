using UnityEngine;

public class EffectItem_Rain : EffectItem
{
	public Material		_62;
	public int			_76;
	public float		_77;
	public Color		_78;

	public			EffectItem_Rain(Effect parent) { m_parent = parent; }
	public override void Load(Asset asset)
	{
		base.Load(asset);

		_62		= G.CreateMaterial(SHADER.RAIN);

		// Count is clamped to 0..100 and distance to 1..1000. The distance floor of 1 keeps it
		// from ever being zero in the shader.
		_76		= G.Clamp(G.ToInt(m_params["count"]), 0, 100);
		_77		= G.Clamp(G.ToInt(m_params["distance"]), 1, 1000);
		_78		= G.ToColor(m_params["color"]);
	}
	public override void Unload()
	{
		G.Destroy(_62);
		_62		= null;

		base.Unload();
	}
	public override void Draw(Texture texture, float opacity, BLEND blend)
	{
		_62.mainTexture	= (Texture)texture;
		// The shared noise texture comes from G._126 and is not released by this item.
		_62.SetTexture("_noiseTex", (Texture)G.m_noiseSprite.m_texture);
		_62.SetFloat("_fusion", m_fusion);
		_62.SetInt("_count", _76);
		_62.SetFloat("_distance", _77);
		_62.SetColor("_lightColor", _78);
		G.m_graphics.Draw(_62, opacity, blend);
		_62.mainTexture	= null;
	}
}
