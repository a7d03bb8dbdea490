namespace TelvaBex.KataKoto
{
    /// <summary>
    /// サバイバルモードの星; each value is its bit position in the flagments.
    /// </summary>
    public enum SurvivalAchievementOrder
    {
        ClearFirstBorder,
        ClearSecondBorder,
        ClearAll,
    }
}
