using System.Collections.Generic;

// The running dialog: its sentences spoken by their speakers in turn, and the visible choices
// shown at the bottom of the view for the player to pick.
public class MenuDialog
{
	public SceneObj m_speaker;
	public bool m_choicesShown;
	public int m_hover = -1;
	public float m_pageTime;
	public int m_choiceDepth;
	public bool m_locked;
	Dialog m_dialog;
	Sentence m_sentence;
	public List<Sentence> m_choices = new List<Sentence>();
	int m_paragraph;
	int m_paragraphs;

	// Starts the dialog at sentence id, or at its root for 0 or an unknown id.
	public void Open(Dialog dialog, int id)
	{
		Quit();
		if (dialog == null)
			return;
		m_dialog = dialog;
		if (dialog.m_startScript != null)
			dialog.m_startScript.Run();
		if (m_dialog != dialog)
			return;
		Sentence sentence = dialog.FindSentence(id);
		if (sentence == null)
			Next(dialog.m_root);
		else
			Say(sentence);
	}

	public void Quit()
	{
		Dialog dialog = m_dialog;
		if (dialog == null)
			return;
		m_dialog = null;
		if (m_speaker != null)
			m_speaker.StopRotReduction();
		m_speaker = null;
		m_choices.Clear();
		m_choicesShown = false;
		m_hover = -1;
		if (dialog.m_endScript != null)
			dialog.m_endScript.Run();
	}

	public bool IsActive()
	{
		return m_dialog != null;
	}

	// A sentence said is visited, shows the sentences it unlocks and runs its script. Choices
	// marked m_doNotSay and the root are not spoken.
	void Say(Sentence sentence)
	{
		Dialog dialog = m_dialog;
		m_sentence = sentence;
		m_choices.Clear();
		m_choicesShown = false;
		sentence.m_visited = true;
		if (sentence.m_unlockIds != null)
			for (int i = 0; i < sentence.m_unlockIds.Length; i++)
				sentence.m_dialog.ShowSentence(sentence.m_unlockIds[i]);
		if (sentence.m_script != null)
			sentence.m_script.Run();
		if (m_dialog != dialog || m_sentence != sentence)
			return;
		string[] text = sentence.m_term == null ? null : sentence.m_term.GetParagraphs();
		bool silent = sentence.m_parent == null || (sentence.m_isChoice && sentence.m_doNotSay) || text == null || text.Length == 0;
		m_speaker = silent ? null : sentence.GetSpeaker();
		if (m_speaker == null)
		{
			Next(sentence);
			return;
		}
		m_speaker.StopRotReduction();
		m_paragraphs = text.Length;
		m_paragraph = m_speaker.StartRotReduction(sentence, 0) + 1;
		// A random paragraph is said alone; otherwise the paragraphs follow one another.
		if (!sentence.m_isChoice && sentence.m_isRandom)
			m_paragraph = m_paragraphs;
	}

	// After a sentence: its choices, or its first visible line, or back to the nearest level with
	// choices left once this branch is spent; an exit or nothing left ends the dialog.
	void Next(Sentence sentence)
	{
		if (sentence.m_isExit)
		{
			Quit();
			return;
		}
		Sentence[] children = sentence.m_children;
		if (children != null && children.Length > 0)
		{
			if (children[0].m_isChoice)
			{
				ShowChoices(sentence);
				return;
			}
			for (int i = 0; i < children.Length; i++)
			{
				if (children[i].m_visible)
				{
					Say(children[i]);
					return;
				}
			}
		}
		Back(sentence);
	}

	// The branch spent is hidden from the choice it hangs under, so a choice that never hides keeps
	// its lines to say again.
	void Back(Sentence sentence)
	{
		Sentence s = sentence;
		while (!s.m_isChoice && s.m_parent != null && s.m_parent.m_parent != null)
			s = s.m_parent;
		s.HideBranch();
		Sentence next = sentence.FindNextChoice();
		if (next == null)
			Quit();
		else
			ShowChoices(next.m_parent);
	}

	// m_choiceDepth counts the choices above this level; quitting is locked (m_locked) when no exit is offered.
	void ShowChoices(Sentence parent)
	{
		m_sentence = parent;
		m_choices.Clear();
		for (int i = 0; i < parent.m_children.Length; i++)
			if (parent.m_children[i].m_visible && parent.m_children[i].m_isChoice)
				m_choices.Add(parent.m_children[i]);
		if (m_choices.Count == 0)
		{
			Back(parent);
			return;
		}
		m_choiceDepth = 0;
		for (Sentence s = parent; s != null; s = s.m_parent)
			if (s.m_isChoice)
				m_choiceDepth++;
		m_choicesShown = true;
		m_locked = !m_choices.Exists(c => c.m_isExit);
		m_hover = -1;
	}

	public void Click(int x, int y)
	{
		if (m_speaker != null || m_choices.Count == 0)
			return;
		int i = MessageBox.HitRow(m_choices.Count, true, x, y);
		if (i >= 0)
			Say(m_choices[i]);
	}

	public void Update()
	{
		if (m_dialog == null || (G.m_game.m_menu.IsActive() && G.m_game.m_menu.m_dialogPause))
			return;
		if (m_speaker == null)
		{
			if (m_choices.Count > 0)
				m_hover = MessageBox.HitRow(m_choices.Count, true, G.m_game.m_pointerViewX, G.m_game.m_pointerViewY);
			return;
		}
		if (m_speaker.SceneObj_IsReducingRot())
			return;
		if (m_paragraph < m_paragraphs)
		{
			m_paragraph = m_speaker.StartRotReduction(m_sentence, m_paragraph) + 1;
			return;
		}
		m_speaker = null;
		Next(m_sentence);
	}

	public void Draw()
	{
		if (m_dialog == null || m_speaker != null || m_choices.Count == 0)
			return;
		string[] rows = new string[m_choices.Count];
		for (int i = 0; i < rows.Length; i++)
			rows[i] = m_choices[i].m_term.GetFirstParagraph();
		MessageBox.DrawRows(rows, null, m_hover, true, 0);
	}
}
