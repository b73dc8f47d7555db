namespace Utilities
{
    /// <summary>
    /// Filled by EventsManager.WaitForEvents with the event that ended the wait.
    /// </summary>
    public class UIEventData
    {
        public UIEventType EventType { get; set; }
    }
}
