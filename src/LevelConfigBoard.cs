/// <summary>
/// A level laid out as a board of cells.
/// </summary>
public abstract class LevelConfigBoard : LevelConfigAbstract
{
    /// <summary>
    /// The cell that pads a board: available, empty.
    /// </summary>
    protected CellConfig GetDefaultCell()
    {
        return new CellConfig();
    }
}
