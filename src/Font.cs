/*
 * Loads one bitmap font's glyph table and atlases, and turns strings into textured quads drawn in
 * normalized view space. Load reads the metrics but leaves the atlases empty, so Init must run
 * afterwards to decode them; LoadBuiltIn fills its single atlas at once from Resources.
 * MeasureText and Draw map each character to a FontRectangle, whose i field picks the FontTexture
 * holding that glyph. Each FontTexture has a material, two meshes that successive Draw calls
 * alternate between, and vertex arrays rebuilt on every Draw.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Glyph metrics and atlas meshes for one bitmap font. A glyph's index in m_chars selects its
/// FontRectangle in m_rcChars.
/// </summary>
public class FontType
{
	public bool						m_isBuiltIn;
	public Localization.ALPHABET	m_alphabet;
	/// <summary>
	/// Byte position of the first atlas in the graphics asset; Init seeks here, so it is meaningful
	/// only after Load.
	/// </summary>
	public int						m_textureOffset;
	public int						m_textureSize;

	/// <summary>
	/// Atlas side length in pixels; glyph rectangle coordinates are divided by it to get UVs, so
	/// every atlas is treated as square and the same size.
	/// </summary>
	public int						m_textureDim;
	public int						m_textureCount;

	// info for building text
	public int						m_maxHeight;			// max height
	public int						m_spaceWidth;			// space size needed for ' ' character
	public int						m_kerning;			// kerning offset
	/// <summary>
	/// Maps a character to its glyph index in m_rcChars; characters not found fall back to index 12
	/// when measuring or drawing.
	/// </summary>
	public Dictionary<char, int>	m_charIndices	= new Dictionary<char, int>();

	// array holding character index based on char value
	public int						m_count;	// char count
	public string					m_chars;	// char array

	public FontRectangle[]			m_rcChars;	// info for each char

	// a font could need multiple texture and mesh (in case we need to draw more than 65k chars)
	public FontTexture[]			m_textures;

	/// <summary>
	/// Loads the built-in font from Resources with a single atlas. m_isBuiltIn marks the texture as a
	/// Resources asset, which Unload and Deinit must not release.
	/// </summary>
	public void		LoadBuiltIn(float scale)
	{
		m_isBuiltIn			= true;

		int			iIndex	= 0;
		TextAsset	cAsset	= (TextAsset)Resources.Load("Texts/font", typeof(TextAsset));

		// Header fields come in a fixed order, each read advancing iIndex; the kerning byte is
		// stored offset by 128, so a stored 126 yields a kerning of -2.
		m_textureDim	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
		m_textureCount	= G.ReadByte(cAsset.bytes, ref iIndex);
		m_maxHeight				= G.ReadByte(cAsset.bytes, ref iIndex);	// max height
		m_kerning				= G.ReadByte(cAsset.bytes, ref iIndex) - 128;	// kerning offset
		m_spaceWidth				= G.ReadByte(cAsset.bytes, ref iIndex);	// space size needed for ' ' character
		m_count				= G.ReadSmallInt(cAsset.bytes, ref iIndex);	// char count
		m_chars				= G.ReadString(cAsset.bytes, ref iIndex);	// char array
		iIndex			+= 2;	// EOF

		for (int ii = 0; ii < m_chars.Length; ii++) // Optimized performance of Dictionary by character lookup :: char A = 65
			m_charIndices.Add(m_chars[ii], ii);

		m_rcChars				= new FontRectangle[m_count];
		for (int ii = 0; ii < m_count; ii++)
		{
			m_rcChars[ii]		= new FontRectangle();
			m_rcChars[ii].i	= G.ReadByte(cAsset.bytes, ref iIndex);
			m_rcChars[ii].x	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
			m_rcChars[ii].y	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
			m_rcChars[ii].w	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
			m_rcChars[ii].h	= G.ReadSmallInt(cAsset.bytes, ref iIndex);
		}

		m_textures				= new FontTexture[1];
		m_textures[0]			= new FontTexture();
		m_textures[0].size		= 0;
		m_textures[0].texture	= (Texture2D)Resources.Load("Textures/font", typeof(Texture2D));
		m_textures[0].material	= G.CreateMaterial(SHADER.TEXT);
		m_textures[0].material.mainTexture	= m_textures[0].texture;
		m_textures[0].iMesh	= 0;
		m_textures[0].meshes	= new Mesh[2];
		for (int ii = 0; ii < 2; ii++)
		{
			m_textures[0].meshes[ii]		= new Mesh();
			m_textures[0].meshes[ii].MarkDynamic();
		}
		m_textures[0].vertices	= null;
		m_textures[0].uvs		= null;
		m_textures[0].triangles	= null;

		m_scale				= scale;
	}
	/// <summary>
	/// Read order must match the asset layout exactly. Atlas textures are only sized here and
	/// loaded later by Init.
	/// </summary>
	public void		Load(Asset asset, float scale, Localization.ALPHABET alphabet)
	{
		m_alphabet				= alphabet;
		m_textureOffset	= asset.ReadInt();	// Asset.cs
		// Read only to step past it; the value is not kept.
		asset.ReadSmallInt();					// get_size

		m_textureSize	= asset.ReadInt();	// get_textureSize
		m_textureDim	= asset.ReadSmallInt();	// get_textureDim

		m_textureCount	= asset.ReadByte();	// get_textureCount
		m_maxHeight				= asset.ReadByte();
		m_kerning				= asset.ReadByte() - 128;
		m_spaceWidth				= asset.ReadByte();
		m_count				= asset.ReadSmallInt();

		m_chars				= asset.ReadString();
		for (int ii = 0; ii < m_chars.Length; ii++)// Optimized performance of Dictionary by character lookup :: char A = 65
			m_charIndices.Add(m_chars[ii], ii);
		// Extra characters follow the main string and get glyph indices after it: with a
		// 90-character m_chars, the first extra character maps to 90 and the next to 91.
		int extraCount = asset.ReadSmallInt();
		for (int ii = 0; ii < extraCount; ii++)
			m_charIndices.Add((char)asset.ReadSmallInt(), m_chars.Length + ii);

		m_rcChars				= new FontRectangle[m_count];
		for (int ii = 0; ii < m_count; ii++)
		{
			m_rcChars[ii]		= new FontRectangle();
			m_rcChars[ii].i	= asset.ReadByte();
			m_rcChars[ii].x	= asset.ReadSmallInt();
			m_rcChars[ii].y	= asset.ReadSmallInt();
			m_rcChars[ii].w	= asset.ReadSmallInt();
			m_rcChars[ii].h	= asset.ReadSmallInt();
		}

		m_textures				= new FontTexture[m_textureCount];
		for (int ii = 0; ii < m_textureCount; ii++)
		{
			m_textures[ii]			= new FontTexture();	// data will be loaded after graphic files are loaded
			// Byte length of this atlas's encoded image in the graphics asset; Init reads exactly
			// this many bytes per atlas, in array order.
			m_textures[ii].size	= asset.ReadInt();
			m_textures[ii].texture	= null;
			m_textures[ii].material	= G.CreateMaterial(SHADER.TEXT);
			m_textures[ii].iMesh	= 0;
			m_textures[ii].meshes	= new Mesh[2];
			for (int jj = 0; jj < 2; jj++)
			{
				m_textures[ii].meshes[jj]		= new Mesh();
				m_textures[ii].meshes[jj].MarkDynamic();
			}
			m_textures[ii].vertices	= null;
			m_textures[ii].uvs		= null;
			m_textures[ii].triangles	= null;
		}

		m_scale				= scale;
	}
	public void		Unload()
	{
		// Meshes and materials are destroyed here as well, so the font cannot draw again until it
		// is reloaded; Deinit, by contrast, drops only the textures.
		for (int ii = 0; ii < m_textures.Length; ii++)
		{
			for (int jj = 0; jj < 2; jj++)
			{
				G.Destroy(m_textures[ii].meshes[jj]);
				m_textures[ii].meshes[jj]		= null;
			}

			m_textures[ii].vertices	= null;
			m_textures[ii].uvs		= null;
			m_textures[ii].triangles	= null;

			G.Destroy(m_textures[ii].material);
			m_textures[ii].material	= null;
			if (m_isBuiltIn == false)
			{
				G.Destroy(m_textures[ii].texture);
			}
			m_textures[ii].texture	= null;
		}

		m_rcChars				= null;
		m_chars				= "";
		m_charIndices.Clear();
		m_count				= 0;

		m_spaceWidth				= 0;
		m_kerning				= 0;
		m_maxHeight				= 0;

		m_textureDim		= 0;
		m_textureCount	= 0;

		m_textureOffset	= 0;
		m_textureSize	= 0;
	}
	/// <summary>
	/// Seeks to the offset saved in Load and reads each atlas in order using its stored byte size.
	/// </summary>
	public void		Init(Asset assetGraphics)	// GameItems.cs
	{
		assetGraphics.Seek(m_textureOffset);
		for (int ii = 0; ii < m_textureCount; ii++)
		{
			byte[] imageBytes	= assetGraphics.ReadBytes(m_textures[ii].size);
			// LoadImage replaces this 4x4 texture's size and pixels with those of the decoded
			// image.
			m_textures[ii].texture	= new Texture2D(4, 4, TextureFormat.RGB24, false);
			ImageConversion.LoadImage(m_textures[ii].texture, imageBytes);

			m_textures[ii].texture.filterMode	= FilterMode.Bilinear;
			m_textures[ii].texture.wrapMode	= TextureWrapMode.Clamp;
			m_textures[ii].material.mainTexture	= m_textures[ii].texture;
		}
	}
	public void		Deinit()
	{
		for (int ii = 0; ii < m_textureCount; ii++)
		{
			// The null check lets Deinit run before Init, or more than once, without touching a
			// missing texture.
			if (m_textures[ii].texture != null)
			{
				m_textures[ii].material.mainTexture	= null;
				if (m_isBuiltIn == false)
				{
					G.Destroy(m_textures[ii].texture);
				}
				m_textures[ii].texture	= null;
			}
		}
	}
	public float	GetScale()	{ return m_scale; }	// scale
	/// <summary>
	/// The product is truncated: a max height of 17 at scale 1.5 gives 25.
	/// </summary>
	public int		GetMaxHeight()	{ return (int)(m_maxHeight * GetScale()); }	// getMaxHeight

	public Point	MeasureText(string text, float scale = -1)
	{
		if (text.Length == 0)
		{
			return new Point(0, 0);
		}

		if (scale == -1)
			scale				= GetScale();

		// get length and max height
		int			iLength		= 0;
		int			iMaxHeight	= 0;
		for(int ii = 0; ii < text.Length; ii++)
		{
			if (text[ii] == ' ' || text[ii] == '\u0001')
			{
				iLength			+= m_spaceWidth;
				continue;
			}

			char			cChar	= text[ii];
			int				iChar	= -1;
			if (m_charIndices.TryGetValue(cChar, out iChar) == false)
				iChar			= 12;
			// Kerning is added after every glyph, the last one included: glyphs 5 and 6 pixels
			// wide with kerning -1 measure 5 - 1 + 6 - 1 = 9, then scaled.
			iLength				+= m_rcChars[iChar].w;
			iLength				+= m_kerning;

			if (m_rcChars[iChar].h > iMaxHeight)
			{
				iMaxHeight		= m_rcChars[iChar].h;
			}
		}

		return new Point((int)(iLength * scale), (int)(iMaxHeight * scale));
	}
	public void		Draw(string text, int x, int y, Color color, bool drawBack = false, float scale = -1)
	{
		string[]	lines		= new string[]{ text };
		Point[]		positions	= new Point[]{ new Point(x, y) };

		Draw(color, lines, positions, drawBack, scale);
	}

	public void		Draw(Color color, string[] lines, Point[] positions, bool drawBack = false, float scale = -1)
	{
		if (scale == -1)
			scale				= GetScale();

		// Pixel sizes become normalized device units: dividing by the view size and doubling maps
		// the full view to a span of 2, and horizontal values are also multiplied by the window
		// ratio.
		float		ratio	= G.m_windowRatio;
		float		viewWidth	= G.m_rcView.width;
		float		viewHeight	= G.m_rcView.height;
		float		verticalScale	= m_maxHeight * scale / viewHeight * 2.0f;
		float		spaceScaleX		= m_spaceWidth * scale / viewWidth * 2.0f * ratio;
		float		kerningScale	= m_kerning * scale / viewWidth * 2.0f * ratio;

		float		spaceScalePixel		= m_spaceWidth * scale;
		float		kerningScalePixel	= m_kerning * scale;

		// reset mesh
		foreach (FontTexture meshInfo in m_textures)
		{
			meshInfo.charCount		= 0;
			meshInfo.index			= 0;
		}

		// find out how many vertices/characters are needed
		int			charTotal	= 0;
		// The first pass counts visible glyphs per atlas so that the arrays can be sized exactly;
		// with a single atlas the lookup is skipped and every glyph is counted on atlas 0.
		for (int ii = 0; ii < lines.Length; ii++)
		{
			for (int jj = 0; jj < lines[ii].Length; jj++)
			{
				if (		lines[ii][jj] != ' ' && lines[ii][jj] != '\u0001')
				{
					if (m_textures.Length > 1)
					{
						int			iChar;
						if (m_charIndices.TryGetValue(lines[ii][jj], out iChar) == false)
							iChar	= 12;

						m_textures[m_rcChars[iChar].i].charCount++;
					}
					else
						m_textures[0].charCount++;
					charTotal++;
				}
			}
		}

		// With nothing visible the call returns before any mesh is cleared or iMesh is toggled, so
		// the previous buffers stay as they were.
		if (charTotal == 0)
			return;

		// allocate vertices/characters needed
		foreach (FontTexture meshInfo in m_textures)
		{
			// Only the mesh chosen by iMesh is cleared; the other one, filled by the previous
			// Draw, is left intact.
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
			// Example with ratio 1 and an 800-pixel view: x 0 gives -1, x 400 gives 0, and y 0
			// gives -1, which the negation below turns into the top edge at +1.
			float		xPos	= (positions[ii].x / viewWidth * 2.0f - 1.0f) * ratio;
			float		yPos	= (positions[ii].y / viewHeight * 2.0f - 1.0f);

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
				if (m_charIndices.TryGetValue(cChar, out iChar) == false)
					iChar	= 12;

				FontRectangle		rect	= m_rcChars[iChar];
				// Glyph width in the same normalized units: a 10-pixel glyph at scale 1 in an
				// 800-pixel view spans 0.025 before the ratio is applied.
				float				charEnd	= rect.w * scale / viewWidth * 2.0f;
				charEnd	*= ratio;
				FontTexture			fontInfo	= m_textures[rect.i];
				int					iVertex		= fontInfo.index * 4;
				int					iTriangle	= fontInfo.index * 6;

				// build vertex
				fontInfo.vertices[iVertex + 0].z		= 0;
				fontInfo.vertices[iVertex + 1].z		= 0;
				fontInfo.vertices[iVertex + 2].z		= 0;
				fontInfo.vertices[iVertex + 3].z		= 0;

				// Vertices go top-left, top-right, bottom-right, bottom-left; y is negated so
				// larger pixel y moves down, and every quad is m_maxHeight tall whatever the glyph
				// height.
				fontInfo.vertices[iVertex + 0].x		= xPos;
				fontInfo.vertices[iVertex + 0].y		= -yPos;
				fontInfo.vertices[iVertex + 1].x		= xPos + charEnd;
				fontInfo.vertices[iVertex + 1].y		= -yPos;
				fontInfo.vertices[iVertex + 2].x		= xPos + charEnd;
				fontInfo.vertices[iVertex + 2].y		= -(yPos + verticalScale);
				fontInfo.vertices[iVertex + 3].x		= xPos;
				fontInfo.vertices[iVertex + 3].y		= -(yPos + verticalScale);

				// build UV
				fontInfo.uvs[iVertex + 0].x			= rect.x / (float)m_textureDim;
				// V is flipped as 1 minus y over the atlas size, because atlas rows are counted
				// from the top while Unity UVs start at the bottom.
				fontInfo.uvs[iVertex + 0].y			= 1.0f - rect.y / (float)m_textureDim;
				fontInfo.uvs[iVertex + 1].x			= rect.Right() / (float)m_textureDim;
				fontInfo.uvs[iVertex + 1].y			= 1.0f - rect.y / (float)m_textureDim;
				fontInfo.uvs[iVertex + 2].x			= rect.Right() / (float)m_textureDim;
				fontInfo.uvs[iVertex + 2].y			= 1.0f - rect.Bottom() / (float)m_textureDim;
				fontInfo.uvs[iVertex + 3].x			= rect.x / (float)m_textureDim;
				fontInfo.uvs[iVertex + 3].y			= 1.0f - rect.Bottom() / (float)m_textureDim;

				// build triangle
				fontInfo.triangles[iTriangle + 0]	= iVertex;
				fontInfo.triangles[iTriangle + 1]	= iVertex + 1;
				fontInfo.triangles[iTriangle + 2]	= iVertex + 2;
				fontInfo.triangles[iTriangle + 3]	= iVertex + 2;
				fontInfo.triangles[iTriangle + 4]	= iVertex + 3;
				fontInfo.triangles[iTriangle + 5]	= iVertex + 0;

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

		for (int ii = 0; ii < m_textures.Length; ii++)
		{
			FontTexture					fontInfo	= m_textures[ii];
			if (fontInfo.charCount > 0)
			{
				fontInfo.meshes[fontInfo.iMesh].vertices	= fontInfo.vertices;
				fontInfo.meshes[fontInfo.iMesh].uv			= fontInfo.uvs;
				fontInfo.meshes[fontInfo.iMesh].triangles	= fontInfo.triangles;
			}
		}

		if (drawBack == true)
		{
			// The box reaches one space width left of the leftmost line start and one space width
			// right of the widest line end. It spans from the first line's y to the last line's y
			// plus the full line height, and is drawn before the glyphs so the text covers it.
			int				sx	= (int)(minPositionX - spaceScalePixel);
			int				sy	= positions[0].y;
			int				ey	= positions[positions.Length - 1].y + (int)(m_maxHeight * scale);
			Rectangle		rc	= new Rectangle(sx, sy, (int)(maxPositionX - sx + spaceScalePixel), ey - sy);

			G.m_textBackMaterial.color	= new Color(0, 0, 0, 0.75f);
			G.m_graphics.DrawMaterial(G.m_textBackMaterial, rc, 1.0f, BLEND.DEFAULT);
		}

		for (int ii = 0; ii < m_textures.Length; ii++)
		{
			FontTexture					fontInfo	= m_textures[ii];
			if (fontInfo.charCount > 0)
			{
				// Only the RGB of the requested color is used; alpha is forced to 1.
				fontInfo.material.color	= new Color(color.r, color.g, color.b, 1.0f);
				if (fontInfo.meshes[fontInfo.iMesh] != null)
				{
					G.m_graphics.ResetMatrix();
					G.m_graphics.DrawMesh(fontInfo.meshes[fontInfo.iMesh], fontInfo.material, 1, BLEND.DEFAULT);
				}
			}
		}

		for (int ii = 0; ii < m_textures.Length; ii++)
		{
			// Switching between mesh 0 and 1 makes the next Draw fill the other mesh rather than
			// the one just submitted.
			m_textures[ii].iMesh			= (1 - m_textures[ii].iMesh);
		}
	}

	public void		DrawCentered(string text, Color color, int maxRowWidth, int vertMargin, bool isBottom = true)
	{
		// break text and get the widths/ and heights per output line
		BreakTextInfo	info	= new BreakTextInfo();
		G.BreakText(info, text, this, maxRowWidth, -1, true);

		int				yLoc;
		if (isBottom == true)
		{
			// Bottom-aligned text starts above the margin by the total height of all lines, then
			// draws downward: bottom 600, margin 20 and two 30-pixel lines place the lines at 520
			// and 550.
			yLoc				= G.m_rcViewUI.Bottom() - vertMargin;
			for (int jj = 0; jj < info.LineCount(); jj++)
				yLoc			-= info.LineBounds[jj].height;
			for (int jj = 0; jj < info.LineCount(); jj++)
			{
				// Each line is centered on its own measured width within the UI view.
				int		xLoc	= G.m_rcViewUI.x + G.m_rcViewUI.width / 2 - info.LineBounds[jj].width / 2;
				Draw(info.Lines[jj], xLoc, yLoc, color, G.m_game.m_drawTextBack);
				yLoc			+= info.LineBounds[jj].height;
			}
		}
		else
		{
			yLoc				= G.m_rcViewUI.y + vertMargin;
			for (int jj = 0; jj < info.LineCount(); jj++)
			{
				int		xLoc	= G.m_rcViewUI.x + G.m_rcViewUI.width / 2 - info.LineBounds[jj].width / 2;
				Draw(info.Lines[jj], xLoc, yLoc, color, G.m_game.m_drawTextBack);
				yLoc			+= info.LineBounds[jj].height;
			}
		}
	}

	/// <summary>
	/// Default scale, replaced by both load methods; a scale argument of -1 in MeasureText and Draw
	/// means this value is used.
	/// </summary>
	public float		m_scale		= 1.0f;
}
public class FontRectangle
{
	/// <summary>
	/// Index into m_textures of the atlas holding the glyph; x, y, w and h are its pixel rectangle
	/// in that atlas.
	/// </summary>
	public int			i;
	public int			x;
	public int			y;
	public int			w;
	public int			h;

	public int			Right()	{ return x + w; }
	public int			Bottom()	{ return y + h; }
}
public class FontTexture
{
	// graphic
	public int			size;
	public Texture2D	texture;

	// rendering
	public Material		material;

	/// <summary>
	/// Which of the two meshes the next Draw fills; it is always 0 or 1.
	/// </summary>
	public int			iMesh;
	public Mesh[]		meshes;
	public Vector3[]	vertices;
	public Vector2[]	uvs;
	public int[]		triangles;

	/// <summary>
	/// charCount is the number of glyphs routed to this atlas in the current Draw. index is the
	/// next free quad slot while filling, so quad n uses vertices 4n to 4n+3 and triangle entries
	/// 6n to 6n+5.
	/// </summary>
	public int			charCount;
	public int			index;
}
