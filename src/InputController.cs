/// <summary>
/// Input devices as an input mapping's Device numbers them.
/// </summary>
public static class InputController
{
    /// <summary>
    /// Compared with ElvizoInputMapping.Device: -1 is mouse and keyboard; gamepads are 0 to 3.
    /// </summary>
    public enum InputDevice
    {
        MouseKeyboard = -1,
    }
}
