/*
 * Static input helpers that pass button and stick queries for a player number to JoystickManager.
 */
using UnityEngine;

public class Controls {


    /// <summary>
    /// True on the frame of the press or while the button is held.
    /// </summary>
    public static bool ButtonAtAll(string s, int pnum)
    {
        return ButtonDown(s, pnum) || ButtonHold(s, pnum);
    }

    public static bool ButtonDown(string s, int pnum)
    {
        return JoystickManager.ButtonDown(s, pnum);
    }

    public static bool ButtonDownAny(string s)
    {
        // Checks players 1 to 4 only.
        return ButtonDown(s, 1) || ButtonDown(s, 2) || ButtonDown(s, 3) || ButtonDown(s, 4);
    }

    public static bool ButtonHold(string s, int pnum)
    {
        return JoystickManager.ButtonHold(s, pnum);
    }

    public static bool ButtonUp(string s, int pnum)
    {
        return JoystickManager.ButtonUp(s, pnum);
    }

    public static Vector2 LStick(int pnum)
    {
        // Joins the two axis readings for one player into a single stick vector.
        return new Vector2(JoystickManager.Axis("L_X", pnum), JoystickManager.Axis("L_Y", pnum));
    }
    public static Vector2 RStick(int pnum)
    {
        return new Vector2(JoystickManager.Axis("R_X", pnum), JoystickManager.Axis("R_Y", pnum));
    }
}
