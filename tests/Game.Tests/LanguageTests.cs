using Xunit;

// Job 18: the text and audio languages the data chooses: the checks, the texts, the voices and
// the font of each language's alphabet.
public class LanguageTests
{
	// Text languages EN (the built-in font) and JA (its own CJK font), audio languages EN and DE.
	[Theory]
	[InlineData(0, 0, "Hello there", "en.wav")]
	[InlineData(1, 1, "こんにちは", "de.wav")]
	public void TextsVoicesAndFontFollowTheLanguages(int text, int audio, string said, string voice)
	{
		GameDef d = Harness.Room("if textLanguage fr ja\n set t 1\nend\nif audioLanguage DE\n set a 1\nend\ntalk lines 10");
		d.TextLangs = new[] { "EN", "JA" };
		d.AudioLangs = new[] { "EN", "DE" };
		(d.TextLang, d.AudioLang) = (text, audio);
		d.Fonts = new[] { null, new FontDef(1) };
		DialogDef lines = new DialogDef { Uid = "lines" };
		lines.Root.Children.Add(new SentenceDef { Id = 10, Speaker = "hero", Text = "Hello there|こんにちは", Voices = new[] { new[] { "en.wav" }, new[] { "de.wav" } } });
		d.Dialogs.Add(lines);
		d.Files["sounds/en.wav"] = d.Files["sounds/de.wav"] = GameWriter.Wav(2f);
		Game g = Harness.Start(d);

		Assert.Equal(text == 1, Harness.Var("t") != null);
		Assert.Equal(audio == 1, Harness.Var("a") != null);
		Assert.Equal(said, g.FindSceneObj("", "hero").m_textInfo.Lines[0]);
		Assert.Equal(voice, g.m_voice.m_name);
		Assert.True(g.m_voice.m_source.isPlaying);
		Assert.Same(text == 1 ? g.m_fonts[1] : g.m_defaultFont, g.GetFont());
		Assert.Equal(text == 1 ? Localization.ALPHABET.CJK : Localization.ALPHABET.LATIN, g.GetAlphabetType());
	}
}
