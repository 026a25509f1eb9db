using UnityEngine;

/// <summary>
/// The game's input actions and the keyboard rebinder layered on them (read by TiniesInput), and
/// the icon sets of the devices. One for the run.
/// </summary>
public class TiniesInputMap : MonoBehaviour
{
    public static TiniesInputMap instance;

    public DataControllerIconsKeyboard iconsKeyboard;
    public DataControllerBlueprint iconsGamepad;

    public TiniesInputUniversalMapping mapping { get; private set; }
    public Rebinder rebinder { get; private set; }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        mapping = new TiniesInputUniversalMapping();
        rebinder = new Rebinder(mapping.Critter);
    }
}
