// Scripted input for the example: lines "frame N click X Y", "right X Y", "move X Y", "key NAME",
// "touch PHASE X Y [PHASE X Y...]", with window pixels from the top left; a press lasts one frame.
using System;
using System.Collections.Generic;
using UnityEngine;

class InputScript
{
	List<string[]> m_lines = new List<string[]>();
	List<string> m_keys = new List<string>();

	public InputScript(params string[] lines)
	{
		foreach (string line in lines)
		{
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length >= 3 && w[0] == "frame")
				m_lines.Add(w);
		}
	}

	// Releases last frame's presses, then sets this frame's; y is turned to Unity's bottom-left origin.
	public void Apply(int frame)
	{
		Input.SetMouseButton(0, false);
		Input.SetMouseButton(1, false);
		Input.SetTouches();
		foreach (string key in m_keys)
			Input.SetKey(key, false);
		m_keys.Clear();
		foreach (string[] w in m_lines)
		{
			if (int.Parse(w[1]) != frame)
				continue;
			if (w[2] == "key")
			{
				Input.SetKey(w[3], true);
				m_keys.Add(w[3]);
			}
			else if (w[2] == "touch")
			{
				List<Touch> touches = new List<Touch>();
				for (int i = 3; i + 2 < w.Length; i += 3)
					touches.Add(new Touch { phase = Enum.Parse<TouchPhase>(w[i], true), position = new Vector2(float.Parse(w[i + 1]), Screen.height - float.Parse(w[i + 2])) });
				Input.SetTouches(touches.ToArray());
			}
			else
			{
				Input.SetMousePosition(float.Parse(w[3]), Screen.height - float.Parse(w[4]));
				if (w[2] != "move")
					Input.SetMouseButton(w[2] == "right" ? 1 : 0, true);
			}
		}
	}
}
