/*
 * Keeps a door's rectangle: Update copies the stored position and size into m_rc and converts it
 * with the scene's NToO, always passing true. Reset clears the title's m_sub.
 */
using UnityEngine;

public class SceneDoor
{
	public Scene m_scene;

	public int m_id;

	public string m_name;

	public int m_x;

	public int m_y;

	public int m_width;

	public int m_height;

	public Term m_title;

	public Rectangle m_rc;

	public void Reset()
	{
		this.m_title.m_sub = 0;
	}

	public void Update()
	{
		this.m_rc.x = this.m_x;
		this.m_rc.y = this.m_y;
		this.m_rc.width = this.m_width;
		this.m_rc.height = this.m_height;
		this.m_scene.NToO(ref this.m_rc, true);
	}
}
