/// <summary>
/// The goal panel of DestroyAllJelly: how many are left on the board.
/// </summary>
public class DestroyAllJellyPanel : TargetItem
{
    public override void SetNewCount()
    {
        newCount = The.gameLogic.jellyCount;
    }
}
