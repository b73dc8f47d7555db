namespace Utilities
{
    public enum RewardState
    {
        Claimed,
        Claimable,
        Upcoming
    }
}
