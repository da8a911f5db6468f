public class WheelManager : BonusGamePopup
{
    static WheelManager _ins;
    public static WheelManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<WheelManager>();
            }
            return _ins;
        }
    }
}
