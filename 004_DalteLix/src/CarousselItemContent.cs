using UnityEngine;

/// <summary>
/// What an item of a carousel shows: an icon on a background, unlocked or not, selected or not
/// (debug names it in logs).
/// </summary>
public class CarousselItemContent
{
    public Sprite icon;
    public Color iconColor;
    public Color backgroundColor;
    public bool unlocked;
    public bool selected;
    public string debug;

    public CarousselItemContent(Sprite icon, Color iconColor, Color backgroundColor, bool unlocked)
    {
        this.icon = icon;
        this.iconColor = iconColor;
        this.backgroundColor = backgroundColor;
        this.unlocked = unlocked;
    }
}
