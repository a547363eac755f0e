using UnityEngine;

// An image of the graphics file (a PNG at m_offset, m_size bytes) with its material, or a colour-mesh sprite.
public class Sprite
{
	public int m_offset;
	public int m_size;
	public PACKGROUP m_packGroup;
	public string m_sceneUid = "";
	public Texture2D m_texture;
	public Material m_material;
	public int m_width;
	public int m_height;
	public ColorMesh[] m_meshes;
	public int m_divider;
	Rectangle m_rect;

	public bool m_hasMesh => m_meshes != null;

	public int m_vertexCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < m_meshes.Length; i++)
				count += m_meshes[i].m_triangleCount * 3;
			return count;
		}
	}

	public void Init(Asset asset)
	{
		if (m_material != null)
			return;
		if (m_size != 0)
		{
			asset.Seek(m_offset);
			m_texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
			ImageConversion.LoadImage(m_texture, asset.ReadBytes(m_size));
			m_texture.filterMode = FilterMode.Bilinear;
			m_texture.wrapMode = TextureWrapMode.Clamp;
		}
		m_material = G.CreateMaterial(SHADER.TEXTURE, m_texture);
	}

	public void Deinit()
	{
		G.Destroy(m_material);
		G.Destroy(m_texture);
		m_material = null;
		m_texture = null;
	}

	// The texture is bound to the material only while one of its frames is drawn.
	public void UpdateSpriteRenderer()
	{
		if (m_material != null)
			m_material.mainTexture = m_texture;
	}

	public void ClearRenderer()
	{
		if (m_material != null)
			m_material.mainTexture = null;
	}

	// The view rectangle where Draw shows it (the cursor, a held item's icon).
	public void Set(int x, int y, int w, int h)
	{
		m_rect = new Rectangle(x, y, w, h);
	}

	public void Draw()
	{
		if (m_material != null && m_rect.width > 0)
			G.m_graphics.DrawMaterial(m_material, m_rect, 1f, BLEND.DEFAULT);
	}
}
