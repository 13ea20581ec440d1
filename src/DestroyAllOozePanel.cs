/// <summary>
/// The goal panel of DestroyAllOoze: how many are left on the board.
/// </summary>
public class DestroyAllOozePanel : TargetItem
{
    public override void SetNewCount()
    {
        newCount = The.gameLogic.oozeCount;
    }
}
