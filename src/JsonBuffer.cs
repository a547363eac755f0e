// The characters of a JSON text and the parser's read position in them.
public class JsonBuffer
{
	public char[] data;
	public int m_pos;

	public JsonBuffer(int size)
	{
		data = new char[size];
	}

	public void Add(int n)
	{
		m_pos += n;
	}

	// '\0' outside the text.
	public char CharAt(int offset)
	{
		int i = m_pos + offset;
		return (i >= 0 && i < data.Length) ? data[i] : '\0';
	}

	public bool IsEnd()
	{
		return m_pos >= data.Length;
	}
}
