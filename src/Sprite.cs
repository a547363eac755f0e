using UnityEngine;

// An image of the graphics file (a PNG at m_offset, m_size bytes) with its material, or a colour-mesh sprite.
public class Sprite
{
	public int m_offset;
	public int m_size;
	public PACKGROUP _732;
	public string _733 = "";
	public Texture2D _10;
	public Material _62;
	public int _14;
	public int _15;
	public ColorMesh[] _525;
	public int m_divider;
	Rectangle m_rect;

	public bool m_hasMesh => _525 != null;

	public int m_vertexCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < _525.Length; i++)
				count += _525[i]._737 * 3;
			return count;
		}
	}

	public void __75(Asset asset)
	{
		if (_62 != null)
			return;
		if (m_size != 0)
		{
			asset.Seek(m_offset);
			_10 = new Texture2D(4, 4, TextureFormat.RGB24, false);
			ImageConversion.LoadImage(_10, asset.ReadBytes(m_size));
			_10.filterMode = FilterMode.Bilinear;
			_10.wrapMode = TextureWrapMode.Clamp;
		}
		_62 = G.CreateMaterial(SHADER.TEXTURE, _10);
	}

	public void __76()
	{
		G.Destroy(_62);
		G.Destroy(_10);
		_62 = null;
		_10 = null;
	}

	// The texture is bound to the material only while one of its frames is drawn.
	public void UpdateSpriteRenderer()
	{
		if (_62 != null)
			_62.mainTexture = _10;
	}

	public void ClearRenderer()
	{
		if (_62 != null)
			_62.mainTexture = null;
	}

	// The view rectangle where Draw shows it (the cursor, a held item's icon).
	public void Set(int x, int y, int w, int h)
	{
		m_rect = new Rectangle(x, y, w, h);
	}

	public void Draw()
	{
		if (_62 != null && m_rect.width > 0)
			G.m_graphics.DrawMaterial(_62, m_rect, 1f, BLEND.DEFAULT);
	}
}
