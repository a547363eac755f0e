using System.Collections.Generic;
using UnityEngine;

// A scene layer (back, mask, farback): m_rows rows of m_columns Sprite tiles of 1024 px (0 rows: one
// sprite), or one colour-mesh sprite drawn as the mesh m_mesh.
public class LayerSprite
{
	public Sprite[] m_sprites;
	public int m_columns;
	public int m_rows;
	public int m_width;
	public int m_height;
	public BLEND m_blend;
	public float m_scrollRatio;
	public float m_minOpacity = 1f;
	public float m_maxOpacity = 1f;
	public float m_speedOpacity;
	public bool m_defaultVisible = true;
	public bool m_isColorMeshSprite;
	public Mesh m_mesh;
	bool m_visible = true;

	public void Show(bool value)
	{
		m_visible = value;
	}

	public bool IsVisible()
	{
		return m_visible;
	}

	public void Start(Asset asset)
	{
		for (int i = 0; i < m_sprites.Length; i++)
			m_sprites[i].Init(asset);
		if (!m_isColorMeshSprite || m_mesh != null)
			return;
		// The mesh is built in the unit quad SetViewRect places: x 0..1, y 0..-1.
		Sprite sprite = m_sprites[0];
		List<Vector3> vertices = new List<Vector3>();
		List<Color32> colors = new List<Color32>();
		for (int i = 0; i < sprite.m_meshes.Length; i++)
		{
			sprite.m_meshes[i].Decode(sprite.m_divider, vertices);
			while (colors.Count < vertices.Count)
				colors.Add(sprite.m_meshes[i].m_color);
		}
		int[] triangles = new int[vertices.Count];
		for (int i = 0; i < vertices.Count; i++)
		{
			triangles[i] = i;
			vertices[i] = new Vector3(vertices[i].x / m_width, -vertices[i].y / m_height, vertices[i].z);
		}
		m_mesh = new Mesh();
		m_mesh.vertices = vertices.ToArray();
		m_mesh.colors32 = colors.ToArray();
		m_mesh.triangles = triangles;
	}

	public void End()
	{
		for (int i = 0; i < m_sprites.Length; i++)
			m_sprites[i].Deinit();
		G.Destroy(m_mesh);
		m_mesh = null;
	}
}
