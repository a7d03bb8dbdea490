namespace TelvaBex.KataKoto
{
    /// <summary>
    /// チャレンジモードの星; each value is its bit position in the flagments.
    /// </summary>
    public enum ChallengeAchievementOrder
    {
        Clear,
        Score,
        Combo,
    }
}
