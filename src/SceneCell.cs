using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SceneCell
{
	public SceneObj _523;

	public int _601;

	public int _74;

	public bool _602;

	public bool _603;

	public List<int> _604;

	public string _605;

	public string _358;

	public string _607;

	public float _608;

	public float _609;

	public string _610;

	public int _611;

	public string _612;

	public sbyte _613;

	public string _614;

	public int _615;

	public string _616;

	public sbyte _617;

	public string _618;

	public int _619;

	public string _620;

	public sbyte _621;

	public string _622;

	public string _623;

	public int _624;

	public string _625;

	public sbyte _626;

	public string _627;

	public string _628;

	public int _629;

	public string _630;

	public sbyte _631;

	public string _632;

	public int _633;

	public string _634;

	public sbyte _635;

	public int __446()
	{
		// Scales a cell index by 16 and adds half of it, e.g. index 3 gives 56.
		return this._601 * 16 + 8;
	}

	public int __447()
	{
		return this._74 * 16 + 8;
	}

	public bool __448()
	{
		return this._610.Length > 0 || this._614.Length > 0 || this._618.Length > 0 || (this._622.Length > 0 && this._623.Length > 0) || (this._627.Length > 0 && this._628.Length > 0) || this._632.Length > 0;
	}

	public bool[] _606 = new bool[8];
}
