using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Glyph metrics and atlas meshes for one bitmap font. A glyph's index in _84 selects its
/// FontRectangle in _85.
/// </summary>
public class FontType
{
	public bool						_79;
	public Localization.ALPHABET	_80;
	public int						m_textureOffset;
	public int						m_textureSize;

	public int						m_textureDim;
	public int						m_textureCount;

	// info for building text
	public int						_81;			// max height
	public int						_82;			// space size needed for ' ' character
	public int						_83;			// kerning offset
	public Dictionary<char, int>	_86	= new Dictionary<char, int>();

	// array holding character index based on char value
	public int						_76;	// char count
	public string					_84;	// char array

	public FontRectangle[]			_85;	// info for each char

	// a font could need multiple texture and mesh (in case we need to draw more than 65k chars)
	public FontTexture[]			_87;

	/// <summary>
	/// Loads the built-in font from Resources with a single atlas. _79 marks the texture as a
	/// Resources asset, which __68 and __76 must not release.
	/// </summary>
	public void		__74(float scale)
	{
		_79			= true;

		int			iIndex	= 0;
		TextAsset	cAsset	= (TextAsset)Resources.Load("Texts/font", typeof(TextAsset));

		m_textureDim	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
		m_textureCount	= G.ReadByte(cAsset.bytes, ref iIndex);
		_81				= G.ReadByte(cAsset.bytes, ref iIndex);	// max height
		// The kerning value is stored with a +128 bias. For example, a stored 126 gives a kerning
		// of -2.
		_83				= G.ReadByte(cAsset.bytes, ref iIndex) - 128;	// kerning offset
		_82				= G.ReadByte(cAsset.bytes, ref iIndex);	// space size needed for ' ' character
		_76				= G.ReadSmallInt(cAsset.bytes, ref iIndex);	// char count
		_84				= G.ReadString(cAsset.bytes, ref iIndex);	// char array
		// Skips the two-byte terminator that follows the char array.
		iIndex			+= 2;	// EOF

		for (int ii = 0; ii < _84.Length; ii++) // Optimized performance of Dictionary by character lookup :: char A = 65
			_86.Add(_84[ii], ii);

		_85				= new FontRectangle[_76];
		for (int ii = 0; ii < _76; ii++)
		{
			_85[ii]		= new FontRectangle();
			_85[ii].i	= G.ReadByte(cAsset.bytes, ref iIndex);
			_85[ii].x	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
			_85[ii].y	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
			_85[ii].w	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
			_85[ii].h	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
		}

		_87				= new FontTexture[1];
		_87[0]			= new FontTexture();
		_87[0].size		= 0;
		_87[0].texture	= (Texture2D)Resources.Load("Textures/font", typeof(Texture2D));
		_87[0].material	= G.CreateMaterial(SHADER.TEXT);
		_87[0].material.mainTexture	= _87[0].texture;
		_87[0].iMesh	= 0;
		_87[0].meshes	= new Mesh[2];
		for (int ii = 0; ii < 2; ii++)
		{
			_87[0].meshes[ii]		= new Mesh();
			_87[0].meshes[ii].MarkDynamic();
		}
		_87[0].vertices	= null;
		_87[0].uvs		= null;
		_87[0].triangles	= null;

		_88				= scale;
	}
	/// <summary>
	/// Read order must match the asset layout exactly. Atlas textures are only sized here and
	/// loaded later by __75.
	/// </summary>
	public void		__67(Asset asset, float scale, Localization.ALPHABET alphabet)
	{
		_80				= alphabet;
		m_textureOffset	= asset.ReadInt();	// Asset.cs
		// This field is read and discarded only to advance the cursor.
		asset.ReadSmallInt();					// get_size

		m_textureSize	= asset.ReadInt();	// get_textureSize
		m_textureDim	= asset.ReadSmallInt();	// get_textureDim

		m_textureCount	= asset.ReadByte();	// get_textureCount
		_81				= asset.ReadByte();
		_83				= asset.ReadByte() - 128;
		_82				= asset.ReadByte();
		_76				= asset.ReadSmallInt();

		_84				= asset.ReadString();
		// A duplicate character makes Dictionary.Add throw, so the char arrays must be unique.
		for (int ii = 0; ii < _84.Length; ii++)// Optimized performance of Dictionary by character lookup :: char A = 65
			_86.Add(_84[ii], ii);
		int extraCount = asset.ReadSmallInt();
		for (int ii = 0; ii < extraCount; ii++)
			_86.Add((char)asset.ReadSmallInt(), _84.Length + ii);

		_85				= new FontRectangle[_76];
		for (int ii = 0; ii < _76; ii++)
		{
			_85[ii]		= new FontRectangle();
			_85[ii].i	= asset.ReadByte();
			_85[ii].x	= asset.ReadSmallInt();
			_85[ii].y	= asset.ReadSmallInt();
			_85[ii].w	= asset.ReadSmallInt();
			_85[ii].h	= asset.ReadSmallInt();
		}

		_87				= new FontTexture[m_textureCount];
		for (int ii = 0; ii < m_textureCount; ii++)
		{
			_87[ii]			= new FontTexture();	// data will be loaded after graphic files are loaded
			_87[ii].size	= asset.ReadInt();
			_87[ii].texture	= null;
			_87[ii].material	= G.CreateMaterial(SHADER.TEXT);
			_87[ii].iMesh	= 0;
			_87[ii].meshes	= new Mesh[2];
			for (int jj = 0; jj < 2; jj++)
			{
				_87[ii].meshes[jj]		= new Mesh();
				_87[ii].meshes[jj].MarkDynamic();
			}
			_87[ii].vertices	= null;
			_87[ii].uvs		= null;
			_87[ii].triangles	= null;
		}

		_88				= scale;
	}
	public void		__68()
	{
		for (int ii = 0; ii < _87.Length; ii++)
		{
			for (int jj = 0; jj < 2; jj++)
			{
				G.Destroy(_87[ii].meshes[jj]);
				_87[ii].meshes[jj]		= null;
			}

			_87[ii].vertices	= null;
			_87[ii].uvs		= null;
			_87[ii].triangles	= null;

			G.Destroy(_87[ii].material);
			_87[ii].material	= null;
			if (_79 == false)
			{
				G.Destroy(_87[ii].texture);
			}
			_87[ii].texture	= null;
		}

		_85				= null;
		_84				= "";
		_86.Clear();
		_76				= 0;

		_82				= 0;
		_83				= 0;
		_81				= 0;

		m_textureDim		= 0;
		m_textureCount	= 0;

		m_textureOffset	= 0;
		m_textureSize	= 0;
	}
	/// <summary>
	/// Seeks to the offset saved in __67 and reads each atlas in order using its stored byte size.
	/// </summary>
	public void		__75(Asset assetGraphics)	// GameItems.cs
	{
		assetGraphics.Seek(m_textureOffset);
		for (int ii = 0; ii < m_textureCount; ii++)
		{
			byte[] imageBytes	= assetGraphics.ReadBytes(_87[ii].size);
			// The 4x4 size is a placeholder; LoadImage resizes the texture to the decoded image.
			_87[ii].texture	= new Texture2D(4, 4, TextureFormat.RGB24, false);
			ImageConversion.LoadImage(_87[ii].texture, imageBytes);

			_87[ii].texture.filterMode	= FilterMode.Bilinear;
			_87[ii].texture.wrapMode	= TextureWrapMode.Clamp;
			_87[ii].material.mainTexture	= _87[ii].texture;
		}
	}
	public void		__76()
	{
		for (int ii = 0; ii < m_textureCount; ii++)
		{
			if (_87[ii].texture != null)
			{
				_87[ii].material.mainTexture	= null;
				if (_79 == false)
				{
					G.Destroy(_87[ii].texture);
				}
				_87[ii].texture	= null;
			}
		}
	}
	public float	__77()	{ return _88; }	// scale
	public int		__78()	{ return (int)(_81 * __77()); }	// getMaxHeight

	public Point	__79(string text, float scale = -1)
	{
		if (text.Length == 0)
		{
			return new Point(0, 0);
		}

		// A scale of -1 means use the font's own scale.
		if (scale == -1)
			scale				= __77();

		// get length and max height
		int			iLength		= 0;
		int			iMaxHeight	= 0;
		for(int ii = 0; ii < text.Length; ii++)
		{
			if (text[ii] == ' ' || text[ii] == '\u0001')
			{
				iLength			+= _82;
				continue;
			}

			char			cChar	= text[ii];
			int				iChar	= -1;
			if (_86.TryGetValue(cChar, out iChar) == false)
				iChar			= 12;
			iLength				+= _85[iChar].w;
			iLength				+= _83;

			if (_85[iChar].h > iMaxHeight)
			{
				iMaxHeight		= _85[iChar].h;
			}
		}

		return new Point((int)((float)(iLength) * scale), (int)((float)(iMaxHeight) * scale));
	}
	public void		__71(string text, int x, int y, Color color, bool drawBack = false, float scale = -1)
	{
		string[]	lines		= new string[]{ text };
		Point[]		positions	= new Point[]{ new Point(x, y) };

		__71(color, lines, positions, drawBack, scale);
	}

	public void		__71(Color color, string[] lines, Point[] positions, bool drawBack = false, float scale = -1)
	{
		if (scale == -1)
			scale				= __77();

		float		ratio	= G.m_windowRatio;
		float		iWidth	= (float)G.m_rcView.width;
		float		iHeight	= (float)G.m_rcView.height;
		// Converts pixels to clip space (-1..1): the pixel value is divided by the view size and
		// multiplied by 2. Horizontal values are also multiplied by the window ratio.
		float		verticalScale	= (float)(_81) * scale / iHeight * 2.0f;
		float		spaceScaleX		= (float)_82 * scale / iWidth * 2.0f * ratio;
		float		kerningScale	= (float)_83 * scale / iWidth * 2.0f * ratio;

		float		spaceScalePixel		= (float)_82 * scale;
		float		kerningScalePixel	= (float)_83 * scale;

		// reset mesh
		foreach (FontTexture meshInfo in _87)
		{
			meshInfo.charCount		= 0;
			meshInfo.index			= 0;
		}

		// find out how many vertices/characters are needed
		int			charTotal	= 0;
		for (int ii = 0; ii < lines.Length; ii++)
		{
			for (int jj = 0; jj < lines[ii].Length; jj++)
			{
				if (		lines[ii][jj] != ' ' && lines[ii][jj] != '\u0001')
				{
					// With one atlas, every glyph counts toward atlas 0 without a lookup.
					if (_87.Length > 1)
					{
						int			iChar;
						if (_86.TryGetValue(lines[ii][jj], out iChar) == false)
							iChar	= 12;

						_87[_85[iChar].i].charCount++;
					}
					else
						_87[0].charCount++;
					charTotal++;
				}
			}
		}

		if (charTotal == 0)
			return;

		// allocate vertices/characters needed
		foreach (FontTexture meshInfo in _87)
		{
			// Only the mesh for this frame is cleared. The other buffer still holds last frame's
			// data.
			meshInfo.meshes[meshInfo.iMesh].Clear(false);

			if (meshInfo.charCount == 0)
			{
				meshInfo.vertices	= null;
				meshInfo.uvs		= null;
				meshInfo.triangles	= null;
			}
			else
			{
				meshInfo.vertices	= new Vector3[meshInfo.charCount * 4];
				meshInfo.uvs		= new Vector2[meshInfo.charCount * 4];
				meshInfo.triangles	= new int[meshInfo.charCount * 6];
			}
		}

		// build meshes
		float		minPositionX	= 100000;
		float		maxPositionX	= 0;
		for (int ii = 0; ii < lines.Length; ii++)
		{
			if (positions[ii].x < minPositionX)
				minPositionX		= positions[ii].x;

			float		xPixel	= positions[ii].x;
			// Screen Y increases downward, so the vertex Y values below are negated.
			float		xPos	= (positions[ii].x / iWidth * 2.0f - 1.0f) * ratio;
			float		yPos	= (positions[ii].y / iHeight * 2.0f - 1.0f);

			for (int jj = 0; jj < lines[ii].Length; jj++)
			{
				if (		lines[ii][jj] == ' ' || lines[ii][jj] == '\u0001')
				{
					// blank spot
					xPixel	+= spaceScalePixel;
					xPos	+= spaceScaleX;
					continue;
				}

				char		cChar	= lines[ii][jj];
				int			iChar;
				if (_86.TryGetValue(cChar, out iChar) == false)
					iChar	= 12;

				FontRectangle		rect	= _85[iChar];
				float				charEnd	= (float)rect.w * scale / iWidth * 2.0f;
				charEnd	*= ratio;
				FontTexture			fontInfo	= _87[rect.i];
				int					xIndex		= fontInfo.index * 4;
				int					iTriangle	= fontInfo.index * 6;

				// build vertex
				fontInfo.vertices[xIndex + 0].z		= 0;
				fontInfo.vertices[xIndex + 1].z		= 0;
				fontInfo.vertices[xIndex + 2].z		= 0;
				fontInfo.vertices[xIndex + 3].z		= 0;

				fontInfo.vertices[xIndex + 0].x		= xPos;
				fontInfo.vertices[xIndex + 0].y		= -yPos;
				fontInfo.vertices[xIndex + 1].x		= xPos + charEnd;
				fontInfo.vertices[xIndex + 1].y		= -yPos;
				fontInfo.vertices[xIndex + 2].x		= xPos + charEnd;
				fontInfo.vertices[xIndex + 2].y		= -(yPos + verticalScale);
				fontInfo.vertices[xIndex + 3].x		= xPos;
				fontInfo.vertices[xIndex + 3].y		= -(yPos + verticalScale);

				// build UV
				fontInfo.uvs[xIndex + 0].x			= (float)rect.x / (float)m_textureDim;
				// V is flipped because the atlas rows are counted from the top while UV space
				// starts at the bottom.
				fontInfo.uvs[xIndex + 0].y			= 1.0f - (float)rect.y / (float)m_textureDim;
				fontInfo.uvs[xIndex + 1].x			= (float)rect.__81() / (float)m_textureDim;
				fontInfo.uvs[xIndex + 1].y			= 1.0f - (float)rect.y / (float)m_textureDim;
				fontInfo.uvs[xIndex + 2].x			= (float)rect.__81() / (float)m_textureDim;
				fontInfo.uvs[xIndex + 2].y			= 1.0f - (float)rect.__82() / (float)m_textureDim;
				fontInfo.uvs[xIndex + 3].x			= (float)rect.x / (float)m_textureDim;
				fontInfo.uvs[xIndex + 3].y			= 1.0f - (float)rect.__82() / (float)m_textureDim;

				// build triangle
				fontInfo.triangles[iTriangle + 0]	= xIndex;
				fontInfo.triangles[iTriangle + 1]	= xIndex + 1;
				fontInfo.triangles[iTriangle + 2]	= xIndex + 2;
				fontInfo.triangles[iTriangle + 3]	= xIndex + 2;
				fontInfo.triangles[iTriangle + 4]	= xIndex + 3;
				fontInfo.triangles[iTriangle + 5]	= xIndex + 0;

				// update position offset
				xPixel				+= rect.w * scale;
				xPixel				+= kerningScalePixel;
				xPos				+= charEnd;
				xPos				+= kerningScale;

				// done
				fontInfo.index		= fontInfo.index + 1;
			}
			if (xPixel > maxPositionX)
				maxPositionX		= xPixel;
		}

		for (int ii = 0; ii < _87.Length; ii++)
		{
			FontTexture					fontInfo	= _87[ii];
			if (fontInfo.charCount > 0)
			{
				fontInfo.meshes[fontInfo.iMesh].vertices	= fontInfo.vertices;
				fontInfo.meshes[fontInfo.iMesh].uv			= fontInfo.uvs;
				fontInfo.meshes[fontInfo.iMesh].triangles	= fontInfo.triangles;
			}
		}

		if (drawBack == true)
		{
			// The box covers the first line's top down to the last line's bottom, so positions
			// must be ordered by y. It is padded by one space width on each side.
			int				sx	= (int)(minPositionX - spaceScalePixel);
			int				sy	= positions[0].y;
			int				ex	= positions[positions.Length - 1].y + (int)(_81 * scale);
			Rectangle		rc	= new Rectangle(sx, sy, (int)(maxPositionX - sx + spaceScalePixel), ex - sy);

			// The backing box is drawn before the text so the glyphs appear on top of it.
			G.m_textBackMaterial.color	= new Color(0, 0, 0, 0.75f);
			G.m_graphics.DrawMaterial(G.m_textBackMaterial, rc, 1.0f, BLEND.DEFAULT);
		}

		for (int ii = 0; ii < _87.Length; ii++)
		{
			FontTexture					fontInfo	= _87[ii];
			if (fontInfo.charCount > 0)
			{
				fontInfo.material.color	= new Color(color.r, color.g, color.b, 1.0f);
				if (fontInfo.meshes[fontInfo.iMesh] != null)
				{
					G.m_graphics.ResetMatrix();
					G.m_graphics.DrawMesh(fontInfo.meshes[fontInfo.iMesh], fontInfo.material, 1, BLEND.DEFAULT);
				}
			}
		}

		for (int ii = 0; ii < _87.Length; ii++)
		{
			// Flips to the other mesh buffer for the next call.
			_87[ii].iMesh			= (1 - _87[ii].iMesh);
		}
	}

	/// <summary>
	/// Wraps the text to maxRowWidth and draws each line centred horizontally. When isBottom is
	/// set, the block sits vertMargin above the bottom edge of the UI view; otherwise it sits
	/// vertMargin below the top edge.
	/// </summary>
	public void		__80(string text, Color color, int maxRowWidth, int vertMargin, bool isBottom = true)
	{
		// break text and get the widths/ and heights per output line
		BreakTextInfo	info	= new BreakTextInfo();
		G.BreakText(info, text, this, maxRowWidth, -1, true);

		int				yLoc;
		if (isBottom == true)
		{
			yLoc				= G.m_rcViewUI.Bottom() - vertMargin;
			for (int jj = 0; jj < info.LineCount(); jj++)
				yLoc			-= info.LineBounds[jj].height;
			for (int jj = 0; jj < info.LineCount(); jj++)
			{
				int		xLoc	= G.m_rcViewUI.x + G.m_rcViewUI.width / 2 - info.LineBounds[jj].width / 2;
				__71(info.Lines[jj], xLoc, yLoc, color, G.m_game.m_drawTextBack);
				yLoc			+= info.LineBounds[jj].height;
			}
		}
		else
		{
			yLoc				= G.m_rcViewUI.y + vertMargin;
			for (int jj = 0; jj < info.LineCount(); jj++)
			{
				int		xLoc	= G.m_rcViewUI.x + G.m_rcViewUI.width / 2 - info.LineBounds[jj].width / 2;
				__71(info.Lines[jj], xLoc, yLoc, color, G.m_game.m_drawTextBack);
				yLoc			+= info.LineBounds[jj].height;
			}
		}
	}

	public float		_88		= 1.0f;
}
public class FontRectangle
{
	public int			i;
	public int			x;
	public int			y;
	public int			w;
	public int			h;

	/// <summary>
	/// Right edge, in atlas pixels.
	/// </summary>
	public int			__81()	{ return x + w; }
	/// <summary>
	/// Bottom edge, in atlas pixels.
	/// </summary>
	public int			__82()	{ return y + h; }
}
public class FontTexture
{
	// graphic
	public int			size;
	public Texture2D	texture;

	// rendering
	public Material		material;

	public int			iMesh;
	public Mesh[]		meshes;
	public Vector3[]	vertices;
	public Vector2[]	uvs;
	public int[]		triangles;

	public int			charCount;
	public int			index;
}
