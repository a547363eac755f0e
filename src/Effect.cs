using System.Collections.Generic;
using UnityEngine;

// A named effect ("shader"): its items applied in turn where one of its FXO targets is drawn.
public class Effect
{
	public string m_uid = "";
	List<FXO> m_fxos = new List<FXO>();
	public List<EffectItem> m_items = new List<EffectItem>();

	// uid, FXO count and FXO bytes, item count, then per item its type name and its own data.
	public void Load(Asset asset)
	{
		m_uid = asset.ReadString();
		for (int n = asset.ReadByte(); n > 0; n--)
			m_fxos.Add((FXO)asset.ReadByte());
		for (int n = asset.ReadByte(); n > 0; n--)
		{
			EffectItem item;
			switch (asset.ReadString())
			{
			case "BCS": item = new EffectItem_BCS(this); break;
			case "Colorization": item = new EffectItem_Colorization(this); break;
			case "Fire": item = new EffectItem_Fire(this); break;
			case "Grayscale": item = new EffectItem_Grayscale(this); break;
			case "LUT": item = new EffectItem_LUT(this); break;
			case "Rain": item = new EffectItem_Rain(this); break;
			default: item = new EffectItem { m_parent = this }; break;
			}
			item.Load(asset);
			m_items.Add(item);
		}
	}

	public bool IsSame(FXO fxo)
	{
		return m_fxos.Contains(fxo);
	}

	public int GetFxoCount()
	{
		return m_fxos.Count;
	}

	// Every item but the last draws into a fresh view-sized target that the next one reads; the
	// last draws where the caller placed the texture.
	public void Draw(Texture texture, float opacity, BLEND blend = BLEND.DEFAULT)
	{
		Matrix4x4 matrix = G.m_graphics.m_matrix;
		RenderTexture previous = null;
		for (int i = 0; i < m_items.Count - 1; i++)
		{
			RenderTexture old = G.SetRenderTarget(G.GetTransfer(false));
			G.ClearBlack();
			G.m_graphics.SetViewRect(G.m_rcView);
			m_items[i].Draw(texture, 1f, BLEND.DEFAULT);
			texture = G.SetRenderTarget(old);
			if (previous != null)
				G.ReleaseTransfer(previous);
			previous = (RenderTexture)texture;
		}
		G.m_graphics.m_matrix = matrix;
		if (m_items.Count > 0)
			m_items[m_items.Count - 1].Draw(texture, opacity, blend);
		if (previous != null)
			G.ReleaseTransfer(previous);
	}
}
