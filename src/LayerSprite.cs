using System.Collections.Generic;
using UnityEngine;

// A scene layer (back, mask, farback): _564 rows of _563 Sprite tiles of 1024 px (0 rows: one
// sprite), or one colour-mesh sprite drawn as the mesh _11.
public class LayerSprite
{
	public Sprite[] _491;
	public int _563;
	public int _564;
	public int m_width;
	public int m_height;
	public BLEND _647;
	public float m_scrollRatio;
	public float m_minOpacity = 1f;
	public float m_maxOpacity = 1f;
	public float m_speedOpacity;
	public bool m_defaultVisible = true;
	public bool m_isColorMeshSprite;
	public Mesh _11;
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
		for (int i = 0; i < _491.Length; i++)
			_491[i].__75(asset);
		if (!m_isColorMeshSprite || _11 != null)
			return;
		// The mesh is built in the unit quad SetViewRect places: x 0..1, y 0..-1.
		Sprite sprite = _491[0];
		List<Vector3> vertices = new List<Vector3>();
		List<Color32> colors = new List<Color32>();
		for (int i = 0; i < sprite._525.Length; i++)
		{
			sprite._525[i].Decode(sprite.m_divider, vertices);
			while (colors.Count < vertices.Count)
				colors.Add(sprite._525[i]._638);
		}
		int[] triangles = new int[vertices.Count];
		for (int i = 0; i < vertices.Count; i++)
		{
			triangles[i] = i;
			vertices[i] = new Vector3(vertices[i].x / m_width, -vertices[i].y / m_height, vertices[i].z);
		}
		_11 = new Mesh();
		_11.vertices = vertices.ToArray();
		_11.colors32 = colors.ToArray();
		_11.triangles = triangles;
	}

	public void End()
	{
		for (int i = 0; i < _491.Length; i++)
			_491[i].__76();
		G.Destroy(_11);
		_11 = null;
	}
}
