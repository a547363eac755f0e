using System.Collections.Generic;

public class SentenceVoice
{
	public List<string>[] m_files;

	/// <summary>
	/// One file list per entry of G.m_game.m_audioLanguages, so the array length follows that table.
	/// </summary>
	public SentenceVoice()
	{
		m_files = new List<string>[G.m_game.m_audioLanguages.Length];
		for (int i = 0; i < m_files.Length; i++)
		{
			m_files[i] = new List<string>();
		}
	}

	/// <summary>
	/// Returns "" when the current slot or the index is out of range.
	/// </summary>
	public string GetFile(int index)
	{
		if (G.m_game.m_audioLanguageIndex >= m_files.Length)
		{
			return "";
		}
		if (index < 0 || index >= m_files[G.m_game.m_audioLanguageIndex].Count)
		{
			return "";
		}
		return m_files[G.m_game.m_audioLanguageIndex][index];
	}
}
