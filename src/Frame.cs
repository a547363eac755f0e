using UnityEngine;
public class Frame {
	
    // =====================================================
    // FIELD
    // =====================================================
    public int _5;
    public int _507;
    public Rectangle _508;
    /// <summary>
    /// When set, Obj neither loads nor frees this frame's mask.
    /// </summary>
    public bool _509;
    public Mask _510;
    public Sprite m_sprite = null;
    public Rectangle m_source;
    public int m_layer = -1;
    public bool _511;
    public bool _512;
    public Rectangle[] _513;
}
