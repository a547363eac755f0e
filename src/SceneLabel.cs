using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SceneLabel
{
	public string _641 = "";

	public float _642 = 1f;

	public Scene _636;

	public int _37;

	public string _358;

	public int _369;

	public int _370;

	public int _14;

	public int _15;

	public bool _637;

	public int _515;

	public Color _638;

	public int _639;

	public bool _640;

	public bool _487;

	public Term _486;

	public Term _6;

	public bool _643;

	public BreakTextInfo _644 = new BreakTextInfo();

	public Rectangle _21;

	public void Reset()
	{
		this._486.m_sub = 0;
		this._6.m_sub = 0;
		this._641 = "";
		this._643 = true;
	}

	public int __449()
	{
		return this._369 + this._14 / 2;
	}

	public string __450()
	{
		if (this._641.Length != 0)
		{
			return this._641;
		}
		return this._6.Get();
	}

	public void __451()
	{
		this._644.Clear();
		// The override text wins over the term's text whenever it is non-empty.
		string text = this.__450();
		if (text.Length > 0)
		{
			// Turns the two-character sequence backslash-n into a real line break before wrapping.
			text = text.Replace("\\n", "\n");
			FontType t = G.m_game.GetFont();
			this._642 = 1f;
			if (this._515 > 0)
			{
				// Scale is the requested size over the font's _81, e.g. 24 over 16 gives 1.5. A
				// size of 0 or less keeps 1.
				this._642 = (float)this._515 / (float)t._81;
			}
			G.BreakText(this._644, text, t, this._21.width, this._642, true);
		}
	}

	public int __452()
	{
		return this._644.LineCount();
	}

	public void Update()
	{
		this._21.x = this._369;
		this._21.y = this._370;
		this._21.width = this._14;
		this._21.height = this._15;
		this._636.NToO(ref this._21, !this._637);
		this.__451();
	}

	public void __44()
	{
		if (!this._643)
		{
			return;
		}
		FontType fontType = G.m_game.GetFont();
		int num = this.__452();
		if (num == 0)
		{
			return;
		}
		int num2 = 0;
		for (int i = 0; i < num; i++)
		{
			// Two neighbouring entries whose _147 y are both 0 advance by the scaled font height
			// instead of the measured line height. This must match the advance in the drawing loop
			// below.
			if (i > 0 && this._644.LinePositions[i - 1].y == 0 && this._644.LinePositions[i].y == 0)
			{
				num2 += (int)((float)fontType._81 * this._642);
			}
			else
			{
				num2 += this._644.LineBounds[i].height;
			}
		}
		int num3 = this._21.y;
		if (G.HasFlag(this._639, 16))
		{
			// Flag 16 centres the block, e.g. a 60-pixel block around centre y 100 starts at 70.
			// Flag 32 aligns it to the bottom.
			num3 = this._21.Center().y - num2 / 2;
		}
		else if (G.HasFlag(this._639, 32))
		{
			num3 = this._21.Bottom() - num2;
		}
		int num4 = -1;
		if (G.HasFlag(this._639, 1))
		{
			num4 = 0;
		}
		else if (G.HasFlag(this._639, 2))
		{
			num4 = 1;
		}
		string[] array = new string[num];
		Point[] array2 = new Point[num];
		for (int j = 0; j < num; j++)
		{
			int num5 = this._21.x + this._644.LineBounds[j].x;
			// With neither flag 1 nor flag 2, every line starts at the left edge. Flag 1 adds each
			// line's own x offset, and flag 2 aligns each line to the right edge.
			if (num4 == -1)
			{
				num5 = this._21.x;
			}
			else if (num4 == 1)
			{
				num5 = this._21.Right() - this._644.LineBounds[j].width;
			}
			array[j] = this._644.Lines[j];
			array2[j] = new Point(num5, num3);
			if (j > 0 && this._644.LinePositions[j - 1].y == 0 && this._644.LinePositions[j].y == 0)
			{
				num3 += (int)((float)fontType._81 * this._642);
			}
			else
			{
				num3 += this._644.LineBounds[j].height;
			}
		}
		fontType.__71(this._638, array, array2, false, this._642);
	}
}
