/// <summary>
/// The goal panel of DestroyAllChocolate: how many are left on the board.
/// </summary>
public class DestroyAllChocolatePanel : TargetItem
{
    public override void SetNewCount()
    {
        newCount = The.gameLogic.chocolateCount;
    }
}
