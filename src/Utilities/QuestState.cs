namespace Utilities
{
    public enum QuestState
    {
        Completed,
        Current,
        Upcoming
    }
}
