/*
 * Integer 2D point and rectangle value types; a rectangle keeps its top-left corner and size, and
 * derives its edges, center and hit test from them.
 */
using UnityEngine;

/**
 * A 2D point structure
 */
public struct Point
{
    public int x;
    public int y;

    public Point(int xx, int yy)
    {
        x = xx;
        y = yy;
    }

    public static Point Zero = new Point(0, 0);
}

/**
 * A 2D rectangle structure
 */
public struct Rectangle
{
    public int x, y, width, height;

    public Rectangle(int left, int top, int w, int h)
    {
        x = left;
        y = top;
        width = w;
        height = h;
    }

    public int Right()
    {
        return x + width;
    }

    public int Bottom()
    {
        return y + height;
    }

    public Point Center()
    {
        // Integer division rounds halves down, so a width of 5 at x 0 gives a center x of 2.
        return new Point(x + width / 2, y + height / 2);
    }

    public bool Contains(int xx, int yy)
    {
        // Half-open test: Rectangle(0,0,10,10) contains (9,9) but not (10,0), and a zero width or
        // height contains nothing.
        if (xx >= x && xx < x + width &&
            yy >= y && yy < y + height)
        {
            return true;
        }
        return false;
    }

    public static Rectangle Zero = new Rectangle(0, 0, 0, 0);
}
