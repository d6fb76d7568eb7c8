/// <summary>
/// A movement strategy's CameraMode (an int): 0 turns the camera in 45 degree steps by key, 1
/// turns it with the mouse (PlayerMovement treats 0 as the stepped mode; the tutorial trigger and
/// the "autocamturn" option use 1 for mouse turning).
/// </summary>
public enum CameraModeDefine
{
    Rotated4Way = 0,
    MouseTurn = 1,
}
