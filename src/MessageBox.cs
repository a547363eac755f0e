using System.Collections.Generic;
using UnityEngine;

// Popups over the game, one at a time in order: a title, a text and buttons. One holds the game's
// input until a click on a button closes it and answers its callback. Also the row layout the
// menus share.
public class MessageBox
{
	public static MessageBox Instance;

	List<MessageBox> m_queue = new List<MessageBox>();
	string m_title;
	BreakTextInfo m_lines = new BreakTextInfo();
	string[] m_buttons;
	string m_callback;
	int m_hover = -1;

	// The answer (yes: OK or Yes) goes to the plugin callback named.
	public void Open(string title, string text, string callback, POPUP popup)
	{
		MessageBox box = new MessageBox();
		box.m_title = title;
		box.m_buttons = popup == POPUP.QUESTION ? new string[] { "Yes", "No" } : new string[] { "OK" };
		box.m_callback = callback;
		G.BreakText(box.m_lines, text, G.m_game.GetFont(), Row(0, 1, false).width - 16, -1f, true);
		m_queue.Add(box);
	}

	public bool IsActive()
	{
		return m_queue.Count > 0;
	}

	Rectangle Button(MessageBox box, int i)
	{
		int n = box.m_lines.LineCount() + 2;
		Rectangle rc = Row(n - 1, n, false);
		int w = rc.width / box.m_buttons.Length;
		return new Rectangle(rc.x + i * w, rc.y, w, rc.height);
	}

	int Hit(MessageBox box, int x, int y)
	{
		for (int i = 0; i < box.m_buttons.Length; i++)
			if (Button(box, i).Contains(x, y))
				return i;
		return -1;
	}

	public void Click(int x, int y)
	{
		MessageBox box = m_queue[0];
		int i = Hit(box, x, y);
		if (i < 0)
			return;
		m_queue.RemoveAt(0);
		AgePlugin.Callback(box.m_callback, i == 0 ? "yes" : "no");
	}

	public void Update()
	{
		if (m_queue.Count > 0)
			m_hover = Hit(m_queue[0], G.m_game.m_pointerViewX, G.m_game.m_pointerViewY);
	}

	public void Draw()
	{
		if (m_queue.Count == 0)
			return;
		MessageBox box = m_queue[0];
		int n = box.m_lines.LineCount() + 2;
		DrawPanel(Row(0, n, false), n, 0.75f);
		DrawText(box.m_title, Row(0, n, false), new Color(1f, 0.8f, 0.2f));
		for (int i = 0; i < n - 2; i++)
			DrawText(box.m_lines.Lines[i], Row(i + 1, n, false), Color.white);
		for (int i = 0; i < box.m_buttons.Length; i++)
			DrawText(box.m_buttons[i], Button(box, i), i == m_hover ? new Color(1f, 0.8f, 0.2f) : Color.white);
	}

	// Row i of n rows of text, centred in the UI view or set at its bottom.
	public static Rectangle Row(int i, int n, bool bottom)
	{
		Rectangle ui = G.m_rcViewUI;
		int h = G.m_game.GetFont().GetMaxHeight() + 8, w = ui.width * 3 / 4;
		int y = bottom ? ui.Bottom() - 8 - n * h : ui.y + (ui.height - n * h) / 2;
		return new Rectangle(ui.x + (ui.width - w) / 2, y + i * h, w, h);
	}

	public static int HitRow(int n, bool bottom, int x, int y)
	{
		for (int i = 0; i < n; i++)
			if (Row(i, n, bottom).Contains(x, y))
				return i;
		return -1;
	}

	// A dark box behind n rows starting at first.
	public static void DrawPanel(Rectangle first, int n, float alpha)
	{
		G.m_textBackMaterial.color = new Color(0f, 0f, 0f, alpha);
		G.m_graphics.DrawMaterial(G.m_textBackMaterial, new Rectangle(first.x - 4, first.y - 4, first.width + 8, first.height * n + 8), 1f, BLEND.DEFAULT);
	}

	public static void DrawText(string text, Rectangle rc, Color color)
	{
		FontType font = G.m_game.GetFont();
		font.Draw(text, rc.x + (rc.width - font.MeasureText(text).x) / 2, rc.y + (rc.height - font.GetMaxHeight()) / 2, color);
	}

	// Rows of a list; the hovered one highlighted, the ones switched off greyed; dy shifts them.
	public static void DrawRows(string[] rows, bool[] on, int hover, bool bottom, int dy)
	{
		Rectangle rc = Row(0, rows.Length, bottom);
		rc.y += dy;
		DrawPanel(rc, rows.Length, 0.75f);
		for (int i = 0; i < rows.Length; i++, rc.y += rc.height)
			DrawText(rows[i], rc, on != null && !on[i] ? new Color(0.5f, 0.5f, 0.5f) : i == hover ? new Color(1f, 0.8f, 0.2f) : Color.white);
	}
}
