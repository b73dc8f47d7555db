/*
 * Provides a recording interface whose queries all return false and whose start, stop and preview
 * methods do nothing, so callers always see recording as unavailable.
 */
namespace GlobalManagers
{
    public static class ReplayKitManager
    {
        public static bool IsAvailable
        {
            get { return false; }
        }
        
        public static bool IsRecording
        {
            get { return false; }
        }

        public static bool IsRecordingAvailable
        {
            get { return false; }
        }
        
        public static void StartRecording()
        {
        }
        
        public static void StopRecording()
        {
        }
        
        public static void Preview()
        {
        }

    }
}
