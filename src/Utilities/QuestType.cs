namespace Utilities
{
    /// <summary>
    /// The event a quest counts.
    /// </summary>
    public enum QuestType
    {
        Dollars,
        Canisters,
        Magnets,
        DriftPoints,
        Donuts
    }
}
