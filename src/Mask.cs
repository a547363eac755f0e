public class Mask {
	
    // =====================================================
    // FIELD
    // =====================================================
    public int _514;
    public int _515;
    public byte[] _516;

    public void __75(Asset asset) {
        // Cleared first so a zero _514 leaves no stale bytes.
        _516 = null;

        if (_514 == 0) {
            return;
        }

        asset.Seek(_514);
        _516 = asset.ReadBytes(_515);
    }

    public void __76() {
        _516 = null;
    }
}
