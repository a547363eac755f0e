using System.IO;
using System.Text;

/// <summary>
/// Reads the game's binary files. Little-endian: __18 unsigned byte, __19 signed 16 bits, __21
/// signed 32 bits, __16 a byte bool (0/1), __22 a 16-bit byte length then that many UTF-8 bytes,
/// __27 a Script.
/// </summary>
public class Asset
{
	BinaryReader m_reader;

	// Every caller passes true: an open file stays open and is read from disk as needed.
	public Asset(bool stream)
	{
	}

	// write opens the file for reading and writing, creating it if missing.
	public bool Open(string path, bool write = false)
	{
		Close();
		if (!write && !File.Exists(path))
			return false;
		m_reader = new BinaryReader(write ? new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite) : File.OpenRead(path));
		return true;
	}

	// Closes any file, leaving the asset ready for the next Open.
	public void __6() { Close(); }

	public bool __7() { return m_reader != null; }

	public void __9(int offset) { m_reader.BaseStream.Position = offset; }

	public void __10(int size) { m_reader.BaseStream.Position += size; }

	// Bytes left from the read position.
	public int __13() { return (int)(m_reader.BaseStream.Length - m_reader.BaseStream.Position); }

	public byte[] __15(int size) { return m_reader.ReadBytes(size); }

	public void __15(byte[] buffer, int size) { m_reader.ReadBytes(size).CopyTo(buffer, 0); }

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
	}
}
