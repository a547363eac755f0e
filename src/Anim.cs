using System.Collections.Generic;
using UnityEngine;
using movpkm;
public class Anim {

    // =====================================================
    // FIELD
    // =====================================================
    public string _358;
    public int _17;
    public int _498;
    public int _499;
    public int _500;
    public int _501;
    public int _502;
    public PROFILE _503;
    public int _18;
    public AnimDir[] _504;
    public AnimDir _505;
    public List<Sprite> _491;

    // ---------------------------------------------------
    // Get
    // ---------------------------------------------------
    public bool __375(int index) {
        // -1 means no direction and is rejected before it can index _504.
        if (index == -1) { return false; }
        // A direction counts as present only if it has at least one frame.
        return _504[index].__379() > 0;
    }

    public int __376() {
        int count = 0;
        for(int a=0; a<_504.Length; a++) {
            if (__375(a)) { count += 1; }
        }
        return count;
    }

	/// <summary>
	/// Walks positions downward from source to target, both included, wrapping from 0 to 7. Source
	/// 2, target 5 visits 2,1,0,7,6,5. Only directions with frames are listed.
	/// </summary>
	public List<AnimDir> __377(int idSrc, int idTrg) {
        List<AnimDir> result = new List<AnimDir>();
        int SrcNum = G.GetCompassFromDir(idSrc);
        int TrgNum = G.GetCompassFromDir(idTrg);
        // If the target lies above the source, this runs down to 0 and the loop below continues
        // from 7.
        for(int a=SrcNum; a>=(TrgNum<=SrcNum? TrgNum: 0); a--) {
            int b = G.GetDirFromCompass(a);
            if (__375(b)) { result.Add(_504[b]); }
        }

        if (TrgNum > SrcNum) {
            for(int a=7; a>=TrgNum; a--) {
                int b = G.GetDirFromCompass(a);
                if (__375(b)) { result.Add(_504[b]); }
            }
        }
        return result;
	}

	/// <summary>
	/// Mirror of __377, walking upward and wrapping from 7 to 0. Source 5, target 2 visits
	/// 5,6,7,0,1,2. Equal ids give one entry at most.
	/// </summary>
	public List<AnimDir> __378(int idSrc, int idTrg) {
        List<AnimDir> result = new List<AnimDir>();
        int SrcNum = G.GetCompassFromDir(idSrc);
        int TrgNum = G.GetCompassFromDir(idTrg);
        for(int a=SrcNum; a<=(TrgNum>=SrcNum? TrgNum: 7); a++) {
            int b = G.GetDirFromCompass(a);
            if (__375(b)) { result.Add(_504[b]); }
        }

        if (TrgNum < SrcNum) {
            for(int a=0; a<=TrgNum; a++) {
                int b = G.GetDirFromCompass(a);
                if (__375(b)) { result.Add(_504[b]); }
            }
        }
        return result;
	}
}
