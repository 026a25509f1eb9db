using System.Collections.Generic;

/// <summary>
/// A UI element the debug settings can hide and show again all at once (those listed).
/// </summary>
public interface iUiFilterable
{
    public static List<iUiFilterable> list = new List<iUiFilterable>();

    void show();
    void hide();
}
