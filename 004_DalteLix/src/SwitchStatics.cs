/*
 * Reports which Switch controller kind is in use. Both detection helpers return false here, so
 * IsSwitchJoys and IsSwitchPro are always false.
 */
using UnityEngine;
using UnityEngine.InputSystem;
public class SwitchStatics
{
    private static bool IsAnyProControllerConnected()
    {
        return false;
    }
    private static bool IsAnyJoyConConnected()
    {
        return false;
    }
    public static bool IsSwitchJoys
    {
        get {
            // A Pro controller takes precedence, so Joy-Cons count only when no Pro controller is
            // connected.
            if (IsAnyProControllerConnected()) {
                return false;
            }
            return IsAnyJoyConConnected();
        }
    }
    public static bool IsSwitchPro
    {
        get { return IsAnyProControllerConnected(); }
    }
}
