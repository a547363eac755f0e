// The game menu: mode 2 the main menu, 3 the in-game menu (with Save), 10 the end of the game.
public class Menu
{
	public bool m_gameEnded;
	public bool m_dialogPause;
	string[] m_items;
	bool[] m_on;
	bool m_open;
	float m_anim;
	int m_hover = -1;

	// saveLocked greys Save; dialogPause holds the running dialog while the menu is open; the
	// menu slides in unless hideAnimation. After m_gameEnded (the game ended) it cannot be left but by
	// loading or quitting.
	public void Open(int mode, bool hideAnimation, bool saveLocked, bool dialogPause)
	{
		bool load = G.HasSave(0);
		if (mode == 10)
		{
			m_items = new string[] { "The End", "Load", "Quit" };
			m_on = new bool[] { false, load, true };
		}
		else if (mode == 3)
		{
			m_items = new string[] { "Continue", "Save", "Load", "Quit" };
			m_on = new bool[] { !m_gameEnded, !saveLocked, load, true };
		}
		else
		{
			m_items = new string[] { "Continue", "Load", "Quit" };
			m_on = new bool[] { !m_gameEnded, load, true };
		}
		m_dialogPause = dialogPause;
		m_anim = hideAnimation ? 1f : 0f;
		m_hover = -1;
		m_open = true;
	}

	public void Close()
	{
		m_open = false;
		m_gameEnded = false;
	}

	public bool IsActive()
	{
		return m_open;
	}

	public void Click(int x, int y)
	{
		int i = m_anim < 1f ? -1 : MessageBox.HitRow(m_items.Length, false, x, y);
		if (i < 0 || !m_on[i])
			return;
		switch (m_items[i])
		{
		case "Continue": Close(); break;
		case "Save": G.m_game.m_saveRequested = true; Close(); break;
		case "Load": Close(); G.m_game.RequestLoad(0, restart: false); break;
		case "Quit": AgePlugin.Application_OpenExternalUrl(); break;
		}
	}

	public void Update()
	{
		if (!m_open)
			return;
		m_anim = System.Math.Min(1f, m_anim + G.m_game.m_speed * 4f);
		m_hover = MessageBox.HitRow(m_items.Length, false, G.m_game.m_pointerViewX, G.m_game.m_pointerViewY);
	}

	public void Draw()
	{
		if (!m_open)
			return;
		MessageBox.DrawPanel(G.m_rcView, 1, 0.5f * m_anim);
		MessageBox.DrawRows(m_items, m_on, m_hover, false, (int)((1f - m_anim) * G.m_rcViewUI.height));
	}
}
