using UnityEngine;

/// <summary>
/// The frame driver the Unity scene holds: once the game has begun (G.Done), each frame updates
/// it in a fixed order, and its render callback draws it.
/// </summary>
public class GameBehavior : MonoBehaviour
{
	void Update()
	{
		Game g = G.m_game;
		if (g == null || g._149 == null)
			return;
		g.m_speed = System.Math.Min(Time.deltaTime, 0.1f);
		g._26 += g.m_speed;
		if (Screen.width != G.m_rcWindow.width || Screen.height != G.m_rcWindow.height)
		{
			G.m_rcWindow = new Rectangle(0, 0, Screen.width, Screen.height);
			G.Layout();
			g._287.UpdateRect();
		}
		g._149.__43();
		g.UpdateFade();
		if (g._330 < g._327)
			g._330 += g.m_speed;
		if (g._287.IsActive())
			g._287.Update();
		else
		{
			Scene scene = g.__249();
			if (scene != null)
				scene.Update();
			g._286.Update();
			g._285.Update();
			MessageBox._467.Update();
		}
		g._268.Process();
		if (g._353)
		{
			g._353 = false;
			g.Save(0);
		}
		if (g.m_loadDoc != null)
		{
			g.Load(g.m_loadDoc);
			g.m_loadDoc = null;
		}
		g.UpdateMusic();
	}

	void OnRenderObject()
	{
		Game g = G.m_game;
		if (g == null || g._149 == null)
			return;
		G.m_graphics.ResetMatrix();
		G.SetRenderTarget(G.GetTransfer(false));
		G.ClearBlack();
		Scene scene = g.__249();
		if (g._287.IsActive())
			g._287.Draw();
		else if (scene != null)
		{
			scene.Draw();
			foreach (SceneObj so in scene.m_objs)
				so.PaintText();
			scene.m_sceneObjDark.PaintText();
			if (g.__250() != null)
				g.__250().__44();
			g.DrawSlots();
			g._286.Draw();
		}
		g._285.Draw();
		MessageBox._467.Draw();
		g.DrawTop();
		// The shake moves the whole picture within the window while it is drawn there.
		Rectangle client = G.m_rcClient;
		Point shake = g.ShakeOffset();
		G.m_rcClient.x += shake.x;
		G.m_rcClient.y += shake.y;
		G.m_graphics.DrawClient();
		G.m_rcClient = client;
	}
}
