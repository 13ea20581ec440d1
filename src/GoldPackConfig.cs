/// <summary>
/// A pack of gold and its price in rubies.
/// </summary>
public class GoldPackConfig
{
    public GoldPack Pack;
    public int Gold;
    public int Ruby;
}
