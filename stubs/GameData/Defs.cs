// Stands in for the authoring editor's export: a game's definitions, given in code, that GameWriter
// writes in the runtime's format (README.md). Objects, players and scenes refer to each other by
// uid. A text is a term: its languages split by '|', a language's paragraphs or variants by '\n'.
// Colours are 0xRRGGBBAA. Times are in seconds.
using System.Collections.Generic;

public class GameDef
{
	public string FirstScene = "", SteamAppId = "", FirstPlayer = null;
	public int ViewWidth = 320, ViewHeight = 240, RatioLess = 1, RatioGreat = 1, Subtitles = 1;
	public int[] UI = { 0, 0, 320, 240 };
	public bool Speech = true, EarlyAccess, AlphaOpacity, Debug, TextBox, MenuSave, AutoSave, Analytics, Steam;
	public uint TextColor = 0xFFFFFFFF;
	// The UI slots and which does what (indices into Slots, -1: none)
	public List<SlotDef> Slots = new List<SlotDef>();
	public int IconWidth = 24, IconHeight = 24, InvCount, Detach = -1, Up = -1, FirstInv, Down = -1, FirstPortrait, MenuButton = -1, InvIcon;
	public Img Cursor, Marker, Lut, Noise;
	public string[] Domains = { }, Symbols = { }, TextLangs = { "EN" }, AudioLangs = { "EN" }, Shaders = { }, Portraits = { };
	public int TextLang, AudioLang;
	public float FontScale = 1f;
	public FontDef[] Fonts = { };	// per text language; null: the built-in font
	public Dictionary<string, int> LutStyles = new Dictionary<string, int>();
	public Dictionary<string, string> Vars = new Dictionary<string, string>();
	public List<EffectDef> Effects = new List<EffectDef>();
	public List<SoundDef> Sounds = new List<SoundDef>();
	public List<ObjDef> Objs = new List<ObjDef>();
	public List<PlayerDef> Players = new List<PlayerDef>();
	public List<SceneDef> Scenes = new List<SceneDef>();
	public List<DialogDef> Dialogs = new List<DialogDef>();
	public List<CinematicDef> Cinematics = new List<CinematicDef>();
	public List<BoxDef> Boxes = new List<BoxDef>();
	// Other files of the data folder by relative path (cinematics/, sounds/, ...)
	public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

	public void Write(string folder) { new GameWriter(this).Write(folder); }
}

// A blank placeholder image of one colour, or a colour-mesh sprite (Meshes); Group 1 (SCN) loads it in Scene only.
public class Img
{
	public int W, H, Group, Divider;
	public uint Color;
	public string Scene = "";
	public List<MeshDef> Meshes = new List<MeshDef>();
	public Img(int w, int h, uint color = 0x808080FF) { W = w; H = h; Color = color; }
}

public record MeshDef(uint Color, int Tris, int[] Data);
public record SlotDef(int X, int Y, int W, int H, Img Icon = null);
public record FontDef(int Alphabet = 0, float Scale = 1f, int CellHeight = 16, int Dim = 256);
public record SoundDef(string Name, string File);
public record EffectDef(string Uid, int[] Fxos, params (string Type, string[] Params)[] Items);
public record EventDef(int Type, string P1, string P2, string Script);
public record SpotDef(string Name, int X, int Y, int Speed, float Wait = 0f, float Zoom = 0f);
public record StateDef(string Name, string Enter = "", string Exit = "");
public record SubtitleDef(float Start, float End, string Text);
// An approach group of a cell: Key (and Key2: the target of a held Key), condition box, anim, direction
public record Near(string Key, int Cond = 0, string Anim = "", int Dir = -1, string Key2 = "");

public class ObjDef
{
	public string Uid, Parent, Title;
	public bool ColorMesh, Trail, TurnSteps, Hidden, Narrator, EditMega, IgnoreTransparent;
	public int HotX, HotY, TrailLength = 8, Icon;
	public float TrailTime = 0.02f, TurnTime = 0.1f;
	public uint TextColor = 0xFFFFFFFF;
	public uint[] Layers = { };
	public Img[] Icons = new Img[4];
	public List<Img> Sprites = new List<Img>();	// besides the frames' own
	public List<AnimDef> Anims = new List<AnimDef>();
	public List<(string Name, string Title)> Subs = new List<(string, string)>();
	public List<EventDef> Events = new List<EventDef>();
}

public class AnimDef
{
	public string Name;
	public int Fps = 8, Action = -1, Loops = -1, LoopStart, LoopEnd = -1, LoopCount, Profile, DefaultDir = 1;
	public FrameDef[][] Dirs = new FrameDef[8][];	// by direction LEFT RIGHT FRONT BACK FL FR BL BR
	public List<Img> Overlays = new List<Img>();
}

public class FrameDef
{
	public Img Img;
	public int Number, Layer = -1;
	public int[] Source, Rect;	// x, y, w, h; null: the whole image
	public bool Rotated, Flipped, Mask, SkipMask;
	public int[][] SubRects = { };	// one per sub-object
}

public class PlayerDef
{
	public string Id = "", Obj, Scene = "";
	public bool Dump, Route, Scroll = true, Smooth = true;
	public uint RouteColor = 0xFFFF00FF;
	public Img Portrait;
	public string[] Items = { };
	public List<EventDef> Events = new List<EventDef>();
}

public class SceneDef
{
	public string Uid, Song = "";
	public int W = 320, H = 240;
	public bool Copy, HideOthers;
	public LayerDef Back;	// null: a blank layer of the scene's size
	public LayerDef[] Masks = new LayerDef[4], Farbacks = new LayerDef[2];
	public string[] Shaders = { };
	public List<SceneObjDef> Objs = new List<SceneObjDef>();
	public SceneObjDef Dark = new SceneObjDef();
	public List<LabelDef> Labels = new List<LabelDef>();
	public List<DoorDef> Doors = new List<DoorDef>();
	public List<EventDef> Events = new List<EventDef>();
	public List<GoalDef> Goals = new List<GoalDef>();
}

public class LayerDef
{
	public Img Img;
	public float Scroll, MinOpacity = 1f, MaxOpacity = 1f, OpacitySpeed;
	public bool Visible = true, ColorMesh;
	public int Blend;
}

public class SceneObjDef
{
	public string Obj;
	public int X, Y, Z, SpeedX = 80, SpeedY = 50, Blend, Placement;
	public bool FixedZ, FixedX, Hero;
	public int[] ScaleLimits = { }, ZoomLimits = { };
	public float[] ScaleValues = { }, ZoomValues = { };
	public List<SpotDef>[] Paths = new List<SpotDef>[8];
	public SheetDef[] Sheets = new SheetDef[8];
}

public class SheetDef
{
	public List<CellDef> Cells = new List<CellDef>(), Extra = new List<CellDef>();
	public bool Router = true, Secondary = true;

	// Walkable cells on the tiles col0..col0+cols-1, row0..row0+rows-1.
	public static SheetDef Grid(int col0, int row0, int cols, int rows)
	{
		SheetDef s = new SheetDef();
		for (int r = row0; r < row0 + rows; r++)
			for (int c = col0; c < col0 + cols; c++)
				s.Cells.Add(new CellDef { Col = c, Row = r });
		return s;
	}

	public CellDef At(int col, int row) { return Cells.Find(c => c.Col == col && c.Row == row); }
}

public class CellDef
{
	public int Col, Row, Facings = 255;
	public bool Snap, Select = true;
	public string Anim = "", Name = "", Flag = "";
	public float SpeedX = 1f, SpeedY = 1f;
	public Near Obj, Label, Door, Use, UseLabel, Detach;
}

public class LabelDef
{
	public string Name, Title, Text;
	public int X, Y, W, H, FontPx, Align;
	public bool Fixed, Forward, Desc;
	public uint Color = 0xFFFFFFFF;
}

public class DoorDef
{
	public string Name, Title;
	public int X, Y, W, H;
}

public class GoalDef
{
	public string Name;
	public List<StateDef> States = new List<StateDef>();
}

public class DialogDef
{
	public string Uid, Start, End;
	public SentenceDef Root = new SentenceDef();
}

public class SentenceDef
{
	public int Id, OnShow, OnSuccess, AnimIndex = -1;
	public string Text, Speaker = "", Anim = "", LookAt = "", Script;
	public bool Choice, Visible = true, NeverHide, Exit, Random, DoNotSay = true, KeepDir, KeepAnim;
	public int[] Unlocks = { };
	public string[][] Voices = { };	// per audio language
	public List<SentenceDef> Children = new List<SentenceDef>();
}

public class CinematicDef
{
	public string Uid;
	public bool Skip;
	public string[] Videos = { }, Sounds = { };	// per audio language
	public List<SubtitleDef> Subtitles = new List<SubtitleDef>();
}

public class BoxDef
{
	public const int PUZZLE = 256, START = 257, STEP = 258, CINEMATIC = 259, END = 260, DESTINY = 261;
	public int Type, Id, Destiny;
	public string Name = "", Cinematic = "", Step = "", Enter, Exit, Path = "";
	public int[] Parents = { }, Children = { };
	public bool Success;
}
