/*
 * Plain data for one animation frame: its rectangles, sprite, flags and an optional Mask, which
 * Obj.Init loads unless m_skipMask is set.
 */
using UnityEngine;
public class Frame {
	
    // =====================================================
    // FIELD
    // =====================================================
    public int m_index;
    public int _507;
    public Rectangle m_rcFrame;
    public bool m_skipMask;
    public Mask m_mask;
    public Sprite m_sprite = null;
    public Rectangle m_source;
    public int m_layer = -1;
    public bool m_rotated;
    public bool m_flipped;
    public Rectangle[] m_rcSubObjs;
}
