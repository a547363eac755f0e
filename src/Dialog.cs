/// <summary>
/// Wraps a sentence tree at m_root and saves or restores each sentence's visible and visited flags.
/// Save writes every node into one flat "sentences" array, and LoadJson matches entries back
/// through the m_sentences id map, ignoring unknown ids. ShowSentence reveals a sentence only when
/// the whole tree allows its id, it is unvisited and no puzzle is pending for it.
/// </summary>
public class Dialog
{
	public string m_uid;

	public Script m_startScript;

	public Script m_endScript;

	public Sentence m_root;

	public int[] m_ids;

	public System.Collections.Generic.Dictionary<int, Sentence> m_sentences = new System.Collections.Generic.Dictionary<int, Sentence>();

	public void Reset()
	{
		m_root.Reset();
	}

	public void Save(JsonObj json)
	{
		json.AddString("uid", m_uid);
		JsonArray jsonArray = json.AddArray("sentences");
		m_root.Save(jsonArray);
	}

	public void Load(Asset asset)
	{
		m_root.Load(asset);
	}

	public void LoadJson(JsonObj json)
	{
		JsonArray jsonArray = json.GetArray("sentences", false);
		if (jsonArray == null)
		{
			return;
		}
		for (int i = 0; i < jsonArray.Count(); i++)
		{
			JsonObj entry = jsonArray.GetObj(i);
			// Sentences with no entry in the save keep their current flags.
			if (entry != null && m_sentences.TryGetValue(entry.GetInt("id"), out var sentence))
			{
				sentence.m_visible = entry.GetBool("visible");
				sentence.m_visited = entry.GetBool("visited");
			}
		}
	}

	public Sentence FindSentence(int id)
	{
		if (id == 0)
		{
			return null;
		}
		if (m_root.m_id == id)
		{
			return m_root;
		}
		return m_root.FindSentence(id);
	}

	public void ShowSentence(int idToShow)
	{
		if (CanShow(idToShow))
		{
			Sentence sentence = FindSentence(idToShow);
			if (sentence != null && !sentence.IsPuzzlePending() && !sentence.m_visited)
			{
				sentence.m_visible = true;
				G.m_game.m_scenario.Succeed(sentence.m_onShow);
			}
		}
	}

	public bool CanShow(int idToShow)
	{
		return m_root.CanShow(idToShow);
	}
}
