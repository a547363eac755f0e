using UnityEngine;
public class SubObj {
	
    // =====================================================
    // FIELD
    // =====================================================
    public Obj _497;
    /// <summary>
    /// Looked up by this name in Obj.__371, where an empty name never matches.
    /// </summary>
    public string _358;
    public Term _486;
}
