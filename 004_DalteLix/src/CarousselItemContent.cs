using UnityEngine;

/// <summary>
/// What an item of a carousel shows: an icon on a background, unlocked or not.
/// </summary>
public class CarousselItemContent
{
    public Sprite icon;
    public Color iconColor;
    public Color backgroundColor;
    public bool unlocked;

    public CarousselItemContent(Sprite icon, Color iconColor, Color backgroundColor, bool unlocked)
    {
        this.icon = icon;
        this.iconColor = iconColor;
        this.backgroundColor = backgroundColor;
        this.unlocked = unlocked;
    }
}
