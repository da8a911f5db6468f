public class WordManager : BonusGamePopup
{
    static WordManager _ins;
    public static WordManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<WordManager>();
            }
            return _ins;
        }
    }
}
