namespace Utilities
{
    /// <summary>
    /// Menu comes first, so it is the default value.
    /// </summary>
    public enum GameState
    {
        Menu,
        Game,
        GameOver
    }
}
