using System;
using DalteLix.Tico;
using UnityEngine;

/// <summary>
/// A condition shown in the world: its UI is aligned on a position of the scene.
/// </summary>
[Serializable]
public abstract class TicondUiLayer : Ticond
{
    public abstract Vector2 getUiAlignPosition();
}
