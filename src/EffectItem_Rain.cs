using UnityEngine;

public class EffectItem_Rain : EffectItem
{
	public Material		_62;
	public int			_76;
	public float		_77;
	public Color		_78;

	public			EffectItem_Rain(Effect parent) { _35 = parent; }
	public override void __67(Asset asset)
	{
		base.__67(asset);

		_62		= G.__136(SHADER.RAIN);

		// Count is clamped to 0..100 and distance to 1..1000. The distance floor of 1 keeps it
		// from ever being zero in the shader.
		_76		= G.Clamp(G.__113(_60["count"]), 0, 100);
		_77		= G.Clamp(G.__113(_60["distance"]), 1, 1000);
		_78		= G.__134(_60["color"]);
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
		// The shared noise texture comes from G._126 and is not released by this item.
		_62.SetTexture("_noiseTex", (Texture)G._126._10);
		_62.SetFloat("_fusion", _61);
		_62.SetInt("_count", _76);
		_62.SetFloat("_distance", _77);
		_62.SetColor("_lightColor", _78);
		G._129.__299(_62, opacity, blend);
		_62.mainTexture	= null;
	}
}
