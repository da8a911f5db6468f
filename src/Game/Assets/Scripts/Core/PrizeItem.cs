/// <summary>
/// Serializable record describing one prize: id, type, amount, car and percent.
/// </summary>
[System.Serializable]
public class PrizeItem
{
    public int id;
    public PrizeTypes prizeType;
    public int prize;
    public string car;
    public int percent;
}
