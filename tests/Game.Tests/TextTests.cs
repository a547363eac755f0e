using System.Linq;
using Xunit;

// Job 12: the built-in font and the game's fonts; text measured, wrapped and drawn; subtitles.
public class TextTests
{
	// The room with a label "sign" of the text and width given (font px: 0 the font's own).
	static GameDef Game(string text, int width, int px = 0)
	{
		GameDef d = Harness.Room();
		d.Scenes[0].Labels.Add(new LabelDef { Name = "sign", X = 20, Y = 40, W = width, H = 60, Text = text, FontPx = px });
		return d;
	}

	static string Lines(Game g) { return string.Join("/", g.GetScene().GetLabel("sign").m_lines.Lines); }

	// The text language JA has the game's CJK font (LanguageTests): the label's text is measured,
	// wrapped at its width and drawn with it at the label's place; the built-in font is at the game's scale.
	[Fact]
	public void TheTextLanguagesFontMeasuresWrapsAndDrawsTheLabel()
	{
		GameDef d = Game("Old street|古い通りの店です", 60);
		d.TextLangs = new[] { "EN", "JA" };
		d.Fonts = new FontDef[] { null, new FontDef(1, 1f, 16, 128) };
		d.TextLang = 1;
		d.FontScale = 2f;
		Game g = Harness.Start(d);
		FontType f = g.GetFont();
		Assert.Equal(60, f.MeasureText("古い通り").x);
		Assert.Equal("古い通り/の店です", Lines(g));
		Assert.All(f.m_textures, t => Assert.NotNull(t.texture));
		FontTexture a = f.m_textures.Single(t => t.charCount > 0);
		Assert.Equal(8, a.charCount);
		UnityEngine.Vector3 v = a.meshes[1 - a.iMesh].vertices[0];
		Assert.Equal((20.0 / 320 * 2 - 1) * G.m_windowRatio, v.x, 3);
		Assert.Equal(1 - 40.0 / 240 * 2, v.y, 3);
		Assert.Equal(2 * 37, g.m_defaultFont.MeasureText("Hello").x);
	}

	// A character the font lacks is drawn as glyph 12, on that glyph's atlas of the several.
	[Fact]
	public void AMissingCharacterIsDrawnAsGlyph12()
	{
		GameDef d = Game("Old", 60);
		d.Fonts = new[] { new FontDef(0, 1f, 16, 32) };
		FontType f = Harness.Start(d).GetFont();
		f.Draw("A\u2603", 10, 10, UnityEngine.Color.white);
		Assert.Equal(1, f.m_textures[f.m_rcChars[12].i].charCount);
	}

	// Built-in font: glyphs 8 px, "il.,:;'!|`" 4, "mwMW@" 12, 1 px kerning, 5 px space. Words go
	// to the next line past the width, a word wider than it is cut, a typed \n breaks the line, and
	// a label's font px scales the font.
	[Theory]
	[InlineData("To the shop", 60, 0, "To the/shop")]
	[InlineData("abcdefghij", 40, 0, "abcd/efgh/ij")]
	[InlineData(@"A\nB", 60, 0, "A//B")]
	[InlineData("To the shop", 80, 32, "To/the/shop")]
	public void LabelTextWrapsAtItsWidth(string text, int width, int px, string lines)
	{
		Game g = Harness.Start(Game(text, width, px));
		Assert.Equal(lines, Lines(g));
	}

	// A line the friend says is drawn above it, centred on it, unless subtitles are off.
	[Theory]
	[InlineData(1)]
	[InlineData(0)]
	public void SpeechIsDrawnAboveTheSpeakerWhenSubtitlesAreOn(int subtitles)
	{
		GameDef d = Game("", 60);
		d.Subtitles = subtitles;
		d.Objs.Add(new ObjDef { Uid = "friend", Title = "Friend", HotX = 8, HotY = 30, Anims = { Sample.Anim("STOP", 1, 16, 32, 0x30A050FF, 2) }, Events = { new EventDef(1, "friend", "", "talk lines 1") } });
		d.Scenes[0].Objs.Add(new SceneObjDef { Obj = "friend", X = 200, Y = 150 });
		d.Dialogs.Add(new DialogDef { Uid = "lines", Root = { Children = { new SentenceDef { Id = 1, Speaker = "friend", Text = "Hello there." } } } });
		Game g = Harness.Start(d);
		Harness.Click(200, 130);
		SceneObj friend = g.FindSceneObj("", "friend");
		Assert.True(friend.SceneObj_IsReducingRot());
		FontTexture a = g.m_defaultFont.m_textures[0];
		Assert.Equal(subtitles == 0 ? 0 : 11, a.charCount);
		if (subtitles == 0)
			return;
		UnityEngine.Vector3[] v = a.meshes[1 - a.iMesh].vertices;
		float left = (v[0].x / G.m_windowRatio + 1) * 160, right = (v[^2].x / G.m_windowRatio + 1) * 160, bottom = (1 - v[3].y) * 120;
		Assert.InRange(bottom, friend.m_rcView.y - 24, friend.m_rcView.y);
		Assert.InRange((left + right) / 2, 198, 202);
	}
}
