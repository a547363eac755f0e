public class Localization
{
	public enum ALPHABET { LATIN, CJK }

	/// <summary>
	/// Seconds a speech page stays up: n counts characters for CJK text and line widths in pixels
	/// otherwise (SceneObj.SceneObj_AdjustFlagAndSpeed).
	/// </summary>
	public static float GetTextDuration(int n)
	{
		return 1.5f + n * (G.m_game.GetAlphabetType() == ALPHABET.CJK ? 0.15f : 0.01f);
	}
}
