using System.Runtime.CompilerServices;
using UnityEngine;

public class SceneDoor
{
	public Scene _636;

	public int _37;

	public string _358;

	public int _369;

	public int _370;

	public int _14;

	public int _15;

	public Term _486;

	public Rectangle _21;

	public void Reset()
	{
		this._486.m_sub = 0;
	}

	public void Update()
	{
		this._21.x = this._369;
		this._21.y = this._370;
		this._21.width = this._14;
		this._21.height = this._15;
		this._636.NToO(ref this._21, true);
	}
}
