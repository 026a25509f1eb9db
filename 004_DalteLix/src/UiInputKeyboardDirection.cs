/*
 * Fills up to four image or sprite slots with keyboard direction key icons. One overload covers
 * every cardinal of the left stick in a given style; the other covers only the cardinals a verb
 * uses. Both do nothing when ExtractKeyboard yields null.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiInputKeyboardDirection : MonoBehaviour {
    [SerializeField] private Image [] images;
    [SerializeField] private SpriteRenderer [] sprites;

    /// <summary>
    /// Maps by declaration order: the i-th InputCardinal value goes to images[i] and sprites[i].
    /// Arrays shorter than the enum leave the extra values out.
    /// </summary>
    public void set (ActionVerb.Style style) {
        DataControllerIconsKeyboard keyboard = TiniesControllerSwapper.ExtractKeyboard(); if (keyboard == null) { return; }

        // to fill sprites
        InputCardinal[] cardins = (InputCardinal[])System.Enum.GetValues(typeof(InputCardinal));
        for ( int i = 0 ; i < cardins.Length ; i++ ) {
            InputCardinal cardin = cardins[i];
            Sprite male = keyboard.getKeyboardCardinal(InputJoystickSide.LEFT, cardin).GetIconByStyle(style);
            if ( images.Length > i && images[i] != null ) { images[i].sprite = male; }
            if ( sprites.Length > i && sprites[i] != null ) { sprites[i].sprite = male; }
        }
    }

    /// <summary>
    /// Uses fixed slots left 0, up 1, right 2, down 3, and the verb's own stick and style.
    /// </summary>
    public void set (ActionVerb verb) {
        DataControllerIconsKeyboard keyboard = TiniesControllerSwapper.ExtractKeyboard(); if (keyboard == null) { return; }

        InputCardinal[] cardins = (InputCardinal[])System.Enum.GetValues(typeof(InputCardinal));
        for ( int i = 0 ; i < cardins.Length ; i++ ) {
            InputCardinal cardin = cardins[i];
            int index = cardin switch {
                InputCardinal.left => 0,
                InputCardinal.up => 1,
                InputCardinal.right => 2,
                InputCardinal.down => 3,
                _ => -1
            };

            // Cardinals the verb does not use keep whatever sprite they had before.
            if ( verb.Input.hasCardinal(cardin) ) {
                Sprite male = keyboard.getKeyboardCardinal(verb.Input.Stick, cardin).GetIconByStyle(verb.style);
                if ( images.Length > index && images[index] != null ) { images[index].sprite = male; }
                if ( sprites.Length > index && sprites[index] != null ) { sprites[index].sprite = male; }
            }
        }
    }
}
