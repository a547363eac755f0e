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
		if (g == null || g.m_inputManager == null)
			return;
		g.m_speed = System.Math.Min(Time.deltaTime, 0.1f);
		g.m_time += g.m_speed;
		if (Screen.width != G.m_rcWindow.width || Screen.height != G.m_rcWindow.height)
		{
			G.m_rcWindow = new Rectangle(0, 0, Screen.width, Screen.height);
			G.Layout();
			g.m_cinematicPlayer.UpdateRect();
		}
		g.m_inputManager.Update();
		g.UpdateFade();
		if (g.m_shakeTime < g.m_shakeDuration)
			g.m_shakeTime += g.m_speed;
		if (g.m_cinematicPlayer.IsActive())
			g.m_cinematicPlayer.Update();
		else
		{
			Scene scene = g.GetScene();
			if (scene != null)
				scene.Update();
			g.m_menuDialog.Update();
			g.m_menu.Update();
			MessageBox.Instance.Update();
		}
		g.m_scenario.Process();
		if (g.m_saveRequested)
		{
			g.m_saveRequested = false;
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
		if (g == null || g.m_inputManager == null)
			return;
		G.m_graphics.ResetMatrix();
		G.SetRenderTarget(G.GetTransfer(false));
		G.ClearBlack();
		Scene scene = g.GetScene();
		if (g.m_cinematicPlayer.IsActive())
			g.m_cinematicPlayer.Draw();
		else if (scene != null)
		{
			scene.Draw();
			foreach (SceneObj so in scene.m_objs)
				so.PaintText();
			scene.m_sceneObjDark.PaintText();
			if (g.GetPlayer() != null)
				g.GetPlayer().Draw();
			g.DrawSlots();
			g.m_menuDialog.Draw();
		}
		g.m_menu.Draw();
		MessageBox.Instance.Draw();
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
