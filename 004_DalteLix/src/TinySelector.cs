/*
 * Singleton that routes pad input from TiniesInput to whatever is selected, and keeps the
 * selection queues. Joystick, trigger, button and d-pad events are dropped while the Buzz instance
 * is locking. Otherwise each event is recorded in the raw gamepad state and offered to the absorb
 * queue; only when no absorb takes it is it recorded in the controllable state and passed to the
 * controllables. The current selection is the last queued absorb, or else the last controllable.
 * Changing the selection first releases the left stick and the south button, so a held input does
 * not stay pressed on the new target.
 */
using ab.fests.gargantuan.action;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class TinySelector : TiniesObject
{
	/// <summary>
	/// Set by the first instance to build; that instance survives scene loads, and later ones
	/// remove themselves.
	/// </summary>
	public static TinySelector instance;

	/// <summary>
	/// raised with the new selection when something is queued.
	///
	/// this manages input : pad input goes to the queued absorbs first, then to the controllables.
	///
	/// Menus have their own selection and are not handled by this class.
	/// </summary>
	public System.Action<ISelectable> onSelectionChanged;
	protected override bool isVerbose()
	{
		return base.isVerbose() || Terbosity.IsToggled(TerbositySection.interactor);
	}

	static bool isInputDisabled()
	{
		return fwp.buzz.Buzz.instance.isLocking();
	}

	public TinySelectorSub<ISelectableAbsorb> Absorbs => absorbs;
	public TinySelectorSub<ISelectableControllable> Controllables => controllables;

	protected override void build()
	{
		base.build();

		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(instance.gameObject);
		}
		else
		{
			// Only this component is destroyed; its GameObject stays in the scene.
			Destroy(this);
		}
	}
	protected override void setupInternal()
	{
		base.setupInternal();

		// The same handlers are unsubscribed in onDestroy; both lists must stay in step.
		TiniesInput.subJoysticks(true, onJoystick, onJoystickRelease);
		TiniesInput.subTriggers(true, onTrigger);
		TiniesInput.subButtons(true, onButton);
		TiniesInput.subDPad(true, onDPad);
	}

	protected override void onDestroy()
	{
		base.onDestroy();
		TiniesInput.subJoysticks(false, onJoystick, onJoystickRelease);
		TiniesInput.subTriggers(false, onTrigger);
		TiniesInput.subButtons(false, onButton);
		TiniesInput.subDPad(false, onDPad);
	}

	public void deselectTinies()
	{
		// The release goes out before the controllables are deselected, so they still receive it.
		// The joystick snapshots are then zeroed directly, which also covers a locked input where
		// the release was dropped.
		bubbleNeutral();
		controllables.deselectAll();
		forceNeutral();
	}

	public InputControllerState getControls()
	{
		return gamepadControllable;
	}

	/// <summary>
	/// does not filter absorbs or disabled controllables
	/// </summary>
	/// <returns></returns>
	public InputControllerState getRawControls()
	{
		return gamepad;
	}

	/// <summary>
	/// gamepad records every input that passes the lock; gamepadControllable records only inputs
	/// that no absorb consumed, and that is what getControls returns.
	/// </summary>
	InputControllerState gamepad = new InputControllerState();
	InputControllerState gamepadControllable = new InputControllerState();

	TinySelectorSub<ISelectableAbsorb> absorbs = new();
	TinySelectorSub<ISelectableControllable> controllables = new();
	public bool isControllingAnyTiny()
	{
		return getCurrentTiny() != null;
	}

	public bool setControllableSelection(ISelectableControllable next)
	{
		if (next == null)
		{
			Debug.LogWarning("no next returned");
			return false;
		}

		// The current selection prefers the last absorb. While an absorb is queued, a controllable
		// never matches it, so the controllables are deselected and this one is queued again.
		if (!isCurrentSelection(next))
		{
			deselectTinies();
			// No release here: deselectTinies already sent it.
			queueSelection(next, false);
		}

		return true;
	}

	public void queueSelection(ISelectable target, bool forceInputRelease = true)
	{
		if (target == null)
		{
			Debug.LogError("don't use queue for clearing, use deselect");
			return;
		}

		if (forceInputRelease)
			bubbleNeutral();

		// Absorb is tested first, so an object that is both kinds is queued only as an absorb; any
		// other type throws.
		if (target is ISelectableAbsorb absorb)
		{
			absorbs.queueSelection(absorb);
			onSelectionChanged?.Invoke(absorb);
		}
		else if (target is ISelectableControllable controls)
		{
			controllables.queueSelection(controls);
			onSelectionChanged?.Invoke(controls);
		}
		else
			throw new System.NotImplementedException($"could not queue object : {target} = unsupported type");
	}
	public void unqueueSelection(ISelectable target)
	{
		if (target == null)
		{
			Debug.LogWarning("nothing given to unqeue ??");
			return;
		}

		// Not an else: an object implementing both interfaces is removed from both queues.
		if (target is ISelectableAbsorb absorb)
			absorbs.unqueueSelection(absorb);
		if (target is ISelectableControllable control)
			controllables.unqueueSelection(control);
	}

	public void unqueueActiveTiny()
	{
		var tinyCurrent = getCurrentTiny();
		if (tinyCurrent != null)
			unqueueSelection(tinyCurrent);
	}

	/// <summary> force input release : useful when the selection changes, the player might hold a pressed button ! </summary>
	public void bubbleNeutral()
	{
		// Goes through the normal handlers, so the release is dropped while input is locked, and
		// is consumed by an absorb if one takes it.
		onJoystickRelease(InputJoystickSide.LEFT);
		onButton(InputButtons.PAD_SOUTH, false);
	}

	void forceNeutral()
	{
		gamepad.resetJoysticks();
		gamepadControllable.resetJoysticks();
	}

	/// <summary> extracts the first queued controllable of type T </summary>
	/// <typeparam name="T"></typeparam>
	/// <returns></returns>
	public T getFromControllablesQueue<T>() where T : class, ISelectable
	{
		return controllables.extractFromQueue<T>();
	}

	public bool HasControlledSelection => getCurrentControllable() != null;
	public bool HasTinySelection => controllables.HasSomething;

	public bool HasSelection<T>() where T : ISelectable
	{
		if (controllables.has<T>())
			return true;
		if (absorbs.has<T>())
			return true;
		return false;
	}

	public ISelectable getCurrentSelection()
	{
		var selected = absorbs.getLast();
		if (selected != null)
		{
			return selected;
		}

		return controllables.getLast();
	}

	public BrainCritterTiny getCurrentTiny()
	{
		if (!HasTinySelection)
			return null;
		// Null when the last controllable is not a BrainCritterTiny, even if one sits earlier in
		// the queue.
		return controllables.getLast() as BrainCritterTiny;
	}

	/// <summary> to only test for one, use HasControlledSelection</summary>
	/// <returns></returns>
	public ISelectableControllable getCurrentControllable()
	{
		return controllables.getLast() as ISelectableControllable;
	}

	public bool isCurrentSelection(ISelectable select)
	{
		if (select == null)
			return false;
		return getCurrentSelection() == select;
	}

	public bool isCurrentControllable(ISelectableControllable select)
	{
		if (select == null)
			return false;
		// Checks membership anywhere in the queue, unlike isCurrentSelection, which compares only
		// the current one.
		return controllables.Has(select);
	}

	void onJoystickRelease(InputJoystickSide side)
	{
		// A release is a zero vector, so it follows the same lock and absorb path as any stick
		// move.
		onJoystick(side, Vector2.zero);
	}

	void onJoystick(InputJoystickSide side, Vector2 value)
	{
		if (isInputDisabled())
			return;

		// Recorded before the absorb check, so the raw state sees input even when an absorb
		// consumes it. For example, a stick push taken by an absorb updates gamepad but leaves
		// gamepadControllable at its previous value.
		gamepad.mimic(side, value);

		if(absorbs.onJoystick(side, value))
			return;

		gamepadControllable.mimic(side, value);
		controllables.onJoystick(side, value);
	}
	void onTrigger(InputTriggers side, float value)
	{
		if (isInputDisabled())
			return;

		gamepad.mimic(side, value);

		if (absorbs.onTrigger(side, value))
			return;

		gamepadControllable.mimic(side, value);
		controllables.onTrigger(side, value);
	}
	void onButton(InputButtons type, bool status)
	{
		if (isInputDisabled())
			return;

		gamepad.mimic(type, status);

		if (absorbs.onButton(type, status))
			return;

		gamepadControllable.mimic(type, status);
		controllables.onButton(type, status);
	}
	void onDPad(InputDPad type, bool status)
	{
		if (isInputDisabled())
			return;

		gamepad.mimic(type, status);

		if (absorbs.onDPad(type, status))
			return;

		gamepadControllable.mimic(type, status);
		controllables.onDPad(type, status);
	}

	public List<ISelectable> debug_getQueue()
	{
		var list = new List<ISelectable>();

		list.AddRange(absorbs.queue);

		list.AddRange(controllables.queue);

		return list;
	}
	public override string stringify()
	{
		var txt = base.stringify();

		var selected = getCurrentSelection();

		if (selected == null)
			txt += $"\n current selection:-none-";
		else
			txt += "\nselection.current:" + selected;

		txt += "\n selection.controllable:" + getCurrentControllable();
		txt += "\n selection.tiny:" + getCurrentTiny();
		
		if (selected is MonoBehaviour mono)
		{
			txt += $"\n [MONO] {mono.GetType()}:{mono.name}";
		}

		txt += "\n" + absorbs.stringify();
		txt += "\n" + controllables.stringify();
		
		return txt;
	}

	protected override string getStampColorHex()
	{
		return "f80ee6";
	}

	/// <summary>
	/// finds any MonoBehaviour in the scene that is a T. slow : cache the result
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <returns></returns>
	public static T fetchAnySelectable<T>() where T : ISelectable
	{
		var items = FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None);

		foreach (var component in items)
		{
			if (component is ISelectable selectable)
			{
				if (selectable is T sub)
				{
					return sub;
				}
			}
		}

		return default;
	}

	protected override string nameofColoredTextStamp()
	{
		return "Selector";
	}
}
