public class SpotPath
{
    public Spot[] _703;

    public int _5;

    public float _704;

    public float _705;

    public bool _706;
    public int _707;

    public int _708;

    /// <summary>
    /// Resets progress to the first spot and keeps the loop count; Stop uses -1 for it.
    /// </summary>
    public void Start(int loop)
    {
        _5 = 0;
        _705 = 0f;
        _706 = false;
        _707 = loop;
        _708 = 0;
    }

    public void Stop()
    {
        _5 = 0;
        _705 = 0f;
        _706 = false;
        _707 = -1;
        _708 = 0;
    }
    public void Pause()
    {
        _706 = true;
    }

    public void __485()
    {
        _706 = false;
    }

    /// <summary>
    /// Only a _705 of exactly -1 is reset to zero.
    /// </summary>
    public void __486()
    {
        if (_705 == -1f)
        {
            _705 = 0f;
        }
    }
}
