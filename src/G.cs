using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Global state and helpers: the game (m_game), the window layout, the graphics device, materials
/// and render targets, parsing, maths, byte readers, text wrapping, paths and platform services.
/// </summary>
public static class G
{
	public static Game m_game;
	public static GraphicsDevice m_graphics;

	// Window in pixels, game picture within it (y from the top), game view and UI area in view pixels.
	public static Rectangle m_rcWindow, m_rcClient, m_rcView, m_rcViewUI;
	public static float m_windowRatio;
	public static bool m_screenLessGame;

	// Input mode: while m_inputMode equals m_autoInputMode (nothing sets either) touch mode m_touchMode follows the device used.
	public static int m_inputMode, m_autoInputMode;
	public static bool m_touchMode;

	public static string m_cinematicFolder;	// cinematics folder
	public static string m_graphicsFile;	// graphics file
	public static Sprite m_noiseSprite;	// rain noise, set by the loader

	// m_screenTarget: the window (null is the screen target). m_colorMaterial, m_textBackMaterial solid colour (m_colorMaterial black at rest),
	// m_frameMaterial, m_textureMaterial textured, m_softLightMaterial soft light.
	public static RenderTexture m_screenTarget;
	public static Material m_colorMaterial, m_frameMaterial, m_textureMaterial, m_textBackMaterial, m_softLightMaterial;

	static System.Random m_random = new System.Random();
	static HashSet<int> m_userButtons = new HashSet<int>();
	static List<RenderTexture> m_transfers = new List<RenderTexture>();	// free transfer targets

	static readonly string[] m_dirNames = { "LEFT", "RIGHT", "FRONT", "BACK", "FL", "FR", "BL", "BR" };
	static readonly int[] m_compassDirs = { AnimDir.LEFT, AnimDir.FL, AnimDir.FRONT, AnimDir.FR, AnimDir.RIGHT, AnimDir.BR, AnimDir.BACK, AnimDir.BL };

	//===============================================
	// Start

	public static void Init(int width, int height, bool fullScreen)
	{
		Screen.SetResolution(width, height, fullScreen);
		m_rcWindow = new Rectangle(0, 0, width, height);
		m_rcView = m_rcViewUI = m_rcWindow;
		m_touchMode = IsMobile();
		m_cinematicFolder = Application.streamingAssetsPath + "/cinematics/";
		m_graphicsFile = Application.streamingAssetsPath + "/graphics.dat";

		m_graphics = new GraphicsDevice();
		m_graphics.m_3dMaterial = CreateMaterial(SHADER.MESH);
		m_colorMaterial = CreateMaterial(SHADER.COLOR);
		m_colorMaterial.color = new Color(0, 0, 0, 1);
		m_frameMaterial = CreateMaterial(SHADER.TEXTURE);
		m_textureMaterial = CreateMaterial(SHADER.TEXTURE);
		m_textBackMaterial = CreateMaterial(SHADER.COLOR);
		m_softLightMaterial = CreateMaterial(SHADER.SOFTLIGHT);

		m_game = new Game();
		Layout();
	}

	public static void Done()
	{
		if (m_game.LoadData())
			m_game.Begin();
		else
			Alert("The game data could not be loaded.");
	}

	/// <summary>
	/// Fits the view into the window: stretched with NONE, otherwise kept in proportion with bars
	/// where the game's RATIOLESS (window narrower) or RATIOGREAT (window wider) setting puts them.
	/// </summary>
	public static void Layout()
	{
		m_windowRatio = (float)m_rcWindow.width / m_rcWindow.height;
		float ratio = (float)m_rcView.width / m_rcView.height;
		m_screenLessGame = m_windowRatio < ratio;
		m_rcClient = m_rcWindow;
		if (m_screenLessGame && m_game.m_ratioLess != RATIOLESS.NONE)
		{
			m_rcClient.height = (int)(m_rcWindow.width / ratio);
			int bar = m_rcWindow.height - m_rcClient.height;
			m_rcClient.y = (m_game.m_ratioLess == RATIOLESS.LETTERBOX) ? bar / 2 : (m_game.m_ratioLess == RATIOLESS.LETTERBOX_TOP) ? bar : 0;
		}
		else if (!m_screenLessGame && m_game.m_ratioGreat != RATIOGREAT.NONE)
		{
			m_rcClient.width = (int)(m_rcWindow.height * ratio);
			int bar = m_rcWindow.width - m_rcClient.width;
			m_rcClient.x = (m_game.m_ratioGreat == RATIOGREAT.LETTERBOX) ? bar / 2 : (m_game.m_ratioGreat == RATIOGREAT.LETTERBOX_LEFT) ? bar : 0;
		}

		// Transfer targets have the view's size: drop the free ones of an older size.
		foreach (RenderTexture rt in m_transfers)
			Destroy(rt);
		m_transfers.Clear();
	}

	//===============================================
	// Materials and render targets

	public static Material CreateMaterial(SHADER shader, Texture texture = null)
	{
		Material material = new Material(Shader.Find("Game/" + shader));
		if (texture != null)
			material.mainTexture = texture;
		return material;
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj != null)
			UnityEngine.Object.Destroy(obj);
	}

	// A free view-sized target with depth. One kind serves all: a colour mesh drawn before its
	// effect (mesh) needs nothing the others lack.
	public static RenderTexture GetTransfer(bool mesh)
	{
		if (m_transfers.Count == 0)
			return new RenderTexture(m_rcView.width, m_rcView.height, 24);
		RenderTexture rt = m_transfers[m_transfers.Count - 1];
		m_transfers.RemoveAt(m_transfers.Count - 1);
		return rt;
	}

	// Gives a target of GetTransfer back.
	public static void ReleaseTransfer(RenderTexture rt)
	{
		m_transfers.Add(rt);
	}

	// Clears the current target: ClearTransparent to transparent, ClearBlack to black, ClearDepth its depth only.
	public static void ClearTransparent() { GL.Clear(true, true, new Color(0, 0, 0, 0)); }
	public static void ClearDepth() { GL.Clear(true, false, new Color(0, 0, 0, 0)); }
	public static void ClearBlack() { GL.Clear(true, true, new Color(0, 0, 0, 1)); }

	// Makes rt the current target and returns the previous one.
	public static RenderTexture SetRenderTarget(RenderTexture rt)
	{
		RenderTexture old = RenderTexture.active;
		RenderTexture.active = rt;
		return old;
	}

	public static RenderTexture GetRenderTarget() { return RenderTexture.active; }

	/// <summary>
	/// Builds the mesh of a raw cinematic frame: one vertex per pixel of the w*h RGB data (rows
	/// from the top), spanning the unit quad (x 0..1, y 0..-1) with the pixel colours.
	/// </summary>
	public static Mesh CreateMeshFromData(Mesh mesh, byte[] data, int w, int h, bool dynamic)
	{
		if (mesh == null)
		{
			mesh = new Mesh();
			if (dynamic)
				mesh.MarkDynamic();
		}
		Vector3[] vertices = new Vector3[w * h];
		Color32[] colors = new Color32[w * h];
		int[] triangles = new int[Math.Max(0, (w - 1) * (h - 1) * 6)];
		for (int y = 0, t = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				int i = y * w + x;
				vertices[i] = new Vector3((float)x / Math.Max(1, w - 1), -(float)y / Math.Max(1, h - 1), 0);
				colors[i] = new Color32(data[i * 3], data[i * 3 + 1], data[i * 3 + 2], 255);
				if (x + 1 < w && y + 1 < h)
				{
					triangles[t++] = i; triangles[t++] = i + 1; triangles[t++] = i + w + 1;
					triangles[t++] = i + w + 1; triangles[t++] = i + w; triangles[t++] = i;
				}
			}
		}
		mesh.Clear(false);
		mesh.vertices = vertices;
		mesh.colors32 = colors;
		mesh.triangles = triangles;
		return mesh;
	}

	// A raw cinematic frame is stored as runs of (count, r, g, b) bytes: expands them to RGB bytes.
	public static byte[] DecodeRunLength(byte[] data)
	{
		int size = 0;
		for (int i = 0; i + 3 < data.Length; i += 4)
			size += data[i] * 3;
		byte[] ret = new byte[size];
		for (int i = 0, k = 0; i + 3 < data.Length; i += 4)
		{
			for (int j = 0; j < data[i]; j++, k += 3)
			{
				ret[k] = data[i + 1];
				ret[k + 1] = data[i + 2];
				ret[k + 2] = data[i + 3];
			}
		}
		return ret;
	}

	//===============================================
	// Text

	/// <summary>
	/// Wraps text at spaces (a word wider than maxWidth is cut between characters) into lines of at
	/// most maxWidth. Each '\n' adds an empty marker line. Per line: its width (LineValues), its
	/// rectangle in the paragraph block (LineBounds, x centred in maxWidth when center), and the
	/// block's size (LinePositions: maxWidth and the paragraph height, 0 for a marker).
	/// </summary>
	public static void BreakText(BreakTextInfo info, string text, FontType font, int maxWidth, float scale, bool center)
	{
		info.Clear();
		if (scale == -1)
			scale = font.GetScale();
		int height = (int)(font.m_maxHeight * scale);
		string[] paragraphs = text.Split('\n');
		for (int p = 0; p < paragraphs.Length; p++)
		{
			if (p > 0)
			{
				info.Lines.Add("");
				info.LineValues.Add(0);
				info.LineBounds.Add(Rectangle.Zero);
				info.LinePositions.Add(Point.Zero);
			}
			if (paragraphs[p].Length == 0)
				continue;

			List<string> lines = new List<string>();
			string line = "";
			foreach (string word in paragraphs[p].Split(' '))
			{
				string s = (line.Length == 0) ? word : line + " " + word;
				if (line.Length != 0 && font.MeasureText(s, scale).x > maxWidth)
				{
					lines.Add(line);
					s = word;
				}
				while (s.Length > 1 && font.MeasureText(s, scale).x > maxWidth)
				{
					int k = s.Length - 1;
					while (k > 1 && font.MeasureText(s.Substring(0, k), scale).x > maxWidth)
						k--;
					lines.Add(s.Substring(0, k));
					s = s.Substring(k);
				}
				line = s;
			}
			lines.Add(line);

			for (int i = 0; i < lines.Count; i++)
			{
				int width = font.MeasureText(lines[i], scale).x;
				info.Lines.Add(lines[i]);
				info.LineValues.Add(width);
				info.LineBounds.Add(new Rectangle(center ? (maxWidth - width) / 2 : 0, i * height, width, height));
				info.LinePositions.Add(new Point(maxWidth, lines.Count * height));
			}
		}
	}

	//===============================================
	// Parsing

	public static int ToInt(string s)
	{
		int value;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			return value;
		return (int)ToFloat(s);
	}

	public static float ToFloat(string s)
	{
		float value;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
	}

	public static bool ToBool(string s)
	{
		return Compare(s, "true") == 0 || Compare(s, "yes") == 0 || ToInt(s) != 0;
	}

	// "#RRGGBB[AA]" or "r,g,b[,a]" (0..255); a missing or empty component takes r, g, b (alpha 255).
	public static Color ToColorWithDefaults(string s, int r, int g, int b)
	{
		int[] c = { r, g, b, 255 };
		s = (s ?? "").Trim();
		if (s.StartsWith("#"))
		{
			for (int i = 0; i < 4 && 1 + i * 2 + 2 <= s.Length; i++)
				c[i] = int.Parse(s.Substring(1 + i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}
		else
		{
			string[] parts = s.Split(',');
			for (int i = 0; i < 4 && i < parts.Length; i++)
				if (parts[i].Trim().Length != 0)
					c[i] = ToInt(parts[i].Trim());
		}
		return new Color(c[0] / 255f, c[1] / 255f, c[2] / 255f, c[3] / 255f);
	}

	public static Color ToColor(string s)
	{
		return ToColorWithDefaults(s, 0, 0, 0);
	}

	// A new variable's name: letters, digits and '_' only.
	public static bool IsValidVariableName(ref string name)
	{
		if (string.IsNullOrEmpty(name))
			return false;
		foreach (char c in name)
			if (!char.IsLetterOrDigit(c) && c != '_')
				return false;
		return true;
	}

	// Splits "scene/object"; without a '/', the scene is "" (the current one).
	public static void SplitSceneAndObj(string uid, ref string scene, ref string obj)
	{
		int i = uid.IndexOf('/');
		scene = (i < 0) ? "" : uid.Substring(0, i);
		obj = uid.Substring(i + 1);
	}

	// 0 when the names are equal, ignoring case.
	public static int Compare(string a, string b)
	{
		return string.Compare(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);
	}

	public static bool HasFlag(int flags, int bit)
	{
		return (flags & bit) != 0;
	}

	//===============================================
	// Maths

	public static float Clamp(float v) { return Clamp(v, 0f, 1f); }
	public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
	public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }

	public static int LerpInt(float t, int a, int b) { return (int)Math.Round(a + (b - a) * t); }
	public static float Interpolate(float p, float a, float b) { return a + (b - a) * p; }

	// Eases a 0..1 progress (smoothstep when both), then maps it to min..max.
	public static float GetScale(float v, float min, float max, bool easeIn, bool easeOut)
	{
		float t = Clamp(v);
		if (easeIn && easeOut) t = t * t * (3f - 2f * t);
		else if (easeIn) t = t * t;
		else if (easeOut) t = t * (2f - t);
		return min + (max - min) * t;
	}

	public static float DistanceF(int x0, int y0, int x1, int y1)
	{
		double dx = x1 - x0, dy = y1 - y0;
		return (float)Math.Sqrt(dx * dx + dy * dy);
	}

	public static int Distance(int x0, int y0, int x1, int y1) { return (int)DistanceF(x0, y0, x1, y1); }

	// 0..n-1; min..max-1.
	public static int Random(int n) { return n <= 0 ? 0 : m_random.Next(n); }
	public static int Random(int min, int max) { return max <= min ? min : m_random.Next(min, max); }

	public static bool PointInTriangle(int x, int y, int[] p)
	{
		long d1 = Side(x, y, p[0], p[1], p[2], p[3]);
		long d2 = Side(x, y, p[2], p[3], p[4], p[5]);
		long d3 = Side(x, y, p[4], p[5], p[0], p[1]);
		return !((d1 < 0 || d2 < 0 || d3 < 0) && (d1 > 0 || d2 > 0 || d3 > 0));
	}

	static long Side(int x, int y, int ax, int ay, int bx, int by)
	{
		return (long)(x - bx) * (ay - by) - (long)(ax - bx) * (y - by);
	}

	// The centre of the 16-pixel cell holding a 1/1000-pixel coordinate.
	public static int SnapToCellCenter(int v) { return v / 16000 * 16000 + 8000; }

	//===============================================
	// Directions (AnimDir ids). A heading is in radians from 0 to 2*PI, moving by x += sin,
	// y += cos with y down: 0 faces FRONT, PI/2 RIGHT.

	public static float GetRotation(int x0, int y0, int x1, int y1)
	{
		if (x0 == x1 && y0 == y1)
			return -1f;
		double r = Math.Atan2(x1 - x0, y1 - y0);
		return (float)(r < 0 ? r + 2 * Math.PI : r);
	}

	// One of the eight directions, by 45-degree sectors; -1 without a heading.
	public static int GetDirFromRotation14(float rot)
	{
		if (rot == -1f)
			return -1;
		// Sector 0 (FRONT) is compass position 2.
		return GetDirFromCompass(((int)Math.Floor((rot * 180.0 / Math.PI + 22.5) / 45.0) + 2) & 7);
	}

	// One of the six directions without FRONT and BACK; a vertical heading keeps curDir's side.
	public static int GetDirFromRotation6(float rot, int curDir)
	{
		if (rot == -1f)
			return curDir;
		float sin = Mathf.Sin(rot), cos = Mathf.Cos(rot);
		bool left = sin < -0.001f || (sin <= 0.001f && (curDir == AnimDir.LEFT || curDir == AnimDir.FL || curDir == AnimDir.BL));
		if (Math.Abs(cos) <= 0.5f)
			return left ? AnimDir.LEFT : AnimDir.RIGHT;
		if (cos > 0)
			return left ? AnimDir.FL : AnimDir.FR;
		return left ? AnimDir.BL : AnimDir.BR;
	}

	// Compass positions 0..7 run LEFT, FL, FRONT, FR, RIGHT, BR, BACK, BL.
	public static int GetDirFromCompass(int position) { return m_compassDirs[position]; }
	public static int GetCompassFromDir(int dir) { return Array.IndexOf(m_compassDirs, dir); }

	// A direction by name (LEFT ... BR) or number 0..7; -1 otherwise.
	public static int ToDir(string s)
	{
		for (int i = 0; i < m_dirNames.Length; i++)
			if (Compare(s, m_dirNames[i]) == 0)
				return i;
		int dir;
		return (int.TryParse(s, out dir) && dir >= 0 && dir < AnimDir.COUNT) ? dir : -1;
	}

	//===============================================
	// Byte readers (the encodings of Asset)

	public static int ReadByte(byte[] data, ref int i) { return data[i++]; }

	public static int ReadSmallInt(byte[] data, ref int i)
	{
		int v = (short)(data[i] | (data[i + 1] << 8));
		i += 2;
		return v;
	}

	public static string ReadString(byte[] data, ref int i)
	{
		int size = ReadSmallInt(data, ref i) & 0xFFFF;
		string s = Encoding.UTF8.GetString(data, i, size);
		i += size;
		return s;
	}

	// Two signed 16-bit values packed in one int: a the low half, b the high half.
	public static void Byte2(int[] ary, ref int i, out int a, out int b)
	{
		int v = ary[i++];
		a = (short)(v & 0xFFFF);
		b = (short)(v >> 16);
	}

	//===============================================
	// Files and platform

	public static Asset GetAsset(string path, bool write)
	{
		Asset asset = new Asset(true);
		return asset.Open(path, write) ? asset : null;
	}

	public static string SavePath(int slot)
	{
		return Path.Combine(Application.persistentDataPath, "save" + slot + ".json");
	}

	public static bool HasSave(int slot)
	{
		return File.Exists(SavePath(slot));
	}

	public static bool IsMobile()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static void Alert(string text)
	{
		Debug.Log(text);
	}

	// The popup command passes null, false, false, true after the type: they select nothing more.
	public static void ShowPopup(string title, string text, string callback, object param, POPUP type, bool flag1, bool flag2, bool flag3)
	{
		MessageBox.Instance.Open(title, text, callback, type);
	}

	// Shows or hides a user button; true when that changed its state.
	public static bool SetUserButtonVisible(int button, bool show)
	{
		return show ? m_userButtons.Add(button) : m_userButtons.Remove(button);
	}

	public static void OpenUrl(string url)
	{
		Application.OpenURL(url);
	}

	// No ad service in this runtime: nothing is shown.
	public static void ShowAds()
	{
		Debug.Log("showAds: no ad service");
	}

	//===============================================
	// Analytics

	public static void TrackEvent(string category, string action, float value)
	{
		if (m_game.m_analyticsEnabled)
			AnalyticsBehavior.Instance.CustomEvent(category, new string[] { action }, new float[] { value });
	}

	public static void TrackEnterEvent(string name, string[] names, float[] values) { AnalyticsBehavior.Instance.EnterEvent(name, names, values); }
	public static void TrackExitEvent(string name, string[] names, float[] values) { AnalyticsBehavior.Instance.ExitEvent(name, names, values); }
	public static void TrackCustomEvent(string name, string[] names, float[] values) { AnalyticsBehavior.Instance.CustomEvent(name, names, values); }
}
