using UnityEngine;

/// <summary>
/// The keyboard's icons, with a key for each direction of each stick (indexed by InputCardinal).
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Inputs/controller keyboard", order = 1)]
public class DataControllerIconsKeyboard : DataControllerBlueprint
{
    public Icon[] cardinalsLeft = new Icon[4];
    public Icon[] cardinalsRight = new Icon[4];

    public Icon getKeyboardCardinal(InputJoystickSide side, InputCardinal cardinal)
    {
        return (side == InputJoystickSide.LEFT ? cardinalsLeft : cardinalsRight)[(int)cardinal];
    }
}
