/// <summary>
/// Gold pack choices, numbered upward by one from Pack25 at 0.
/// </summary>
public enum GoldPack
{
    Pack25 = 0,
    Pack50,
    Pack100,
    Pack200,
    Pack500,
    Pack1000,
}
