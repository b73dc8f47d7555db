namespace Utilities
{
    public enum UIEventType
    {
        CollectEarnings,
        CollectDoubleEarnings,
        SkipCurrentRankInfo,
        SkipNewRankInfo
    }
}
