using UnityEngine;

/// <summary>
/// Who holds the player's input off while an interaction plays (null: nobody).
/// </summary>
public static class noInput
{
    public static Object noInputLocker;

    public static void unlock()
    {
        noInputLocker = null;
    }
}
