// Stand-in for the iOSHapticFeedback plug-in (a device's haptic engine): Trigger prints the type.
using UnityEngine;

public class iOSHapticFeedback
{
    public enum iOSFeedbackType
    {
        SelectionChange,
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success,
        Warning,
        Failure,
    }

    private static iOSHapticFeedback instance;

    public static iOSHapticFeedback Instance => instance ?? (instance = new iOSHapticFeedback());

    public void Trigger(iOSFeedbackType feedbackType) => Debug.Log("[haptic] " + feedbackType);
}
