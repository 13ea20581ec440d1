/// <summary>
/// The part of a level the editor shows.
/// </summary>
public class Section
{
    public int numberOfRows;
}
