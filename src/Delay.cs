using System.Runtime.CompilerServices;
using UnityEngine;

public class Delay
{
	public const int EVENT = 1;

	public const int GOAL = 2;

	public int _20;

	public float _19;

	public float _357;

	public string _358;

	public int _599 = -1;

	public int _600 = -1;

	/// <summary>
	/// Only type, duration and name are set here; the two int fields keep their -1 defaults.
	/// </summary>
	public Delay(int type, float duration, string name)
	{
		this._20 = type;
		this._19 = duration;
		this._358 = name;
	}
}
