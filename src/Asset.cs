using System.IO;
using System.Text;

/// <summary>
/// Reads the game's binary files. Little-endian: ReadByte unsigned byte, ReadSmallInt signed 16 bits, ReadInt
/// signed 32 bits, ReadBool a byte bool (0/1), ReadString a 16-bit byte length then that many UTF-8 bytes,
/// ReadScript a Script.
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
	public void Release() { Close(); }

	public bool IsReady() { return m_reader != null; }

	public void Seek(int offset) { m_reader.BaseStream.Position = offset; }

	public void Skip(int size) { m_reader.BaseStream.Position += size; }

	// Bytes left from the read position.
	public int GetRemainingSize() { return (int)(m_reader.BaseStream.Length - m_reader.BaseStream.Position); }

	public byte[] ReadBytes(int size) { return m_reader.ReadBytes(size); }

	public void ReadBytes(byte[] buffer, int size) { m_reader.ReadBytes(size).CopyTo(buffer, 0); }

	public bool ReadBool() { return m_reader.ReadByte() != 0; }

	public int ReadByte() { return m_reader.ReadByte(); }

	public int ReadSmallInt() { return m_reader.ReadInt16(); }

	public int ReadInt() { return m_reader.ReadInt32(); }

	public string ReadString() { return Encoding.UTF8.GetString(m_reader.ReadBytes(ReadSmallInt() & 0xFFFF)); }

	public Script ReadScript()
	{
		Script script = new Script();
		script.Load(this);
		return script;
	}

	public void Close()
	{
		if (m_reader != null)
			m_reader.Dispose();
		m_reader = null;
	}
}
