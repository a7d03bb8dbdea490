namespace TelvaBex.KataKoto
{
    /// <summary>
    /// 難易度; the names are shown and sent as they are, and Num means none.
    /// </summary>
    public enum ChallengeLevel
    {
        EASY,
        NORMAL,
        HARD,
        Num,
    }
}
