/*
 * Holds one named animation: timing and loop settings, a frame count, sprites and a per-direction
 * AnimDir table indexed by direction id. The getters treat a direction as present only when its
 * AnimDir has frames. The turn helpers map ids to compass positions 0 to 7 through G, step around
 * the compass and map back, collecting each present direction passed on the way.
 */
using System.Collections.Generic;
using UnityEngine;
using movpkm;
public class Anim {

    // =====================================================
    // FIELD
    // =====================================================
    public string m_name;
    public int m_fps;
    public int m_actionFrame;
    public int m_loopCount;
    public int m_partialLoopStart;
    public int m_partialLoopEnd;
    public int m_partialLoopCount;
    public PROFILE m_profile;
    public int m_frameCount;
    public AnimDir[] m_dirs;
    public AnimDir m_defaultDir;
    public List<Sprite> m_sprites;

    // ---------------------------------------------------
    // Get
    // ---------------------------------------------------
    public bool HasDir(int index) {
        // -1 means no direction and is rejected before it can index m_dirs.
        if (index == -1) { return false; }
        // Only -1 is guarded, so any other index must be a valid m_dirs position.
        return m_dirs[index].GetFrameCount() > 0;
    }

    /// <summary>
    /// Counts only directions with at least one frame, so an empty m_dirs gives 0.
    /// </summary>
    public int GetDirCount() {
        int count = 0;
        for(int a=0; a<m_dirs.Length; a++) {
            if (HasDir(a)) { count += 1; }
        }
        return count;
    }

	/// <summary>
	/// Walks compass positions downward from source to target, wrapping from 0 to 7, with both ends
	/// included; source 2, target 5 visits 2,1,0,7,6,5. Directions without frames are left out.
	/// </summary>
	public List<AnimDir> GetTurnDirsClockwise(int idSrc, int idTrg) {
        List<AnimDir> result = new List<AnimDir>();
        int SrcNum = G.GetCompassFromDir(idSrc);
        int TrgNum = G.GetCompassFromDir(idTrg);
        for(int a=SrcNum; a>=(TrgNum<=SrcNum? TrgNum: 0); a--) {
            int b = G.GetDirFromCompass(a);
            if (HasDir(b)) { result.Add(m_dirs[b]); }
        }

        if (TrgNum > SrcNum) {
            for(int a=7; a>=TrgNum; a--) {
                int b = G.GetDirFromCompass(a);
                if (HasDir(b)) { result.Add(m_dirs[b]); }
            }
        }
        return result;
	}

	/// <summary>
	/// Mirror of GetTurnDirsClockwise, walking upward and wrapping from 7 to 0. Source 5, target 2 visits
	/// 5,6,7,0,1,2. Equal ids give one entry at most.
	/// </summary>
	public List<AnimDir> GetTurnDirsCounterclockwise(int idSrc, int idTrg) {
        List<AnimDir> result = new List<AnimDir>();
        int SrcNum = G.GetCompassFromDir(idSrc);
        int TrgNum = G.GetCompassFromDir(idTrg);
        for(int a=SrcNum; a<=(TrgNum>=SrcNum? TrgNum: 7); a++) {
            int b = G.GetDirFromCompass(a);
            if (HasDir(b)) { result.Add(m_dirs[b]); }
        }

        if (TrgNum < SrcNum) {
            for(int a=0; a<=TrgNum; a++) {
                int b = G.GetDirFromCompass(a);
                if (HasDir(b)) { result.Add(m_dirs[b]); }
            }
        }
        return result;
	}
}
