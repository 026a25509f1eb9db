using UnityEngine;

/// <summary>
/// Colours a building can be tinted with.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Visuals/color palette", order = 1)]
public class DataColorPalette : TiniesScriptable
{
    public Color[] colors = new Color[0];
}
