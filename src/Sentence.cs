/// <summary>
/// Node of a dialog tree holding a line's settings plus runtime visible and visited flags. Reset,
/// Save and Load walk the subtree recursively; Save flattens it depth-first into one array, while
/// Load finds children by age index rather than position. The queries decide what the player sees:
/// CanShow checks unlock ids, HasVisibleChoice and HideBranch hide exhausted branches upward, and
/// FindNextChoice climbs to the nearest choice list.
/// </summary>
public class Sentence
{
	public Dialog m_dialog;

	public Sentence m_parent;

	public int m_ageIndex;

	public int m_id;

	public bool m_isChoice;

	public bool m_once;

	public int m_type;

	public int[] m_unlockIds;

	public bool m_isLast;

	public bool m_visibleAtStart = true;

	public bool m_doNotSay = true;

	public int m_onShow;

	public int m_onSuccess;

	public bool m_neverHide;

	public bool m_autoSay;

	public bool m_isBack;

	public bool m_isRandom;

	public bool m_isLoop;

	public bool m_isExit;

	public string m_speaker = "";

	public int m_dir = -1;

	public string m_anim = "";

	public string m_animEnd = "";

	public string m_soundFile = "";

	// Speech (SceneObj.StartRotReduction): object to face, keep that facing, keep the anim after.
	public string m_lookAt = "";

	public bool m_keepDir;

	public bool m_keepAnim;

	public SentenceVoice m_voice;

	public Term m_term;

	public Script m_script;

	public Sentence[] m_children;

	public bool m_visible;

	public bool m_visited;

	public void Reset()
	{
		m_visited = false;
		m_visible = m_visibleAtStart;
		if (m_children != null)
		{
			for (int i = 0; i < m_children.Length; i++)
			{
				m_children[i].Reset();
			}
		}
	}

	public void Save(JsonArray json)
	{
		// Each node appends its own object before its children's, so the shared array is in
		// pre-order.
		JsonObj jsonObj = json.AddObj();
		jsonObj.AddInt("id", m_id);
		jsonObj.AddBool("visible", m_visible);
		jsonObj.AddBool("visited", m_visited);
		if (m_children != null)
		{
			for (int i = 0; i < m_children.Length; i++)
			{
				m_children[i].Save(json);
			}
		}
	}

	public void Load(Asset asset)
	{
		m_visible = asset.ReadBool();
		m_visited = asset.ReadBool();
		if (m_children != null)
		{
			for (int i = 0; i < m_children.Length; i++)
			{
				// Each child record is prefixed by a byte equal to that child's m_ageIndex, so
				// records may come in any order, though their count equals m_children.Length.
				int index = IndexOfAge(asset.ReadByte());
				m_children[index].Load(asset);
			}
		}
	}

	public int Count()
	{
		if (m_children != null)
		{
			return m_children.Length;
		}
		return 0;
	}

	public int IndexOfAge(int ageIndex)
	{
		if (m_children == null)
		{
			return -1;
		}
		for (int i = 0; i < m_children.Length; i++)
		{
			if (m_children[i].m_ageIndex == ageIndex)
			{
				return i;
			}
		}
		return -1;
	}

	public int IndexOf(Sentence sentence)
	{
		if (m_children == null)
		{
			return -1;
		}
		for (int i = 0; i < m_children.Length; i++)
		{
			if (m_children[i] == sentence)
			{
				return i;
			}
		}
		return -1;
	}

	public Sentence FindSentence(int id)
	{
		// Depth-first search over descendants only: the first match wins and the node itself is
		// not compared.
		if (id == 0 || m_children == null)
		{
			return null;
		}
		for (int i = 0; i < m_children.Length; i++)
		{
			if (m_children[i].m_id == id)
			{
				return m_children[i];
			}
			Sentence sentence = m_children[i].FindSentence(id);
			if (sentence != null)
			{
				return sentence;
			}
		}
		return null;
	}

	public bool HasUnlockId(int id)
	{
		if (id == 0 || m_unlockIds == null)
		{
			return false;
		}
		for (int i = 0; i < m_unlockIds.Length; i++)
		{
			if (m_unlockIds[i] == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Choices and the root are spoken by GetPlayerSceneObj. A "VOICE-OVER" speaker may resolve to null.
	/// </summary>
	public SceneObj GetSpeaker()
	{
		if (m_isChoice || m_parent == null)
		{
			return G.m_game.GetPlayerSceneObj();
		}
		if (m_speaker == "VOICE-OVER")
		{
			return G.m_game.GetScene()?.m_sceneObjDark;
		}
		return G.m_game.FindSceneObj("", m_speaker);
	}

	public int CountVisibleChoices()
	{
		int count = 0;
		// Requires m_children to be non-null.
		for (int i = 0; i < m_children.Length; i++)
		{
			if (m_children[i].m_visible && m_children[i].m_isChoice)
			{
				count++;
			}
		}
		return count;
	}

	public int GetChoicesTextLength()
	{
		int length = 0;
		for (int i = 0; i < m_children.Length; i++)
		{
			if (m_children[i].m_visible && m_children[i].m_isChoice)
			{
				length += m_children[i].m_term.GetFirstParagraph().Length;
			}
		}
		return length;
	}

	public int GetChoiceCount()
	{
		int result = 0;
		// Children count as a choice list only when the first child is a choice, and then every
		// visible child is counted, choice or not.
		if (m_children == null || !m_children[0].m_isChoice)
		{
			return result;
		}
		for (int i = 0; i < m_children.Length; i++)
		{
			if (m_children[i].m_visible)
			{
				result++;
			}
		}
		return result;
	}

	public Sentence FindNextChoice()
	{
		if (m_parent == null)
		{
			return null;
		}
		// Climbs to the nearest ancestor whose children form a visible choice list and returns its
		// first visible non-exit child, or null if that list has none.
		if (m_parent.GetChoiceCount() > 0)
		{
			for (int i = 0; i < m_parent.m_children.Length; i++)
			{
				Sentence sentence = m_parent.m_children[i];
				if (sentence.m_visible && !sentence.m_isExit)
				{
					return sentence;
				}
			}
			return null;
		}
		return m_parent.FindNextChoice();
	}

	public bool HasVisibleChoice(bool skipThis = true)
	{
		// With skipThis true only descendants are checked; a node counts if it is a visible
		// choice, or a visible non-choice whose first sibling is a choice.
		if (!skipThis)
		{
			if (m_isChoice && m_visible)
			{
				return true;
			}
			if (!m_isChoice && m_visible && m_parent != null && m_parent.m_children[0].m_isChoice)
			{
				return true;
			}
		}
		if (m_children != null)
		{
			for (int i = 0; i < m_children.Length; i++)
			{
				if (m_children[i].HasVisibleChoice(skipThis: false))
				{
					return true;
				}
			}
		}
		return false;
	}

	public void HideBranch()
	{
		// Hides this node when nothing below it is a visible choice, then asks the parent to do
		// the same, so hiding stops at the first ancestor that still has one or has m_neverHide
		// set.
		if (!m_neverHide && !HasVisibleChoice())
		{
			m_visible = false;
			if (m_parent != null)
			{
				m_parent.HideBranch();
			}
		}
	}

	public bool CanShow(int idToShow)
	{
		if (idToShow == 0)
		{
			return false;
		}
		// An id stays hidden while any unvisited node in the subtree lists it as an unlock id, so
		// every such node must be visited first.
		if (!m_visited && HasUnlockId(idToShow))
		{
			return false;
		}
		if (m_children != null)
		{
			for (int i = 0; i < m_children.Length; i++)
			{
				if (!m_children[i].CanShow(idToShow))
				{
					return false;
				}
			}
		}
		return true;
	}

	public bool IsPuzzlePending()
	{
		if (m_onSuccess == 0)
		{
			return false;
		}
		// Pending means m_onSuccess names a PUZZLE box that has not yet succeeded.
		Box box = G.m_game.m_scenario.GetBox(m_onSuccess);
		if (box == null || box.m_type != Box.TYPE.PUZZLE)
		{
			return false;
		}
		return !box.m_success;
	}
}
