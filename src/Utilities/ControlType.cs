namespace Utilities
{
    public enum ControlType
    {
        Joystick,
        Buttons
    }
}
