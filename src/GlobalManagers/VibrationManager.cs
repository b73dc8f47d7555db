namespace GlobalManagers
{
    /// <summary>
    /// The vibration setting; it is not saved.
    /// </summary>
    public static class VibrationManager
    {
        public static bool CanVibrate { get; set; } = true;
    }
}
