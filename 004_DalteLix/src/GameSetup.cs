using UnityEngine;

/// <summary>
/// The setup of a game, in the scene the game is launched from. Existed once one has been made.
/// </summary>
public abstract class GameSetup : MonoBehaviour
{
    public static bool Existed { get; private set; }

    private void Awake()
    {
        Existed = true;
    }
}
