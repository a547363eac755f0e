using UnityEngine;
public class SubObj {
	
    // =====================================================
    // FIELD
    // =====================================================
    public Obj m_obj;
    /// <summary>
    /// Looked up by this name in Obj.FindSubObj, where an empty name never matches.
    /// </summary>
    public string m_name;
    public Term m_title;
}
