/*
 * Lays out and draws a scene text label. Update copies the stored position and size into m_rc and
 * converts it with the scene's NToO, passing true unless m_fixed is set. It then calls BreakText,
 * which wraps the text to that width into m_lines. Draw sums the line heights and places the block
 * by the alignment flags. It picks each line's x and hands all lines to the font in one call.
 */
using System;
using UnityEngine;

public class SceneLabel
{
	public string m_text = "";

	public float m_scale = 1f;

	public Scene m_scene;

	public int m_id;

	public string m_name;

	public int m_x;

	public int m_y;

	public int m_width;

	public int m_height;

	public bool m_fixed;

	public int m_size;

	public Color m_color;

	public int m_alignment;

	public bool m_forward;

	public bool m_isDescription;

	public Term m_title;

	public Term m_term;

	public bool m_visible;

	public BreakTextInfo m_lines = new BreakTextInfo();

	public Rectangle m_rc;

	public void Reset()
	{
		this.m_title.m_sub = 0;
		this.m_term.m_sub = 0;
		this.m_text = "";
		this.m_visible = true;
	}

	public int GetX()
	{
		return this.m_x + this.m_width / 2;
	}

	public string GetText()
	{
		// An explicit m_text overrides the term's text, and Reset empties it so the term is used
		// again.
		if (this.m_text.Length != 0)
		{
			return this.m_text;
		}
		return this.m_term.Get();
	}

	public void BreakText()
	{
		this.m_lines.Clear();
		string text = this.GetText();
		if (text.Length > 0)
		{
			// Turns the two-character sequence backslash-n into a real newline before wrapping.
			text = text.Replace("\\n", "\n");
			FontType t = G.m_game.GetFont();
			this.m_scale = 1f;
			if (this.m_size > 0)
			{
				// Scale is the requested size over the font's m_maxHeight, e.g. 24 over 16 gives 1.5. A
				// size of 0 or less keeps 1.
				this.m_scale = m_size / (float)t.m_maxHeight;
			}
			// Wraps at m_rc.width, so m_rc must be set first, as Update does.
			G.BreakText(this.m_lines, text, t, this.m_rc.width, this.m_scale, true);
		}
	}

	public int GetLineCount()
	{
		return this.m_lines.LineCount();
	}

	public void Update()
	{
		this.m_rc.x = this.m_x;
		this.m_rc.y = this.m_y;
		this.m_rc.width = this.m_width;
		this.m_rc.height = this.m_height;
		this.m_scene.NToO(ref this.m_rc, !this.m_fixed);
		this.BreakText();
	}

	public void Draw()
	{
		if (!this.m_visible)
		{
			return;
		}
		FontType fontType = G.m_game.GetFont();
		int lineCount = this.GetLineCount();
		if (lineCount == 0)
		{
			return;
		}
		int blockHeight = 0;
		for (int i = 0; i < lineCount; i++)
		{
			// Two neighbouring entries whose LinePositions y are both 0 advance by the scaled font height
			// instead of the measured line height. This must match the advance in the drawing loop
			// below.
			if (i > 0 && this.m_lines.LinePositions[i - 1].y == 0 && this.m_lines.LinePositions[i].y == 0)
			{
				blockHeight += (int)(fontType.m_maxHeight * this.m_scale);
			}
			else
			{
				blockHeight += this.m_lines.LineBounds[i].height;
			}
		}
		int y = this.m_rc.y;
		// Flag 16 centres the block on m_rc, and flag 32 puts its bottom on m_rc's bottom.
		// Otherwise the block starts at m_rc.y. For example, a centre y of 100 and a block height
		// of 40 give a start y of 80.
		if (G.HasFlag(this.m_alignment, 16))
		{
			y = this.m_rc.Center().y - blockHeight / 2;
		}
		else if (G.HasFlag(this.m_alignment, 32))
		{
			y = this.m_rc.Bottom() - blockHeight;
		}
		// -1 means neither flag 1 nor flag 2 is set, so every line starts at m_rc.x. 0 adds the
		// line's own x offset from LineBounds, and 1 right-aligns the line by its width.
		int align = -1;
		if (G.HasFlag(this.m_alignment, 1))
		{
			align = 0;
		}
		else if (G.HasFlag(this.m_alignment, 2))
		{
			align = 1;
		}
		string[] lines = new string[lineCount];
		Point[] positions = new Point[lineCount];
		for (int j = 0; j < lineCount; j++)
		{
			int x = this.m_rc.x + this.m_lines.LineBounds[j].x;
			if (align == -1)
			{
				x = this.m_rc.x;
			}
			else if (align == 1)
			{
				x = this.m_rc.Right() - this.m_lines.LineBounds[j].width;
			}
			lines[j] = this.m_lines.Lines[j];
			positions[j] = new Point(x, y);
			if (j > 0 && this.m_lines.LinePositions[j - 1].y == 0 && this.m_lines.LinePositions[j].y == 0)
			{
				y += (int)(fontType.m_maxHeight * this.m_scale);
			}
			else
			{
				y += this.m_lines.LineBounds[j].height;
			}
		}
		fontType.Draw(this.m_color, lines, positions, false, this.m_scale);
	}
}
