namespace Utilities
{
    /// <summary>
    /// The mode buttons pass these values as ints: 0 is Leveling, 1 is Infinite.
    /// </summary>
    public enum GameMode
    {
        Leveling,
        Infinite
    }
}
