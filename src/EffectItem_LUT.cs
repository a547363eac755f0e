using UnityEngine;

public class EffectItem_LUT : EffectItem
{
	public Material	m_material;
	public Material	m_grayscaleMaterial;
	public int 		m_index;
	public float	m_row;

	public		EffectItem_LUT(Effect parent) { m_parent = parent; }
	public override void Load(Asset asset)
	{
		base.Load(asset);

		m_material		= G.CreateMaterial(SHADER.LUT);
		m_grayscaleMaterial		= G.CreateMaterial(SHADER.GRAYSCALE);
		m_index		= G.m_game.m_lutStyleRows[m_params["Style"]];
		// Style 1 maps to row 1.0, and each step up moves one 1/255 row down the LUT strip. Style
		// 0 gives a value above 1 but is never used, since Draw draws grayscale for it.
		m_row		= 1.0f - (m_index - 1) / 255.0f;
	}
	public override void Unload()
	{
		G.Destroy(m_material);
		G.Destroy(m_grayscaleMaterial);
		m_material		= null;
		m_grayscaleMaterial		= null;

		base.Unload();
	}
	public override void Draw(Texture texture, float opacity, BLEND blend)
	{
		// Style 0 takes the grayscale pass with default blend and ignores the caller's blend mode.
		if (m_index == 0)
		{
			m_grayscaleMaterial.mainTexture	= texture;
			G.m_graphics.Draw(m_grayscaleMaterial, opacity, BLEND.DEFAULT);
			// The texture is cleared after drawing so the material keeps no reference to a frame
			// texture between calls.
			m_grayscaleMaterial.mainTexture	= null;
		}
		else
		{
			m_material.mainTexture	= texture;
			m_material.SetTexture("_LutTex", G.m_game.m_lutTexture);
			m_material.SetFloat("_row", m_row);
			G.m_graphics.Draw(m_material, opacity, blend);
			m_material.mainTexture	= null;
		}
	}
}
