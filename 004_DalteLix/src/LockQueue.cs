/*
 * Reference-counted lock: each distinct subscriber holds the lock until it unsubscribes, and
 * onLockState fires with the new state after every real change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LockQueue
{
	public Action<bool> onLockState;
	List<object> lockers = new List<object>();

	public void sub(object locker)
	{
		if (!lockers.Contains(locker))
		{
			lockers.Add(locker);
			onLockState?.Invoke(isLocking());
		}
	}

	public void unsub(object locker)
	{
		if (lockers.Contains(locker))
		{
			lockers.Remove(locker);
			onLockState?.Invoke(isLocking());
		}
	}

	public bool isLocking()
	{
		return lockers.Count > 0;
	}

	/// <summary>
	/// Empties the list without invoking onLockState.
	/// </summary>
	public void clear()
	{
		lockers.Clear();
	}
}
