/// <summary>
/// What the progress says of a level.
/// </summary>
public static class ProgressLogic
{
    private static Progress Progress
    {
        get { return The.progress as Progress; }
    }

    public static bool IsLevelCompleted(LevelConfigAbstract level)
    {
        return Progress != null && Progress.bestScores.ContainsKey(Progress.LevelKey(level.Campaign, level.Index));
    }

    /// <summary>
    /// Keeps the best score.
    /// </summary>
    public static void SetLevelCompleted(Campaign campaign, int index, int score)
    {
        var key = Progress.LevelKey(campaign, index);
        int best;
        if (!Progress.bestScores.TryGetValue(key, out best) || score > best)
            Progress.bestScores[key] = score;
    }

    /// <summary>
    /// No star before completion, then one, and one more for each star factor of the target score
    /// that the best score reaches.
    /// </summary>
    public static int GetStars(LevelConfigAbstract level)
    {
        int best;
        if (Progress == null || !Progress.bestScores.TryGetValue(Progress.LevelKey(level.Campaign, level.Index), out best))
            return 0;
        int stars = 1;
        if (best >= level.TargetScore * level.secondStarKoef)
            stars++;
        if (best >= level.TargetScore * level.thirdStarKoef)
            stars++;
        return stars;
    }
}
