using System.IO;
using System.Text;

/// <summary>
/// Reads the game's binary files. Little-endian: __18 unsigned byte, __19 signed 16 bits, __21
/// signed 32 bits, __16 a byte bool (0/1), __22 a 16-bit byte length then that many UTF-8 bytes,
/// __27 a Script.
/// </summary>
public class Asset
{
	bool m_stream;
	Stream m_file;
	BinaryReader m_reader;

	// stream: the file stays open and is read from disk as needed; otherwise Open loads it whole.
	public Asset(bool stream)
	{
		m_stream = stream;
	}

	// write opens the file for reading and writing, creating it if missing.
	public bool Open(string path, bool write = false)
	{
		Close();
		if (write)
			m_file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
		else if (!File.Exists(path))
			return false;
		else
			m_file = m_stream ? (Stream)File.OpenRead(path) : new MemoryStream(File.ReadAllBytes(path));
		m_reader = new BinaryReader(m_file);
		return true;
	}

	// Closes any file, leaving the asset ready for the next Open.
	public void __6() { Close(); }

	public bool __7() { return m_file != null; }

	public void __9(int offset) { m_file.Position = offset; }

	public void __10(int size) { m_file.Position += size; }

	// Bytes left from the read position.
	public int __13() { return (int)(m_file.Length - m_file.Position); }

	public byte[] __15(int size) { return m_reader.ReadBytes(size); }

	public int __15(byte[] buffer, int size)
	{
		byte[] data = m_reader.ReadBytes(size);
		data.CopyTo(buffer, 0);
		return data.Length;
	}

	public bool __16() { return m_reader.ReadByte() != 0; }

	public int __18() { return m_reader.ReadByte(); }

	public int __19() { return m_reader.ReadInt16(); }

	public int __21() { return m_reader.ReadInt32(); }

	public string __22() { return Encoding.UTF8.GetString(m_reader.ReadBytes(__19() & 0xFFFF)); }

	public Script __27()
	{
		Script script = new Script();
		script.__67(this);
		return script;
	}

	public void Close()
	{
		if (m_reader != null)
			m_reader.Dispose();
		m_reader = null;
		m_file = null;
	}
}
