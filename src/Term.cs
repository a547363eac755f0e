/// <summary>
/// A localized text: per text language (G.m_game.m_textLanguageIndex) a list of paragraphs or variants, of which
/// m_sub selects the one Get returns.
/// </summary>
public class Term
{
	public string[][] m_texts = new string[0][];
	public int m_sub;

	public string[] GetParagraphs()
	{
		int language = G.m_game.m_textLanguageIndex;
		if (language >= m_texts.Length || m_texts[language].Length == 0)
			return new string[] { "" };
		return m_texts[language];
	}

	// "" when m_sub names no paragraph.
	public string Get()
	{
		string[] texts = GetParagraphs();
		return (m_sub >= 0 && m_sub < texts.Length) ? texts[m_sub] : "";
	}

	// The first paragraph, whatever m_sub.
	public string GetFirstParagraph()
	{
		return GetParagraphs()[0];
	}
}
