/*
 * Keeps per-line text, values, bounds and positions in four parallel public lists, where index i
 * in each list describes the same line; every method here changes all four lists together so their
 * lengths stay equal.
 */
using System.Collections.Generic;

public class BreakTextInfo
{
    public int LineCount()
    {
        // Counts only Lines, relying on the other three lists having the same length.
        return Lines.Count;
    }

    public void Clear()
    {
        Lines.Clear();
        LineValues.Clear();
        LineBounds.Clear();
        LinePositions.Clear();
    }

    public void EnsureFirstLine()
    {
        if (Lines.Count == 0)
        {
            Lines.Add("");
            LineValues.Add(0);
            LineBounds.Add(Rectangle.Zero);
            LinePositions.Add(Point.Zero);
        }
    }

    public void KeepFirstLineOnly()
    {
        // Removes from the end so index 0 survives; with zero or one line the loop does nothing.
        while (Lines.Count > 1)
        {
            Lines.RemoveAt(Lines.Count - 1);
            LineValues.RemoveAt(LineValues.Count - 1);
            LineBounds.RemoveAt(LineBounds.Count - 1);
            LinePositions.RemoveAt(LinePositions.Count - 1);
        }
    }

    public List<string> Lines = new List<string>();
    public List<int> LineValues = new List<int>();
    public List<Rectangle> LineBounds = new List<Rectangle>();
    public List<Point> LinePositions = new List<Point>();
}
