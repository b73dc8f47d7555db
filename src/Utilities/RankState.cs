namespace Utilities
{
    public enum RankState
    {
        Locked,
        Unlocked,
        Selected
    }
}
