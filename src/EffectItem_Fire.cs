using UnityEngine;

public class EffectItem_Fire : EffectItem
{
	public Material		_62;
	public float		_75;

	public		EffectItem_Fire(Effect parent) { m_parent = parent; }
	public override void Load(Asset asset)
	{
		base.Load(asset);

		_62		= G.CreateMaterial(SHADER.FIRE);
		// The speed is read once at load, so later changes to the asset value take effect only
		// after reloading.
		_75		= G.ToFloat(m_params["speed"]);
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
		// m_fusion and the screen ratio are set on every draw because they can change between frames.
		_62.SetFloat("_fusion", m_fusion);
		_62.SetFloat("_ratio", G.m_game.ViewRatio);
		_62.SetFloat("_speed", _75);
		G.m_graphics.Draw(_62, opacity, blend);
		_62.mainTexture	= null;
	}
}
