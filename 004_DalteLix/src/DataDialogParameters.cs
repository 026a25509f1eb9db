/// <summary>
/// How a dialog is played: whether the talker faces the selected tiny, whether it may be said
/// again, and how long the caller waits after its end (seconds).
/// </summary>
public class DataDialogParameters
{
    public bool facingSelected;
    public bool canBeReplayed;
    public float delayAfter;
}
