public class Mask {
	
    // =====================================================
    // FIELD
    // =====================================================
    public int m_offset;
    public int m_size;
    public byte[] m_bits;

    public void Init(Asset asset) {
        // Cleared first so a zero m_offset leaves no stale bytes.
        m_bits = null;

        if (m_offset == 0) {
            return;
        }

        asset.Seek(m_offset);
        m_bits = asset.ReadBytes(m_size);
    }

    public void Deinit() {
        m_bits = null;
    }
}
