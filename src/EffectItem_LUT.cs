using UnityEngine;

public class EffectItem_LUT : EffectItem
{
	public Material	_62;
	public Material	_73;
	public int 		_5;
	public float	_74;

	public		EffectItem_LUT(Effect parent) { m_parent = parent; }
	public override void Load(Asset asset)
	{
		base.Load(asset);

		_62		= G.CreateMaterial(SHADER.LUT);
		_73		= G.CreateMaterial(SHADER.GRAYSCALE);
		_5		= G.m_game.m_lutStyleRows[m_params["Style"]];
		// Style 1 maps to row 1.0, and each step up moves one 1/255 row down the LUT strip. Style
		// 0 gives a value above 1 but is never used, since Draw draws grayscale for it.
		_74		= 1.0f - (_5 - 1) / 255.0f;
	}
	public override void Unload()
	{
		G.Destroy(_62);
		G.Destroy(_73);
		_62		= null;
		_73		= null;

		base.Unload();
	}
	public override void Draw(Texture texture, float opacity, BLEND blend)
	{
		// Style 0 takes the grayscale pass with default blend and ignores the caller's blend mode.
		if (_5 == 0)
		{
			_73.mainTexture	= (Texture)texture;
			G.m_graphics.Draw(_73, opacity, BLEND.DEFAULT);
			// The texture is cleared after drawing so the material keeps no reference to a frame
			// texture between calls.
			_73.mainTexture	= null;
		}
		else
		{
			_62.mainTexture	= (Texture)texture;
			_62.SetTexture("_LutTex", (Texture)G.m_game.m_lutTexture);
			_62.SetFloat("_row", _74);
			G.m_graphics.Draw(_62, opacity, blend);
			_62.mainTexture	= null;
		}
	}
}
