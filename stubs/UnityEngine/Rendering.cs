// Stand-in for the Unity engine's renderer: textures, meshes, materials and the camera keep their values and draw nothing.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }
	public enum FilterMode { Bilinear = 1 }
	public enum TextureWrapMode { Clamp = 1 }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public static class ImageConversion
	{
		// Decodes PNG or JPEG; the texture takes the image's size. False for data that is no image.
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			ImageInfo? info = ImageInfo.FromStream(new System.IO.MemoryStream(data));
			if (info == null)
				return false;
			// The pixels are decoded and then dropped: this stub keeps only the image's size,
			// unlike Unity, which also loads the pixels into the texture.
			ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			tex.width = image.Width;
			tex.height = image.Height;
			return true;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Color32[] colors32 { get; set; } = new Color32[0];

		public void MarkDynamic() { }
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Clear(bool keepVertexLayout)
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			colors32 = new Color32[0];
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, object> m_values = new Dictionary<string, object>();

		public Material(Shader shader) { name = shader.name; }

		public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { m_values["_MainTex"] = value; } }
		public Color color { get { return Get<Color>("_Color"); } set { m_values["_Color"] = value; } }
		// The stand-in's shaders have one pass.
		public int passCount { get { return 1; } }

		T Get<T>(string key) { return m_values.TryGetValue(key, out object v) ? (T)v : default(T); }

		public bool SetPass(int pass) { return pass < passCount; }
		public void SetFloat(string key, float value) { m_values[key] = value; }
		public void SetInt(string key, int value) { m_values[key] = value; }
		public int GetInt(string key) { return Get<int>(key); }
		public void SetColor(string key, Color value) { m_values[key] = value; }
		public void SetTexture(string key, Texture value) { m_values[key] = value; }
		public void SetColorArray(string key, Color[] values) { m_values[key] = values; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the mesh at once with the pass
		/// last set by SetPass.
		/// </summary>
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public class Camera : Object
	{
		public static Camera main { get; } = new Camera();

		// An orthographic camera of size 1 at the origin: the screen's height spans -1..1.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return new Vector3((p.x / Screen.width * 2f - 1f) * Screen.width / Screen.height, p.y / Screen.height * 2f - 1f, p.z);
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { One = 1 }
}
