// Stands in for the authoring editor's export: writes a GameDef as the data folder the runtime
// reads (README.md): game.dat, graphics.dat, the built-in font's Resources and the other files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using StbImageWriteSharp;

public class GameWriter
{
	const string Ascii = "!\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
	GameDef g;
	BinaryWriter w;
	MemoryStream m_gfx = new MemoryStream();
	Dictionary<Img, int[]> m_placed = new Dictionary<Img, int[]>();
	List<string> m_texts = new List<string>();

	// graphics.dat starts with a tag, so no image or mask lies at offset 0 (a mask there reads as none).
	public GameWriter(GameDef game) { g = game; m_gfx.Write("GFX0"u8); }

	public void Write(string folder)
	{
		MemoryStream head = new MemoryStream(), body = new MemoryStream();
		w = new BinaryWriter(body);
		int[] lut = g.Lut == null ? new int[2] : Put(g.Lut);
		I(lut[0]); I(lut[1]);
		B(g.LutStyles.Count);
		foreach (KeyValuePair<string, int> kv in g.LutStyles) { Str(kv.Key); B(kv.Value); }
		Opt(g.Noise);
		B(g.Effects.Count);
		foreach (EffectDef e in g.Effects)
		{
			Str(e.Uid);
			B(e.Fxos.Length);
			foreach (int f in e.Fxos) B(f);
			B(e.Items.Length);
			foreach ((string type, string[] ps) in e.Items)
			{
				Str(type);
				B(ps.Length / 2);
				foreach (string p in ps) Str(p);
			}
		}
		Strs(g.Shaders);
		S(g.Sounds.Count);
		foreach (SoundDef s in g.Sounds) { Str(s.Name); Str(s.File); }
		S(g.Objs.Count);
		foreach (ObjDef o in g.Objs) Obj(o);
		S(g.Players.Count);
		foreach (PlayerDef p in g.Players)
		{
			Str(p.Id); Q(p.Dump); Opt(p.Portrait); Q(p.Route); Col(p.RouteColor); Q(p.Scroll); Q(p.Smooth);
			S(ObjIndex(p.Obj));
			B(p.Items.Length);
			foreach (string i in p.Items) S(ObjIndex(i));
			Str(p.Scene);
			Events(p.Events);
		}
		B(g.Portraits.Length);
		foreach (string id in g.Portraits) S(g.Players.FindIndex(p => p.Id == id));
		S(g.FirstPlayer == null ? -1 : g.Players.FindIndex(p => p.Id == g.FirstPlayer));
		S(g.Vars.Count);
		foreach (KeyValuePair<string, string> kv in g.Vars) { Str(kv.Key); Str(kv.Value); }
		S(g.Scenes.Count);
		foreach (SceneDef s in g.Scenes) Scene(s);
		S(g.Dialogs.Count);
		foreach (DialogDef d in g.Dialogs) { Str(d.Uid); Sc(d.Start); Sc(d.End); Sentence(d.Root, 0); }
		S(g.Cinematics.Count);
		foreach (CinematicDef c in g.Cinematics)
		{
			Str(c.Uid); Q(c.Skip);
			for (int i = 0; i < g.AudioLangs.Length; i++) { Str(c.Videos.ElementAtOrDefault(i)); Str(c.Sounds.ElementAtOrDefault(i)); }
			for (int i = 0; i < g.TextLangs.Length; i++)
			{
				B(c.Subtitles.Count);
				foreach (SubtitleDef t in c.Subtitles) { F(t.Start); F(t.End); T(t.Text); }
			}
		}
		// The scenario needs a box at least: the start box
		List<BoxDef> boxes = g.Boxes.Count > 0 ? g.Boxes : new List<BoxDef> { new BoxDef { Type = BoxDef.START, Id = 1 } };
		I(boxes.Count);
		foreach (BoxDef b in boxes)
		{
			S(b.Type); I(b.Id);
			if (b.Type == BoxDef.CINEMATIC) { Str(b.Name); Str(b.Cinematic); }
			else if (b.Type == BoxDef.STEP) Str(b.Step);
			Sc(b.Enter); Sc(b.Exit); Str(b.Path);
			B(b.Parents.Length);
			foreach (int i in b.Parents) I(i);
			B(b.Children.Length);
			foreach (int i in b.Children) I(i);
			Q(b.Success);
			if (g.Debug) I(b.Destiny);
		}

		// Settings, languages and texts, fonts: written last, once every text is known
		w = new BinaryWriter(head);
		Str(g.FirstScene); Str(g.SteamAppId);
		S(g.ViewWidth); S(g.ViewHeight);
		foreach (int v in g.UI) S(v);
		B(g.RatioLess); B(g.RatioGreat);
		foreach (bool b in new[] { g.Speech, g.EarlyAccess, g.AlphaOpacity, g.Debug, g.TextBox, g.MenuSave, g.AutoSave, g.Analytics, g.Steam }) Q(b);
		B(g.Subtitles); Col(g.TextColor); S(g.IconWidth); S(g.IconHeight);
		B(g.Slots.Count);
		foreach (SlotDef s in g.Slots) { S(s.X); S(s.Y); S(s.W); S(s.H); Opt(s.Icon); }
		foreach (int v in new[] { g.InvCount, g.Detach, g.Up, g.FirstInv, g.Down, g.FirstPortrait, g.MenuButton, g.InvIcon }) S(v);
		Opt(g.Cursor); Opt(g.Marker); Strs(g.Domains); Strs(g.Symbols);
		Strs(g.TextLangs); Strs(g.AudioLangs); B(g.TextLang); B(g.AudioLang);
		S(m_texts.Count);
		foreach (string t in m_texts)
			for (int i = 0; i < g.TextLangs.Length; i++)
				Strs(Lang(t, i) == "" ? new string[0] : Lang(t, i).Split('\n'));
		F(g.FontScale);
		for (int i = 0; i < g.TextLangs.Length; i++)
		{
			FontDef f = g.Fonts.ElementAtOrDefault(i);
			Q(f != null);
			if (f == null) continue;
			F(f.Scale); B(f.Alphabet);
			string extra = new string(m_texts.SelectMany(t => Lang(t, i)).Where(c => c > ' ' && c != '\n' && Ascii.IndexOf(c) < 0).Distinct().ToArray());
			List<int[]> glyphs = Glyphs(Ascii + extra, f.CellHeight, f.Dim);
			int count = glyphs[glyphs.Count - 1][0] + 1, offset = (int)m_gfx.Position;
			byte[] atlas = Png(f.Dim, f.Dim, 0xFFFFFF00);
			for (int k = 0; k < count; k++) m_gfx.Write(atlas);
			I(offset); S(f.CellHeight); I(atlas.Length * count); S(f.Dim); B(count); B(f.CellHeight); B(129); B(5);
			S(glyphs.Count); Str(Ascii); S(extra.Length);
			foreach (char c in extra) S(c);
			foreach (int[] r in glyphs) { B(r[0]); S(r[1]); S(r[2]); S(r[3]); S(r[4]); }
			for (int k = 0; k < count; k++) I(atlas.Length);
		}

		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "game.dat"), head.ToArray().Concat(body.ToArray()).ToArray());
		File.WriteAllBytes(Path.Combine(folder, "graphics.dat"), m_gfx.ToArray());
		Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(g.Files);
		files["Resources/Texts/font.bytes"] = BuiltinFont();
		files["Resources/Textures/font.png"] = Png(256, 256, 0xFFFFFF00);
		foreach (KeyValuePair<string, byte[]> f in files)
		{
			string path = Path.Combine(folder, f.Key);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, f.Value);
		}
	}

	//===============================================
	// Encodings (little-endian; strings: 16-bit byte length, UTF-8; fractions: thousandths in 32 bits)

	void B(int v) { w.Write((byte)v); }
	void S(int v) { w.Write((short)v); }
	void I(int v) { w.Write(v); }
	void Q(bool v) { w.Write((byte)(v ? 1 : 0)); }
	void F(float v) { w.Write((int)MathF.Round(v * 1000f)); }
	void Col(uint c) { w.Write((byte)(c >> 24)); w.Write((byte)(c >> 16)); w.Write((byte)(c >> 8)); w.Write((byte)c); }
	void Rc(int[] r) { foreach (int v in r) S(v); }

	void Str(string s)
	{
		byte[] b = Encoding.UTF8.GetBytes(s ?? "");
		S(b.Length);
		w.Write(b);
	}

	void Strs(string[] a)
	{
		B(a.Length);
		foreach (string s in a) Str(s);
	}

	// A term: its index in the text table, -1 for none.
	void T(string term)
	{
		if (string.IsNullOrEmpty(term)) { S(-1); return; }
		if (!m_texts.Contains(term)) m_texts.Add(term);
		S(m_texts.IndexOf(term));
	}

	static string Lang(string term, int i) { return term.Split('|').ElementAtOrDefault(i) ?? ""; }

	int ObjIndex(string uid) { return uid == null ? -1 : g.Objs.FindIndex(o => o.Uid == uid); }

	void Events(List<EventDef> events)
	{
		S(events.Count);
		foreach (EventDef e in events) { B(e.Type); Str(e.P1); Str(e.P2); Sc(e.Script); }
	}

	//===============================================
	// Graphics

	// An image's offset and size in graphics.dat, written there the first time.
	int[] Put(Img i)
	{
		if (!m_placed.ContainsKey(i))
		{
			byte[] png = i.Meshes.Count > 0 ? new byte[0] : Png(i.W, i.H, i.Color);
			m_placed[i] = new[] { png.Length == 0 ? 0 : (int)m_gfx.Position, png.Length };
			m_gfx.Write(png);
		}
		return m_placed[i];
	}

	void Spr(Img i)
	{
		int[] p = Put(i);
		I(p[0]); I(p[1]); S(i.W); S(i.H); B(i.Group); Str(i.Scene); B(i.Divider);
		S(i.Meshes.Count);
		foreach (MeshDef m in i.Meshes)
		{
			I(m.Tris);
			I(m.Data.Length);
			foreach (int v in m.Data) I(v);
			Col(m.Color);
		}
	}

	void Opt(Img i)
	{
		Q(i != null);
		if (i != null) Spr(i);
	}

	// A layer: one image, or rows of 1024-px tiles when larger.
	void Layer(LayerDef l)
	{
		Img i = l.Img;
		int cols = (i.W + 1023) / 1024, rows = (i.H + 1023) / 1024;
		Img tile = cols * rows == 1 ? i : new Img(1024, 1024, i.Color);
		S(i.W); S(i.H); B(cols); B(cols * rows == 1 ? 0 : rows);
		S(cols * rows);
		for (int k = 0; k < cols * rows; k++) Spr(tile);
		B(l.Blend); F(l.Scroll); F(l.MinOpacity); F(l.MaxOpacity); F(l.OpacitySpeed); Q(l.Visible); Q(l.ColorMesh);
	}

	static byte[] Png(int width, int height, uint c)
	{
		byte[] px = new byte[width * height * 4];
		for (int i = 0; i < px.Length; i++)
			px[i] = (byte)(c >> (24 - i % 4 * 8));
		MemoryStream ms = new MemoryStream();
		new ImageWriter().WritePng(px, width, height, ColorComponents.RedGreenBlueAlpha, ms);
		return ms.ToArray();
	}

	// The sprites an object owns: its own, then its frames' images in order.
	static List<Img> Own(ObjDef o)
	{
		List<Img> l = new List<Img>(o.Sprites);
		foreach (FrameDef f in o.Anims.SelectMany(a => a.Dirs).Where(d => d != null).SelectMany(d => d))
			if (!l.Contains(f.Img))
				l.Add(f.Img);
		return l;
	}

	void Obj(ObjDef o)
	{
		ObjDef owner = o.Parent == null ? o : g.Objs.Find(p => p.Uid == o.Parent);
		Str(o.Uid); S(ObjIndex(o.Parent));
		Q(o.ColorMesh); S(o.HotX); S(o.HotY); Q(o.Trail); F(o.TrailTime); B(o.TrailLength); Q(o.TurnSteps); F(o.TurnTime);
		Q(o.Hidden); Col(o.TextColor); Q(o.Narrator);
		B(o.Layers.Length);
		foreach (uint c in o.Layers) Col(c);
		T(o.Title); B(o.Icon);
		foreach (Img i in o.Icons) Opt(i);
		List<Img> own = o.Parent == null ? Own(o) : new List<Img>(), sprites = Own(owner);
		S(own.Count);
		foreach (Img i in own) Spr(i);
		Q(o.EditMega); Q(o.IgnoreTransparent);
		B(o.Anims.Count);
		foreach (AnimDef a in o.Anims)
		{
			Str(a.Name); B(a.Fps); S(a.Action); S(a.Loops); S(a.LoopStart); S(a.LoopEnd); S(a.LoopCount); B(a.Profile); B(a.DefaultDir);
			foreach (FrameDef[] dir in a.Dirs)
			{
				S(dir == null ? 0 : dir.Length);
				foreach (FrameDef f in dir ?? new FrameDef[0])
				{
					int[] rect = f.Rect ?? new[] { 0, 0, f.Img.W, f.Img.H };
					S(sprites.IndexOf(f.Img)); S(f.Number); Rc(f.Source ?? new[] { 0, 0, f.Img.W, f.Img.H }); Rc(rect);
					Q(f.Rotated); Q(f.Flipped); S(f.Layer); Q(f.SkipMask);
					// A mask: one bit a pixel of the frame's rectangle, all set
					byte[] bits = f.Mask ? Enumerable.Repeat((byte)255, (rect[2] * rect[3] + 7) / 8).ToArray() : new byte[0];
					I(bits.Length == 0 ? 0 : (int)m_gfx.Position); I(bits.Length);
					m_gfx.Write(bits);
					B(f.SubRects.Length);
					foreach (int[] r in f.SubRects) Rc(r);
				}
			}
			B(a.Overlays.Count);
			foreach (Img i in a.Overlays) Spr(i);
		}
		B(o.Subs.Count);
		foreach ((string name, string title) in o.Subs) { Str(name); T(title); }
		Events(o.Events);
	}

	void Scene(SceneDef s)
	{
		Str(s.Uid); Q(s.Copy); Str(s.Song); S(s.W); S(s.H); Q(s.HideOthers);
		Layer(s.Back ?? new LayerDef { Img = new Img(s.W, s.H) });
		foreach (LayerDef l in s.Masks.Concat(s.Farbacks))
		{
			Q(l != null);
			if (l != null) Layer(l);
		}
		Strs(s.Shaders);
		S(s.Objs.Count);
		for (int i = 0; i < s.Objs.Count; i++) SceneObj(s.Objs[i], i + 1);
		SceneObj(s.Dark, 0);
		S(s.Labels.Count);
		for (int i = 0; i < s.Labels.Count; i++)
		{
			LabelDef l = s.Labels[i];
			S(i + 1); Str(l.Name); S(l.X); S(l.Y); S(l.W); S(l.H); T(l.Title); T(l.Text);
			Q(l.Fixed); Q(l.Forward); Q(l.Desc); S(l.FontPx); Col(l.Color); B(l.Align);
		}
		S(s.Doors.Count);
		for (int i = 0; i < s.Doors.Count; i++)
		{
			DoorDef d = s.Doors[i];
			S(i + 1); Str(d.Name); S(d.X); S(d.Y); S(d.W); S(d.H); T(d.Title);
		}
		Events(s.Events);
		B(s.Goals.Count);
		foreach (GoalDef goal in s.Goals)
		{
			Str(goal.Name);
			B(goal.States.Count);
			foreach (StateDef st in goal.States) { Str(st.Name); Sc(st.Enter); Sc(st.Exit); }
		}
	}

	void SceneObj(SceneObjDef o, int id)
	{
		S(ObjIndex(o.Obj)); S(id); S(o.X); S(o.Y); S(o.Z); Q(o.FixedZ); Q(o.FixedX); S(o.SpeedX); S(o.SpeedY); B(o.Blend); B(o.Placement); Q(o.Hero);
		B(o.ScaleLimits.Length);
		for (int i = 0; i < o.ScaleLimits.Length; i++) { S(o.ScaleLimits[i]); F(o.ScaleValues[i]); }
		B(o.ZoomLimits.Length);
		for (int i = 0; i < o.ZoomLimits.Length; i++) { S(o.ZoomLimits[i]); F(o.ZoomValues[i]); }
		foreach (List<SpotDef> path in o.Paths)
		{
			Q(path != null);
			if (path == null) continue;
			B(path.Count);
			foreach (SpotDef p in path) { Str(p.Name); S(p.X); S(p.Y); S(p.Speed); F(p.Wait); F(p.Zoom); }
		}
		foreach (SheetDef sh in o.Sheets)
		{
			Q(sh != null);
			if (sh == null) continue;
			S(sh.Cells.Count);
			foreach (CellDef c in sh.Cells) Cell(c);
			S(sh.Extra.Count);
			foreach (CellDef c in sh.Extra) Cell(c);
			Q(sh.Router); Q(sh.Secondary);
		}
	}

	void Cell(CellDef c)
	{
		S(c.Col); S(c.Row); Q(c.Snap); Q(c.Select); Str(c.Anim); Str(c.Name); Str(c.Flag); F(c.SpeedX); F(c.SpeedY);
		Near[] groups = { c.Obj, c.Label, c.Door, c.Use, c.UseLabel, c.Detach };
		for (int k = 0; k < 6; k++)
		{
			Near n = groups[k] ?? new Near("");
			Str(n.Key);
			if (k == 3 || k == 4) Str(n.Key2);
			I(n.Cond); Str(n.Anim); B(n.Dir);
		}
		B(c.Facings);
	}

	void Sentence(SentenceDef s, int age)
	{
		B(age); I(s.Id);
		foreach (bool b in new[] { s.Choice, s.Visible, s.NeverHide, s.Exit, s.Random, s.DoNotSay }) Q(b);
		B(s.Unlocks.Length);
		foreach (int i in s.Unlocks) I(i);
		I(s.OnShow); I(s.OnSuccess); Str(s.Speaker); S(s.AnimIndex); Str(s.Anim); Str(s.LookAt); Q(s.KeepDir); Q(s.KeepAnim);
		for (int i = 0; i < g.AudioLangs.Length; i++) Strs(s.Voices.ElementAtOrDefault(i) ?? new string[0]);
		T(s.Text); Sc(s.Script);
		B(s.Children.Count);
		for (int i = 0; i < s.Children.Count; i++) Sentence(s.Children[i], i);
	}

	//===============================================
	// Fonts: 16-px columns of cell-height rows on square atlases, glyph widths by kind of character

	static int Width(char c) { return c >= 0x2E80 ? 14 : "il.,:;'!|`".IndexOf(c) >= 0 ? 4 : "mwMW@".IndexOf(c) >= 0 ? 12 : 8; }

	// Per glyph: atlas, x, y, width, height.
	static List<int[]> Glyphs(string chars, int cellHeight, int dim)
	{
		int cols = dim / 16, per = cols * (dim / cellHeight);
		return chars.Select((c, i) => new[] { i / per, i % per % cols * 16, i % per / cols * cellHeight, Width(c), cellHeight }).ToList();
	}

	// Resources "Texts/font": the built-in font, ASCII and Latin-1 letters on one 256-px atlas.
	byte[] BuiltinFont()
	{
		MemoryStream ms = new MemoryStream();
		w = new BinaryWriter(ms);
		string chars = Ascii + new string(Enumerable.Range(0xC0, 64).Select(i => (char)i).ToArray());
		List<int[]> glyphs = Glyphs(chars, 16, 256);
		S(256); B(1); B(16); B(129); B(5); S(glyphs.Count); Str(chars); S(0);
		foreach (int[] r in glyphs) { B(r[0]); S(r[1]); S(r[2]); S(r[3]); S(r[4]); }
		return ms.ToArray();
	}

	//===============================================
	// Scripts: a command and its arguments a line ("" quotes one), `// ...` a comment, blocks of
	// if/ifnot [elseif/elseifnot] [else] end and while/whilenot end (a command as condition),
	// return N, goto L to a line ":L". A plain command's control code is 10.

	class Ins { public int T, F, Cmd = 10; public string Ret = ""; public List<string> A = new List<string>(); }
	class Block { public Ins Head, Cond; public List<Ins> Exits = new List<Ins>(); }
	static readonly string[] Keys = { "else", "elseif", "elseifnot", "end", "if", "ifnot", "return", "while", "whilenot", "goto" };

	void Sc(string text)
	{
		List<Ins> code = new List<Ins>();
		Stack<Block> blocks = new Stack<Block>();
		Dictionary<string, int> labels = new Dictionary<string, int>();
		foreach (string line in (text ?? "").Split('\n'))
		{
			List<string> a = Tokens(line);
			if (a.Count == 0 || a[0].StartsWith("//"))
				continue;
			if (a[0][0] == ':')
			{
				labels[a[0].Substring(1)] = code.Count;
				continue;
			}
			int k = Array.IndexOf(Keys, a[0]);
			Ins i = new Ins { Cmd = k < 0 ? 10 : k, A = a };
			if (k >= 0)
				a.RemoveAt(0);
			switch (k)
			{
			case 4: case 5: case 7: case 8:	// if, ifnot, while, whilenot
				i.T = code.Count + 1;
				blocks.Push(new Block { Head = i, Cond = i });
				break;
			case 1: case 2:	// elseif: the branch above jumps to the end
				Ins jump = new Ins { Cmd = 9 };
				blocks.Peek().Exits.Add(jump);
				code.Add(jump);
				blocks.Peek().Cond.F = code.Count;
				blocks.Peek().Cond = i;
				i.T = code.Count + 1;
				break;
			case 0:	// else
				blocks.Peek().Exits.Add(i);
				blocks.Peek().Cond.F = code.Count + 1;
				blocks.Peek().Cond = null;
				break;
			case 3:	// end
				Block b = blocks.Pop();
				bool loop = b.Head.Cmd == 7 || b.Head.Cmd == 8;
				i.F = loop ? code.IndexOf(b.Head) : code.Count + 1;
				if (b.Cond != null)
					b.Cond.F = code.Count + 1;
				foreach (Ins x in b.Exits)
				{
					if (x.Cmd == 9) x.T = code.Count + 1;
					else x.F = code.Count + 1;
				}
				break;
			case 6:	// return
				i.Ret = a.Count > 0 ? a[0] : "";
				a.Clear();
				break;
			}
			code.Add(i);
		}
		S(code.Count);
		foreach (Ins i in code)
		{
			if (i.Cmd == 9 && i.A.Count > 0)
				i.T = labels[i.A[0]];
			bool named = i.Cmd != 9 && i.A.Count > 0;
			S(i.T); S(i.F); B(i.Cmd); Str(i.Ret); Str(named ? i.A[0] : "");
			B(named ? i.A.Count - 1 : 0);
			for (int n = 1; named && n < i.A.Count; n++) Str(i.A[n]);
		}
	}

	static List<string> Tokens(string line)
	{
		List<string> r = new List<string>();
		for (int i = 0; i < line.Length; i++)
		{
			if (char.IsWhiteSpace(line[i]))
				continue;
			int j = line[i] == '"' ? line.IndexOf('"', i + 1) : i;
			if (j != i)
				r.Add(line.Substring(i + 1, j - i - 1));
			else
			{
				while (j < line.Length && !char.IsWhiteSpace(line[j])) j++;
				r.Add(line.Substring(i, j - i));
			}
			i = j;
		}
		return r;
	}

	//===============================================
	// Other files

	// A cinematic: "AGEV", format 1 (a PNG each frame) or 2 (raw: runs of count, r, g, b), width,
	// height, fps, frame count, then each frame's size and bytes (every fourth frame 0: unchanged).
	public static byte[] Agev(int format, int width, int height, int fps, int frames)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter b = new BinaryWriter(ms);
		b.Write("AGEV"u8);
		b.Write((byte)format); b.Write(width); b.Write(height); b.Write((byte)fps); b.Write(frames);
		for (int f = 0; f < frames; f++)
		{
			uint c = 0x203040FFu + (uint)(f * 200 / frames << 24);
			List<byte> data = new List<byte>();
			if (f % 4 == 3) { }
			else if (format == 1) data.AddRange(Png(width, height, c));
			else
				for (int left = width * height; left > 0; left -= 255)
					data.AddRange(new[] { (byte)Math.Min(255, left), (byte)(c >> 24), (byte)(c >> 16), (byte)(c >> 8) });
			b.Write(data.Count);
			b.Write(data.ToArray());
		}
		return ms.ToArray();
	}

	// A short sound: 8-bit mono WAV at 8 kHz, a square wave of hz (0: silence).
	public static byte[] Wav(float seconds, int hz = 440)
	{
		int n = (int)(8000 * seconds);
		MemoryStream ms = new MemoryStream();
		BinaryWriter b = new BinaryWriter(ms);
		b.Write("RIFF"u8); b.Write(36 + n); b.Write("WAVEfmt "u8); b.Write(16); b.Write((short)1); b.Write((short)1);
		b.Write(8000); b.Write(8000); b.Write((short)1); b.Write((short)8); b.Write("data"u8); b.Write(n);
		for (int i = 0; i < n; i++)
			b.Write((byte)(hz == 0 ? 128 : i * hz * 2 / 8000 % 2 == 0 ? 148 : 108));
		return ms.ToArray();
	}
}
