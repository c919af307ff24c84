// Stand-in for the EasyTouch plug-in: the virtual joystick's events. The example host moves the
// stick with Move, as a finger on the touch screen would.
using UnityEngine;

public class MovingJoystick
{
    public string joystickName;
    public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour
{
    public delegate void JoystickMoveHandler(MovingJoystick move);
    public delegate void JoystickMoveEndHandler(MovingJoystick move);
    public static event JoystickMoveHandler On_JoystickMove;
    public static event JoystickMoveEndHandler On_JoystickMoveEnd;
    public float StabSpeedY;

    // A non-zero axis (kept inside the unit circle) moves the stick, (0, 0) releases it; an
    // inactive joystick ignores the finger.
    public void Move(Vector2 axis)
    {
        if (!gameObject.activeInHierarchy) return;
        if (axis.magnitude > 1) axis = axis * (1 / axis.magnitude);
        var move = new MovingJoystick { joystickName = name, joystickAxis = axis };
        if (axis.x == 0 && axis.y == 0) { if (On_JoystickMoveEnd != null) On_JoystickMoveEnd(move); }
        else if (On_JoystickMove != null) On_JoystickMove(move);
    }
}

public class EasyButton : MonoBehaviour
{
    public delegate void ButtonUpHandler(string buttonName);
#pragma warning disable 67 // raised by the touch screen, which the headless host does not have
    public static event ButtonUpHandler On_ButtonUp;
#pragma warning restore 67
}
