/// <summary>
/// The reason for a wealth change; Wealth.Add only writes it to the log.
/// </summary>
public enum TransactionType
{
    Cheats,
    SpendLife,
    Purchase,
    Reward,
}
