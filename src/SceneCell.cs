/*
 * Describes one 16-pixel grid cell of a scene and the actions it can trigger: object, label, door,
 * use-object, use-label and detach, each with its own condition, animation and signed-byte
 * direction. GetX and GetY turn the cell's column and row into the pixel centre of the cell.
 * HasAction reports whether any action is configured.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneCell
{
	public SceneObj m_sceneObj;

	public int m_col;

	public int m_row;

	public bool m_snapToCenter;

	public bool m_isDestination;

	public List<int> _604;

	public string m_walkAnim;

	public string m_name;

	public string m_flag;

	public float m_speedFactorX;

	public float m_speedFactorY;

	public string m_objUid;

	public int m_objCondition;

	public string m_objAnim;

	public sbyte m_objDir;

	public string m_labelName;

	public int m_labelCondition;

	public string m_labelAnim;

	public sbyte m_labelDir;

	public string m_doorName;

	public int m_doorCondition;

	public string m_doorAnim;

	public sbyte m_doorDir;

	public string m_useObjCursorUid;

	public string m_useObjTargetUid;

	public int m_useObjCondition;

	public string m_useObjAnim;

	public sbyte m_useObjDir;

	public string m_useLabelCursorUid;

	public string m_useLabelName;

	public int m_useLabelCondition;

	public string m_useLabelAnim;

	public sbyte m_useLabelDir;

	public string m_detachUid;

	public int m_detachCondition;

	public string m_detachAnim;

	public sbyte m_detachDir;

	public int GetX()
	{
		// Scales a cell index by 16 and adds half a cell, e.g. index 3 gives 56.
		return this.m_col * 16 + 8;
	}

	public int GetY()
	{
		return this.m_row * 16 + 8;
	}

	public bool HasAction()
	{
		// An action counts when its key string is non-empty, but the two use actions need both
		// their strings non-empty. Every string read here must be non-null, because Length is read
		// directly.
		return this.m_objUid.Length > 0 || this.m_labelName.Length > 0 || this.m_doorName.Length > 0 || (this.m_useObjCursorUid.Length > 0 && this.m_useObjTargetUid.Length > 0) || (this.m_useLabelCursorUid.Length > 0 && this.m_useLabelName.Length > 0) || this.m_detachUid.Length > 0;
	}

	/// <summary>
	/// One flag per direction, eight in all, all false until set.
	/// </summary>
	public bool[] m_allowedDirs = new bool[8];
}
