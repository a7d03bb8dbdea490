namespace TelvaBex.KataKoto
{
    /// <summary>
    /// ゲームモード
    /// </summary>
    public enum GameMode
    {
        Challenge,
        Survival,
    }
}
