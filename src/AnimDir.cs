using UnityEngine;

public class AnimDir {

    // =====================================================
    // FIELD
    // =====================================================
	public const int COUNT =  8;

	/// <summary>
	/// Ids 0 to 7 are the values m_id takes; COUNT is eight, one per id.
	/// </summary>
	public const int LEFT  =  0;
	public const int RIGHT =  1;
	public const int FRONT =  2;
	public const int BACK  =  3;
	public const int FL    =  4;
	public const int FR    =  5;
	public const int BL    =  6;
	public const int BR    =  7;

    public int m_id;
    public Frame[] m_frames;

    // ---------------------------------------------------
    // Get
    // ---------------------------------------------------
    public int GetFrameCount() {
        // Zero frames makes Anim treat this direction as absent.
        return m_frames.Length;
    }

	public string GetName() {
        switch(m_id) {
        case LEFT:  return "LEFT";
        case RIGHT: return "RIGHT";
        case FRONT: return "FRONT";
        case BACK:  return "BACK";
        case FL:    return "FL";
        case FR:    return "FR";
        case BL:    return "BL";
        case BR:    return "BR";
        }
        // Any m_id outside 0 to 7 yields an empty name.
        return "";
    }
}
