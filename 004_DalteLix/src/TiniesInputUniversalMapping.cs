/*
 * Builds one action map named "critter" whose actions take their names from the fields holding
 * them. Every action is a Button except joyLeft, which is a Value for the stick. No bindings are
 * added and the map is not enabled here. Each mapping instance creates its own map and actions.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The input actions of the game, one map for the critters; the keyboard bindings are added by
/// the Rebinder.
/// </summary>
public class TiniesInputUniversalMapping
{
    public readonly CritterActions Critter = new CritterActions(new InputActionMap("critter"));

    public class CritterActions
    {
        public readonly InputAction buttonStart, buttonBack, buttonNorth, buttonEast, buttonSouth, buttonWest;
        public readonly InputAction dPadNorth, dPadEast, dPadSouth, dPadWest;
        public readonly InputAction joyLeft, triggerL, triggerR, bumperL, bumperR;

        public CritterActions(InputActionMap map)
        {
            // nameof keeps each action's name equal to its field, so looking up "buttonSouth" in
            // the map finds the buttonSouth field's action.
            InputAction button(string name) => map.AddAction(name, InputActionType.Button);
            buttonStart = button(nameof(buttonStart));
            buttonBack = button(nameof(buttonBack));
            buttonNorth = button(nameof(buttonNorth));
            buttonEast = button(nameof(buttonEast));
            buttonSouth = button(nameof(buttonSouth));
            buttonWest = button(nameof(buttonWest));
            dPadNorth = button(nameof(dPadNorth));
            dPadEast = button(nameof(dPadEast));
            dPadSouth = button(nameof(dPadSouth));
            dPadWest = button(nameof(dPadWest));
            // Value type so the stick reports a continuous reading. The triggers are registered as
            // buttons instead.
            joyLeft = map.AddAction(nameof(joyLeft), InputActionType.Value);
            triggerL = button(nameof(triggerL));
            triggerR = button(nameof(triggerR));
            bumperL = button(nameof(bumperL));
            bumperR = button(nameof(bumperR));
        }
    }
}
