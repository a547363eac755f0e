/*
 * Renders the game with immediate draws: a shared unit quad or a dynamic mesh is placed by
 * m_matrix and drawn pass by pass with Graphics.DrawMeshNow. SetClientRect, SetViewRect and
 * SetLayoutRect turn a rectangle in screen, view or tenth-of-view units into m_matrix, and the
 * draw helpers set one of them before drawing. SetUV and ResetUV swap the quad's texture
 * coordinates around atlas frame draws. Draw and DrawMesh change a material's blend and color for
 * one draw and then set them back. DrawClient puts the finished image on the screen target and
 * paints bars, and DrawColorMeshFrame builds a triangle mesh from per-frame vertex data.
 */
using UnityEngine;

// ゲームの描画を行うクラス
public class GraphicsDevice
{
	//===============================================
	
	public Mesh m_quadMesh;

	public Vector3[] vertices;
	public Vector2[] uvs;
	public Vector2[] uvs_center;
	public int[] triangles;
	
	/// <summary>
	/// m_3dMesh is rebuilt on each DrawColorMeshFrame call and replaced by DrawData, hence
	/// MarkDynamic below.
	/// </summary>
	public Mesh m_3dMesh;
	public Material m_3dMaterial;
	/// <summary>
	/// The one transform Draw and DrawMesh use. Each Set*Rect call and DrawColorMeshFrame overwrite
	/// it, and it stays until the next one.
	/// </summary>
	public Matrix4x4 m_matrix;
	
	//===============================================
	// コンストラクタ
	public GraphicsDevice()
	{
		m_matrix =	Matrix4x4.identity;

		//initialize 3d mesh
		m_3dMesh = new Mesh();
		m_3dMesh.MarkDynamic();

		// 1枚の板状の四角形をつくる
		//
		//0------1
		//|     /|
		//|    / |
		//|   /  |
		//3------2
		vertices = new Vector3[4];
		// The quad runs from (0,0) to (1,-1): its top-left sits at the origin and it extends right
		// and down, so the matrix translation places the top-left corner and its scale gives width
		// and height.
		vertices[0].x = 0;
		vertices[0].y = 0;
		vertices[0].z = 0;
		
		vertices[1].x = 1;
		vertices[1].y = 0;
		vertices[1].z = 0;

		vertices[2].x = 1;
		vertices[2].y = -1;
		vertices[2].z = 0;

		vertices[3].x = 0;
		vertices[3].y = -1;
		vertices[3].z = 0;


		// 板のテクスチャ座標
		uvs = new Vector2[4];
		// v runs opposite to the quad's y, so vertex 0 at the top-left samples the texture's top
		// edge at v = 1.
		uvs[0].x = 0;
		uvs[0].y = 1;

		uvs[1].x= 1;
		uvs[1].y = 1;

		uvs[2].x = 1;
		uvs[2].y = 0;

		uvs[3].x = 0;
		uvs[3].y = 0;

		// 作業用のUV
		uvs_center = new Vector2[4];

		triangles = new int[6];
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		triangles[3] = 2;
		triangles[4] = 3;
		triangles[5] = 0;


		m_quadMesh = new Mesh();
		m_quadMesh.vertices = vertices;
		m_quadMesh.uv = uvs;
		m_quadMesh.triangles = triangles;
		m_quadMesh.RecalculateNormals();
		m_quadMesh.RecalculateBounds();
	}
	//===============================================
	
	// 描画行列を初期化する
	public void ResetMatrix()
	{
		m_matrix = Matrix4x4.identity;
	}
	
	// 描画範囲を設定する
	#region SetClientRect, SetViewRect, SetLayoutRect region
	public void SetClientRect(Rectangle rc)
	{
		// クライアント座標を設定する

		float scaleX = (rc.width / (float)G.m_rcWindow.width) * G.m_windowRatio * 2;

		// Example: a rect the size of G.m_rcWindow gives scaleX = 2 * G.m_windowRatio and scaleY =
		// 2.
		float scaleY = (rc.height / (float)G.m_rcWindow.height) * 2;

		// rcの値を、スクリーン座標からワールド座標へ変換する
		Vector3 pos = new Vector3(rc.x, rc.y, 0.0f);
		// Camera.main must exist here. The y from ScreenToWorldPoint is negated when it goes into
		// the matrix below.
		pos = Camera.main.ScreenToWorldPoint(pos);

		m_matrix.SetTRS(
			new Vector3(pos.x, -pos.y, 0),
			Quaternion.identity,
			new Vector3(scaleX, scaleY, 1)
		);
	}


	public void SetViewRect(Rectangle rc)
	{
		// ビュー座標を設定する
		float horizontal = (rc.width / (float)G.m_rcView.width) * G.m_windowRatio * 2;
		float vertical = (rc.height / (float)G.m_rcView.height) * 2;

		// rcの値からビュー座標へ変換する
		Vector3 pos = new Vector3();
		// View space runs x from -G.m_windowRatio to +G.m_windowRatio and y from +1 at the top to
		// -1 at the bottom. Example: an 800x600 G.m_rcView and rc (400, 300, 400, 300) give pos
		// (0, 0) and scale (G.m_windowRatio, 1), so the quad covers the bottom-right quarter.
		pos.x = ((rc.x / (float)G.m_rcView.width) * 2 - 1) * G.m_windowRatio;
		pos.y = -rc.y / (float)G.m_rcView.height * 2 + 1;
		pos.z = 0.0f;

		m_matrix.SetTRS(
			pos, 
			Quaternion.identity,
			new Vector3(horizontal, vertical, 1)
		);
	}


	public void SetLayoutRect( Rectangle rc )
	{
		// レイアウト座標を設定する
		float horizontal = (((float)rc.width / 10) / G.m_rcView.width) * G.m_windowRatio * 2;
		// Every rc value is divided by 10 first, so rc (4000, 3000, 4000, 3000) places the same
		// quad as SetViewRect with (400, 300, 400, 300).
		float vertical = (((float)rc.height / 10) / G.m_rcView.height) * 2;

		Vector3 pos = new Vector3();
		pos.x = ((((float)rc.x / 10) / G.m_rcView.width) * 2 - 1) * G.m_windowRatio;

		// ビューの高さで正規化したレイアウト座標（レイアウト座標）
		pos.y = ((float)(-rc.y) / 10) / G.m_rcView.height * 2 + 1;
		pos.z = 0.0f;

		m_matrix.SetTRS(
			pos,
			Quaternion.identity,
			new Vector3(horizontal, vertical, 1)
		);
	}
	#endregion SetClientRect, SetViewRect, SetLayoutRect region
	

	// UV座標を設定する
	public void SetUV(Rectangle rc, int width, int height, bool rotated = false, bool flipped = false)
	{
		// v is flipped because rc.y grows downward. Example: rc.x 64 on a width of 256 gives u0 =
		// 0.25, and rc.y 32 on a height of 128 gives v0 = 0.75.
		float u0 = rc.x / (float)width;
		float v0 = 1 - rc.y / (float)height;
		float u1 = rc.Right() / (float)width;
		float v1 = 1 - rc.Bottom() / (float)height;
		
		// rotated assigns the corners a quarter turn around the source rect and flipped mirrors
		// them. With neither, the quad's corners take the source corners in the same order.
		if (rotated)
		{
			if (flipped)
			{
				uvs_center[0].Set(u1,v1); //top_left
				uvs_center[1].Set(u1,v0); //top_right
				uvs_center[2].Set(u0,v0); //bottom_right
				uvs_center[3].Set(u0,v1); //bottom_left
			}
			else
			{
				uvs_center[0].Set(u1,v0); //top_left
				uvs_center[1].Set(u1,v1); //top_right
				uvs_center[2].Set(u0,v1); //bottom_right
				uvs_center[3].Set(u0,v0); //bottom_left
			}

		}
		else
		{

			if (flipped)
			{

				uvs_center[0].Set(u1, v0); //top_left
				uvs_center[1].Set(u0, v0); //top_right
				uvs_center[2].Set(u0, v1); //bottom_right
				uvs_center[3].Set(u1, v1); //bottom_left
			}
			else
			{
				uvs_center[0].Set(u0, v0); //top_left
				uvs_center[1].Set(u1, v0); //top_right
				uvs_center[2].Set(u1, v1); //bottom_right
				uvs_center[3].Set(u0, v1); //bottom_left
			}
		}
		// The quad keeps these UVs for every later Draw until ResetUV, so callers pair the two
		// around their draw, as DrawFrame and DrawFrameColors do.
		m_quadMesh.uv = uvs_center;
	}

	// UV座標を初期化する
	public void ResetUV()
	{
		m_quadMesh.uv = uvs;
	}

	// レンダーターゲットにクライアント領域を描画する
	public void DrawClient()
	{
		SetClientRect(G.m_rcClient);

		// レンダーターゲットを切り替え、描画済みのテクスチャを取得する
		var oldRenderTarget = G.SetRenderTarget( G.m_screenTarget );

		G.ClearDepth();

		// The texture returned by G.SetRenderTarget is drawn through G.m_frameMaterial, and the
		// material's texture is cleared again before that texture goes to G.ReleaseTransfer.
		G.m_frameMaterial.mainTexture = oldRenderTarget;
		Draw(G.m_frameMaterial, 1.0f);
		G.m_frameMaterial.mainTexture = null;

		G.ReleaseTransfer(oldRenderTarget);

		// When the client area is smaller than the window, the spare space is filled with G.m_colorMaterial
		// bars. The choice of axis depends on m_screenLessGame, and an odd pixel of difference is
		// dropped in the split cases.
		if (G.m_screenLessGame)
		{
			// With m_screenLessGame set, the bars go above and below the client area; otherwise
			// they go left and right. An enum value not listed in a switch draws no bars.
			switch (G.m_game.m_ratioLess)
			{
				case RATIOLESS.NONE:
					return;
				
				case RATIOLESS.LETTERBOX:
				{
					// Example: a window height of 600 and a client height of 451 give halfHeight
					// 74, so one 74-pixel bar is drawn at the top and another at y = 526.
					int halfHeight = (G.m_rcWindow.height - G.m_rcClient.height) / 2;
					if (halfHeight > 0)
					{
						SetClientRect(new Rectangle(0, 0,
							G.m_rcWindow.width, halfHeight));
						Draw(G.m_colorMaterial, 1.0f);
						SetClientRect(new Rectangle(0, G.m_rcWindow.height - halfHeight,
							G.m_rcWindow.width, halfHeight));
						Draw(G.m_colorMaterial, 1.0f);
					}
					return;
				}
				
				case RATIOLESS.LETTERBOX_TOP:
				{
					// The whole difference becomes one bar. A client as tall as the window or
					// taller gives top <= 0 and no bar.
					int top = G.m_rcWindow.height - G.m_rcClient.height;
					if (top > 0)
					{
						SetClientRect(new Rectangle(0, 0, 
							G.m_rcWindow.width, top));
						Draw(G.m_colorMaterial, 1.0f);
					}
					return;
				}
				
				case RATIOLESS.LETTERBOX_BOTTOM:
				{
					int bottom = G.m_rcWindow.height - G.m_rcClient.height;
					if (bottom > 0)
					{
						SetClientRect(new Rectangle(0, G.m_rcWindow.height - bottom,
							G.m_rcWindow.width, bottom));
						Draw(G.m_colorMaterial, 1.0f);
					}					
					return;
				}
			}
		}
		else
		{
			switch (G.m_game.m_ratioGreat)
			{
				case RATIOGREAT.NONE:
					return;
				
				case RATIOGREAT.LETTERBOX:
				{
					// Same split as the vertical LETTERBOX case, but across the widths.
					int halfWidth = (G.m_rcWindow.width - G.m_rcClient.width ) / 2;
					if ( halfWidth > 0)
					{
						SetClientRect(new Rectangle(0, 0,
							halfWidth, 
							G.m_rcWindow.height));
						Draw(G.m_colorMaterial, 1.0f);
						SetClientRect(new Rectangle(G.m_rcWindow.width - halfWidth, 0,
							halfWidth, 
							G.m_rcWindow.height));
						Draw(G.m_colorMaterial, 1.0f);
					}
					return;
				}
				
				case RATIOGREAT.LETTERBOX_LEFT:
				{
					int width = G.m_rcWindow.width - G.m_rcClient.width;
					if (width > 0)
					{
						SetClientRect(new Rectangle(0, 0, 
							width, G.m_rcWindow.height));
						Draw(G.m_colorMaterial, 1.0f);
					}
					return;
				}
				
				case RATIOGREAT.LETTERBOX_RIGHT:
				{
					int width = G.m_rcWindow.width - G.m_rcClient.width;
					if (width > 0)
					{
						SetClientRect(new Rectangle(G.m_rcWindow.width - width, 0,
							width, G.m_rcWindow.height));
						Draw(G.m_colorMaterial, 1.0f);
					}
					return;
				}
			}
		}
	}


	// エフェクトをかけて描画する
	public void DrawEffect(FXO fxo)
	{
		Fx fx = G.m_game.GetCurrentShaders();

		// Every entry whose IsSame(fxo) is true draws, in list order, and the others are skipped,
		// so an fxo with no match draws nothing.
		for (int i = 0; i < fx.Count(); i++)
		{
			Effect e = fx.Get(i);
			if (e.IsSame(fxo) == false)
			{
				continue;
			}

			// An effect with a single FXO renders into a fresh target, which is made current and
			// cleared, then that target is released afterwards. Otherwise the effect draws onto
			// G.GetRenderTarget() directly.
			if (e.GetFxoCount() == 1)
			{
				var dest = G.SetRenderTarget(G.GetTransfer(false)); 
				G.ClearBlack();
				G.m_graphics.DrawTexture(dest, e);
				G.ReleaseTransfer(dest); 
			}
			else
			{
				G.m_graphics.DrawTexture(G.GetRenderTarget(), e);
			}
		}
	}

	// テクスチャを描画する
	public void DrawTexture(Texture texture, Effect effect = null)
	{
		// The texture fills all of G.m_rcView. Without an effect, G.m_textureMaterial carries the
		// texture only for this draw.
		SetViewRect(G.m_rcView);
		if (effect == null)
		{
			G.m_textureMaterial.mainTexture = texture;
			Draw(G.m_textureMaterial, 1.0f);
			G.m_textureMaterial.mainTexture = null;
		}
		else
		{
			effect.Draw(texture, 1.0f);
		}
	}

	// マテリアルを描画する
	public void DrawMaterial(Material material, Rectangle rc, float opacity = 1.0f, BLEND blend = BLEND.DEFAULT)
	{
		SetViewRect(rc);
		Draw(material, opacity, blend);
	}

	// スプライトを描画する
	public void DrawSprite(LayerSprite sprite, Rectangle rc, Effect effect = null, float opacity = 1.0f)
	{
		//color-mesh texture
		if (sprite.m_isColorMeshSprite)
		{
			// A color-mesh sprite with a null m_mesh draws nothing and still returns, skipping the
			// texture paths below.
			if (sprite.m_mesh != null)
			{
				if (effect == null)
				{
					SetViewRect(rc);
					G.ClearDepth();
					DrawMesh(sprite.m_mesh, m_3dMaterial, opacity, sprite.m_blend);
				}
				else
				{
					// 一度テクスチャに描画してからエフェクトをかける
					RenderTexture dest = G.GetTransfer(true);
					// The mesh goes at full opacity and default blend onto a transfer target
					// cleared to transparent. The previous target is then restored, and the effect
					// applies opacity and blend once when it draws that target.
					RenderTexture oldRenderTarget = G.SetRenderTarget(dest);
					SetViewRect(rc);
					G.ClearTransparent();
					DrawMesh(sprite.m_mesh, m_3dMaterial, 1.0f);
					G.SetRenderTarget(oldRenderTarget);

					effect.Draw(dest, opacity, sprite.m_blend);

					G.ReleaseTransfer(dest);
				}
			}

			return;
		}

		if (sprite.m_rows == 0)
		{
			if (effect == null)
			{
				// An m_rows of 0 means one untiled sprite, taken from m_sprites[0].
				DrawMaterial(sprite.m_sprites[0].m_material, rc, opacity, sprite.m_blend);
			}
			else
			{
				SetViewRect(rc);
				effect.Draw(sprite.m_sprites[0].m_texture, opacity, sprite.m_blend);
			}
		}
		else
		{
			// 分割した各スプライトの描画サイズを求める
			int layout_x = (1024 * rc.width);
			// Each tile covers 1024 source pixels scaled to rc, and multiplying before the integer
			// division keeps precision. Example: rc.width 1000 and m_width 3000 give 1024000 /
			// 3000 = 341 per tile.
			int layout_y = (1024 * rc.height);
			layout_x /= sprite.m_width;
			layout_y /= sprite.m_height;

			for (int j = 0; j < sprite.m_rows; j++)
			{
				for (int i = 0; i < sprite.m_columns; i++)
				{
					// Tiles are stored row by row: with 3 columns, row 1 column 2 is k = 5.
					int k = j * sprite.m_columns + i;

					Rectangle layout_rect = new Rectangle(
						rc.x + i * layout_x,
						rc.y + j * layout_y,
						layout_x, layout_y
					);
					SetViewRect(layout_rect);

					if (effect == null)
					{
						Draw(sprite.m_sprites[k].m_material, opacity, sprite.m_blend);
					}
					else
					{
						effect.Draw(sprite.m_sprites[k].m_texture, opacity, sprite.m_blend);
					}
				}
			}
		}
	}

	// フレームを描画する
	public void DrawFrame(Frame frame, Rectangle rc, float opacity = 1.0f, BLEND blend = BLEND.DEFAULT)
	{
		// rc here is in layout units, a tenth of a view pixel each, through SetLayoutRect.
		SetLayoutRect(rc);
		SetUV(frame.m_source, frame.m_sprite.m_width, frame.m_sprite.m_height, frame.m_rotated, frame.m_flipped);
		Draw(frame.m_sprite.m_material, opacity, blend);
		ResetUV();
	}

	// 色とレイヤーを指定してフレームを描画する
	public void DrawFrameColors(Color[] colors, Frame frame, Rectangle rc, float opacity = 1.0f, BLEND blend = BLEND.DEFAULT)
	{
		SetLayoutRect(rc);
		SetUV(frame.m_source, frame.m_sprite.m_width, frame.m_sprite.m_height, frame.m_rotated, frame.m_flipped);
		
		frame.m_sprite.m_material.SetColorArray("_colors", colors);
		// These shader values stay on the sprite's shared material after the draw; only the UVs
		// are reset.
		frame.m_sprite.m_material.SetFloat("_layer", frame.m_layer / 4);

		// Example: m_layer % 4 = 2 gives _layer1 = 2^6 = 64 and _layer2 = 2^4 = 16.
		int layer_1 = frame.m_layer % 4;
		frame.m_sprite.m_material.SetFloat("_layer1", (float)(Mathf.Pow(2, (layer_1 + 1) * 2)));
		frame.m_sprite.m_material.SetFloat("_layer2", (float)(Mathf.Pow(2, layer_1 * 2)));

		Draw( frame.m_sprite.m_material, opacity, blend );
		ResetUV();
	}

	// カラーメッシュのフレームを描画する
	public void DrawColorMeshFrame(Frame frame, Rectangle rc, float opacity = 1.0f, BLEND blend = BLEND.DEFAULT)
	{
		// Without meshes nothing is drawn and m_matrix is left unchanged.
		if (frame.m_sprite.m_meshes == null)
		{
			return;
		}

		int size1 = (frame.m_flipped) ? frame.m_sprite.m_width : 0;
		int size2 = (frame.m_flipped) ? +1 : -1;
		int size3 = (frame.m_flipped) ? +1 : 0;
		// sizes and size2 mirror x when flipped: x = sizes - size2 * xa. Example: m_width 100,
		// m_rcFrame.x 10 and xa 30 give 100 - 1 - 10 - 30 = 59 when flipped, and -10 + 30 = 20
		// when not.
		int sizes = (size1 * size2) - size3 - (frame.m_rcFrame.x);

		// 描画スケールの設定
		float scaleX = rc.width / (float)(frame.m_rcFrame.width);
		float scaleY = rc.height / (float)(frame.m_rcFrame.height);

		int div = frame.m_sprite.m_divider;

		// offsetの割合を決める
		float horizontalAmt = 0.2f / G.m_rcView.width * G.m_windowRatio;
		// These per-unit amounts match SetLayoutRect's scale for one layout unit (0.2 / width *
		// ratio and -0.2 / height), so rc is in layout units and mesh pixels are stretched by rc
		// over m_rcFrame.
		float verticalAmt = -0.1f / G.m_rcView.height * 2;

		float offsetX = rc.x * horizontalAmt;
		float offsetY = rc.y * verticalAmt;

		// 描画の移動、スケールを設定する
		m_matrix.SetTRS(
			new Vector3
			(
				-1 * G.m_windowRatio + offsetX,
				+1 + offsetY,
				+0
			),

			Quaternion.identity,
			new Vector3(
				horizontalAmt * scaleX,
				verticalAmt * scaleY,
				+1
			)
		);

		// メッシュの頂点、色、三角形を組み立てる

		Vector3[] vertices = new Vector3[frame.m_sprite.m_vertexCount];
		Color32[] colors = new Color32[frame.m_sprite.m_vertexCount];
		// All three arrays hold three entries per triangle, so m_vertexCount must be at least
		// three times the triangle count of all meshes. The triangle indices just point to the
		// vertices in order.
		int[] triangles = new int[frame.m_sprite.m_vertexCount];
		int xa, ua, va, xb, ub, vb, xc, uc, vc;
		int uv = 0;

		int vi = 0;

		for (int i = 0; i < frame.m_sprite.m_meshes.Length; i++)
		{
			ColorMesh mesh = frame.m_sprite.m_meshes[i];

			// With m_divider 0 the data is read through G.Byte2, two values per call; otherwise it
			// is read directly as nine values per triangle.
			if (div == 0)
			{
				int j = 0;
				int k = 0;
				int toggle = 0;

				while (j < mesh.m_triangleCount)
				{
					// The first triangle of a pair takes five calls and keeps its tenth value in
					// uv as the second triangle's xa. The second triangle then needs only four
					// calls, so a pair uses nine calls for eighteen values.
					if (toggle == 0)
					{
						G.Byte2(mesh.m_vertexData, ref k, out xa, out ua);
						G.Byte2(mesh.m_vertexData, ref k, out va, out xb);
						G.Byte2(mesh.m_vertexData, ref k, out ub, out vb);
						G.Byte2(mesh.m_vertexData, ref k, out xc, out uc);
						G.Byte2(mesh.m_vertexData, ref k, out vc, out uv);
						toggle = 1;
					}
					else
					{
						xa = uv;

						G.Byte2(mesh.m_vertexData, ref k, out ua, out va);
						G.Byte2(mesh.m_vertexData, ref k, out xb, out ub);
						G.Byte2(mesh.m_vertexData, ref k, out vb, out xc);
						G.Byte2(mesh.m_vertexData, ref k, out uc, out vc);

						toggle = 0;
					}

					#region vertices
					// x is mirrored through sizes, y is shifted up by m_rcFrame.y, and z is taken
					// as stored.
					vertices[vi] = new Vector3(sizes - (size2 * xa), (ua - frame.m_rcFrame.y), va);
					vertices[vi + 1] = new Vector3(sizes - (size2 * xb), (ub - frame.m_rcFrame.y), vb);
					vertices[vi + 2] = new Vector3(sizes - (size2 * xc), (uc - frame.m_rcFrame.y), vc);
					#endregion vertices
					colors[vi] = colors[vi + 1] = colors[vi + 2] = mesh.m_color;
					triangles[vi] = vi;
					// Swapping the last two indices reverses the winding to match the mirrored x,
					// so flipped triangles still face the same way.
					if (frame.m_flipped)
					{
						triangles[vi + 1] = vi + 2;
						triangles[vi + 2] = vi + 1;
					}
					else
					{
						triangles[vi + 1] = vi + 1; 
						triangles[vi + 2] = vi + 2;
					}

					j += 1;
					vi += 3;
				}
			}
			else
			{
				int count = 0;
				int th = 0;
				while (count < mesh.m_triangleCount)
				{
					// Here x and y are multiplied by div and z is not. Example: div 2 and a stored
					// x of 5 give 10 before mirroring.
					vertices[vi] = new Vector3(sizes - size2 * mesh.m_vertexData[th] * div, mesh.m_vertexData[th + 1] * div - frame.m_rcFrame.y,
						mesh.m_vertexData[th + 2]);
					vertices[vi + 1] = new Vector3(sizes - size2 * mesh.m_vertexData[th + 3] * div,
						mesh.m_vertexData[th + 4] * div - frame.m_rcFrame.y,
						mesh.m_vertexData[th + 5]);
					vertices[vi + 2] = new Vector3(sizes - size2 * mesh.m_vertexData[th + 6] * div,
						mesh.m_vertexData[th + 7] * div - frame.m_rcFrame.y,
						mesh.m_vertexData[th + 8]);

					colors[vi] = colors[vi + 1] = colors[vi + 2] = mesh.m_color;

					triangles[vi] = vi;

					if (frame.m_flipped)
					{
						triangles[vi + 1] = vi + 2;
						triangles[vi + 2] = vi + 1;
					}
					else
					{
						triangles[vi + 1] = vi + 1;
						triangles[vi + 2] = vi + 2;
					}

					count++;
					th += 9;
					vi += 3;
				}
			}
		}

		// Clear(false) drops the old data first, so new vertex arrays shorter than the last ones
		// never meet old triangle indices.
		m_3dMesh.Clear(false);
		m_3dMesh.vertices = vertices;
		m_3dMesh.colors32 = colors;
		m_3dMesh.triangles = triangles;

		G.ClearDepth();
		DrawMesh(m_3dMesh, m_3dMaterial, opacity, blend);
	}

	// データからメッシュを作成して描画する
	public void DrawData(byte[] data, int width, int height, Rectangle rc)
	{
		if (data != null)
		{
			// m_3dMesh is replaced by what G.CreateMeshFromData returns, so later
			// DrawColorMeshFrame calls fill that mesh. Null data draws nothing.
			m_3dMesh = G.CreateMeshFromData(m_3dMesh, data, width, height, true);

			SetViewRect(rc);
			G.ClearDepth();
			DrawMesh(m_3dMesh, m_3dMaterial, 1.0f);
		}
	}

	// マテリアルで板を描画する
	public void Draw(Material material, float opacity = 1.0f, BLEND blend = BLEND.DEFAULT)
	{
		if (material != null)
		{
			// 元のブレンド設定を保存する
			int srcOldBlend = 0;
			int dstOldBlend = 0;

			// 標準以外のブレンドなら加算合成に設定する
			if (blend != BLEND.DEFAULT)
			{
				// Any blend other than DEFAULT switches to One/One for this draw only. The old
				// _SrcBlend and _DstBlend values are saved here and written back after the passes.
				srcOldBlend = material.GetInt("_SrcBlend");
				dstOldBlend = material.GetInt("_DstBlend");

				material.SetInt("_SrcBlend", (int)(UnityEngine.Rendering.BlendMode.One)); // ソースの色にかける値
				material.SetInt("_DstBlend", (int)(UnityEngine.Rendering.BlendMode.One)); // 描画先の色にかける値
			}


			// 透過値を設定する
			if (opacity != 1.0f)
			{
				// When the G.m_game.m_alphaOnlyOpacity flag is set, only alpha carries the opacity. Otherwise all
				// channels are scaled, which suits premultiplied alpha.
				if (G.m_game.m_alphaOnlyOpacity)
				{
					material.color = new Color(1, 1, 1, opacity);
				}
				else
				{
					material.color = new Color(opacity, opacity, opacity, opacity );
				}
			}

			// 各パスでメッシュを描画する
			for (int i=0; i<material.passCount; i++)
			{
				// A pass whose SetPass returns false is skipped, while later passes still draw.
				if (material.SetPass(i) == true)
				{
					Graphics.DrawMeshNow(m_quadMesh, m_matrix);
				}
			}

			if (opacity != 1.0f)
			{
				// 描画をもとにもどす
				material.color = new Color(1, 1, 1, 1);
			}
			
			if (blend != BLEND.DEFAULT)
			{
				material.SetInt("_SrcBlend", srcOldBlend);
				material.SetInt("_DstBlend", dstOldBlend);
			}
		}
	}

	// 指定したメッシュを描画する
	public void DrawMesh(Mesh mesh, Material material, float opacity = 1.0f, BLEND blend = BLEND.DEFAULT)
	{
		if (mesh != null && material != null)
		{
			int srcOldBlend = 0;
			int dstOldBlend = 0;

			// 色が標準の描画じゃなかったとき
			if (blend != BLEND.DEFAULT)
			{
				srcOldBlend = material.GetInt("_SrcBlend");
				dstOldBlend = material.GetInt("_DstBlend");

				material.SetInt("_SrcBlend", (int)(UnityEngine.Rendering.BlendMode.One));
				material.SetInt("_DstBlend", (int)(UnityEngine.Rendering.BlendMode.One));
			}

			// Unlike Draw, opacity here always scales all four channels;
			// G.m_game.m_alphaOnlyOpacity is not consulted.
			if (opacity != 1.0f)
			{
				material.color = new Color(opacity, opacity, opacity, opacity);
			}

			for (int i = 0; i < material.passCount; ++i)
			{
				if (material.SetPass(i) == true)
				{
					Graphics.DrawMeshNow(mesh, m_matrix);
				}
			}

			if (opacity != 1.0f)
			{
				material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}

			if (blend != BLEND.DEFAULT)
			{
				material.SetInt("_SrcBlend", srcOldBlend);
				material.SetInt("_DstBlend", dstOldBlend);
			}
		}
	}

	// 線を描画する
	public void DrawLine(int ax, int ay, int bx, int by, Color color, int size= 1 )
 	{
		if (((ax == bx) && (ay == by)))
		{
			return;
		}
		else
		{
			G.m_colorMaterial.color = color;
			Rectangle area;
			if (ax == bx)
			{
				// Vertical and horizontal lines are each one rectangle, size thick, starting at
				// the smaller coordinate.
				area = new Rectangle(ax, Mathf.Min(ay, by), size, Mathf.Abs(ay - by));
				DrawMaterial(G.m_colorMaterial, area);
			}
			else
			{
				if (ay == by)
				{
					area = new Rectangle(Mathf.Min(ax, bx), ay, Mathf.Abs(ax - bx), size);
					DrawMaterial(G.m_colorMaterial, area);
				}
				else
				{
					Rectangle temp = new Rectangle(0, 0, size, size);
					Vector2 start = new Vector2(ax, ay);
					Vector2 end = new Vector2(bx, by);

					Vector2 curPoint = new Vector2(ax, ay);
					// Diagonal lines step t by one over the length and stamp a size x size square
					// at each truncated point. Example: (0,0) to (3,4) has length 5, so t grows by
					// 0.2 and squares land at (0,0) twice, then (1,1), (1,2), (2,3) and (3,4).
					// Vector2.Lerp clamps t to 1, so the end point is reached and the loop stops.
					float incre = 1.0f / Mathf.Sqrt(Mathf.Pow(bx - ax, 2) + Mathf.Pow(by - ay, 2));
					float t = 0;

					while ((int)(curPoint.x) != bx || (int)(curPoint.y) != by)
					{
						curPoint = Vector2.Lerp(start, end, t);
						t += incre;
						temp.x = (int)(curPoint.x);
						temp.y = (int)(curPoint.y);
						DrawMaterial(G.m_colorMaterial, temp);
					}
				}
			}
		}
	}

    // 枠線を描画する
	public void DrawRect(Rectangle rc, Color color, int size= 1)
	{
		// Each edge is axis-aligned, so DrawLine draws it as a single rectangle in the same color
		// on G.m_colorMaterial.
		DrawLine(rc.x, rc.y, rc.Right(), rc.y, color, size);
		DrawLine(rc.x, rc.Bottom(), rc.Right(), rc.Bottom(), color, size);
		DrawLine(rc.x, rc.y, rc.x, rc.Bottom(), color, size);
		DrawLine(rc.Right(), rc.y, rc.Right(), rc.Bottom(), color, size);
	}
}
