/*
 * Maps logical gamepad buttons and axes onto Unity input. Most buttons are looked up in a key-code
 * table indexed by the enum value. Button7 and Button8 instead read the LT and RT axes, because
 * triggers report as axes.
 */
using UnityEngine;

public class GamepadHelper
{
    public enum GamePadButton
    {
        Button1 = 0,
        Button2 = 1,
        Button3 = 2,
        Button4 = 3,
        Button5 = 4,
        Button6 = 5,
        Button7 = 6,
        Button8 = 7,
        Button9 = 8,
        Button10 = 9,
        MAX
    }

    public enum AxisName
    {
        LeftRight = 0,
        UpDown = 1,
        StickH = 2,
		StickV = 3,
    }

    /// <summary>
    /// Indexed by GamePadButton's value; for example Button3, value 2, reads the third entry.
    /// </summary>
    public static KeyCode[] _mapKey = new KeyCode[]{
        KeyCode.JoystickButton4,
        KeyCode.JoystickButton1,
        KeyCode.JoystickButton0,
        KeyCode.JoystickButton3,
        KeyCode.JoystickButton6,
        KeyCode.JoystickButton7,
        KeyCode.JoystickButton13,
        KeyCode.JoystickButton14,
        KeyCode.JoystickButton10,
        KeyCode.JoystickButton11
    };

    /// <summary>
    /// Real time of the last reported trigger press, used to limit how fast a held trigger repeats.
    /// </summary>
    static public float btn7_lastPressTime = 0.0f;
    static public float btn8_lastPressTime = 0.0f;

    /// <summary>
    /// Any value not listed returns a placeholder name instead of throwing.
    /// </summary>
    static public string GetAsixName( AxisName name )
    {
        switch (name)
        {
            case AxisName.LeftRight:
                return "Horizontal";
            case AxisName.UpDown:
                return "Vertical";
			case AxisName.StickH	:
				return "5th Axis";
			case AxisName.StickV	:
				return "6th Axis";
            default:
                return "Error_Unkown";
        }
    }
    static public bool GetKeyDown(GamePadButton button)
    {
        if (button == GamePadButton.Button7 )
        {
            // A held trigger counts as a new press at most once per 0.15 seconds. For example,
            // held from t=1.0 it reports at 1.0, then at the first frame after 1.15.
            if (Input.GetAxis("LT") != 0.0f && Time.realtimeSinceStartup - btn7_lastPressTime > 0.15f)
            {
                btn7_lastPressTime = Time.realtimeSinceStartup;
                return true;
            }
            else
                return false;
        }

        if (button == GamePadButton.Button8 )
        {
            if (Input.GetAxis("RT") != 0.0f && Time.realtimeSinceStartup - btn8_lastPressTime > 0.15f)
            {
                btn8_lastPressTime = Time.realtimeSinceStartup;
                return true;
            }
            else
                return false;
        }

        if (Input.GetKeyDown(_mapKey[(int)button]))
            return true;

        return false;
    }

    static public bool GetKeyUp(GamePadButton button)
    {
        // For triggers this reports the resting level, not an edge, so it is true on every frame
        // the trigger reads zero.
        if (button == GamePadButton.Button7)
        {
            if (Input.GetAxis("LT") != 0.0f)
                return false;
            else
                return true;
        }

        if (button == GamePadButton.Button8)
        {
            if (Input.GetAxis("RT") != 0.0f)
                return false;
            else
                return true;
        }

        if (Input.GetKeyUp(_mapKey[(int)button]))
            return true;

        return false;
    }
    static public float GetAxisH()
    {
        return Input.GetAxis("Horizontal");
    }
    static public float GetAxisV()
    {
        return Input.GetAxis("Vertical");
    }
}
