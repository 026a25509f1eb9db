using UnityEngine;

/// <summary>
/// Behaves exactly like MeldalinNpcDialogs. Only the type differs.
/// </summary>
public class MeldalinNpcReminderDialogs : MeldalinNpcDialogs
{
}
