using UnityEngine;

public class EffectItem_Fire : EffectItem
{
	public Material		_62;
	public float		_75;

	public		EffectItem_Fire(Effect parent) { _35 = parent; }
	public override void __67(Asset asset)
	{
		base.__67(asset);

		_62		= G.__136(SHADER.FIRE);
		// The speed is read once at load, so later changes to the asset value take effect only
		// after reloading.
		_75		= G.__114(_60["speed"]);
	}
	public override void __68()
	{
		G.__149(_62);
		_62		= null;

		base.__68();
	}
	public override void __71(Texture texture, float opacity, BLEND blend)
	{
		_62.mainTexture	= (Texture)texture;
		// _61 and the screen ratio are set on every draw because they can change between frames.
		_62.SetFloat("_fusion", _61);
		_62.SetFloat("_ratio", G._140._196);
		_62.SetFloat("_speed", _75);
		G._129.__299(_62, opacity, blend);
		_62.mainTexture	= null;
	}
}
