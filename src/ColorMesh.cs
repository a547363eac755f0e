using System.Collections.Generic;
using UnityEngine;

// Triangles of one colour: x, y, z per vertex, packed two to an int when the divider is 0.
public class ColorMesh
{
	public int m_triangleCount;
	public int[] m_vertexData;
	public Color32 m_color;

	// Appends the triangles' vertices in source pixels.
	public void Decode(int divider, List<Vector3> vertices)
	{
		int k = 0, left = 0, a = 0, b = 0;
		int[] v = new int[9];
		for (int t = 0; t < m_triangleCount; t++)
		{
			for (int i = 0; i < 9; i++)
			{
				if (divider != 0)
				{
					v[i] = m_vertexData[t * 9 + i] * (i % 3 == 2 ? 1 : divider);
					continue;
				}
				if (left == 0)
				{
					G.Byte2(m_vertexData, ref k, out a, out b);
					left = 2;
				}
				v[i] = left-- == 2 ? a : b;
			}
			for (int i = 0; i < 9; i += 3)
				vertices.Add(new Vector3(v[i], v[i + 1], v[i + 2]));
		}
	}
}
