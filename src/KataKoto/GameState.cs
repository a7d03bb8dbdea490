namespace TelvaBex.KataKoto
{
    /// <summary>
    /// ゲームの進行状態; None is the state before the first Start and no handler acts on it.
    /// </summary>
    public enum GameState
    {
        None,
        Start,
        Play,
        End,
        Reset,
        Pause,
    }
}
