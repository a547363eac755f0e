using UnityEngine;

/// <summary>
/// Holds the per-language file names and subtitle lists of one cutscene, each array indexed by a
/// setting slot of G.m_game.
/// </summary>
public class Cinematic
{
	public string m_uid;
	public string[] m_videoFiles;
	public string[] m_soundFiles;
	public System.Collections.Generic.List<CinematicText>[] m_subtitles;
	public bool m_flag;

	/// <summary>
	/// Subtitles in the selected list must be sorted by m_start, since the scan stops at the first
	/// entry that starts after time. Starting at lastSub skips entries already shown. Returns null
	/// in gaps between entries.
	/// </summary>
	public CinematicText GetText(float time, int lastSub = 0)
	{
		for (int i = lastSub; i < m_subtitles[G.m_game.m_textLanguageIndex].Count; i++)
		{
			CinematicText cinematicText = m_subtitles[G.m_game.m_textLanguageIndex][i];
			if (time < cinematicText.m_start)
				break;
			if (time >= cinematicText.m_start && time < cinematicText.m_end)
				return cinematicText;
		}
		return null;
	}
}

public class CinematicText
{
	public int m_index;
	public float m_start;
	public float m_end;
	public Term m_term;
}
