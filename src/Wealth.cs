using UnityEngine;

/// <summary>
/// The player's rubies and lives, kept in The.progress.
/// </summary>
public static class Wealth
{
    private static Progress Progress
    {
        get { return The.progress as Progress; }
    }

    public static int Get(WealthType type)
    {
        if (Progress == null)
            return 0;
        return type == WealthType.RUBIES ? Progress.rubies : Progress.lives;
    }

    public static void Add(WealthType type, int amount, TransactionType transactionType)
    {
        if (Progress == null)
            return;
        if (type == WealthType.RUBIES)
            Progress.rubies += amount;
        else
            Progress.lives += amount;
        Debug.Log(transactionType + ": " + type + " " + amount.ToString("+0;-0") + " = " + Get(type));
    }

    public static void Consume(WealthType type, int amount, TransactionType transactionType)
    {
        Add(type, -amount, transactionType);
    }

    /// <summary>
    /// Unlimited lives are bought in the store, and the store's stand-in answers unpaid.
    /// </summary>
    public static bool HasUnlimitedLives()
    {
        return false;
    }
}
