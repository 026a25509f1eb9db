using UnityEngine;

/// <summary>
/// A decorator panel that follows the free cursor of the village view.
/// </summary>
public interface IUIDecoratorUpdatable
{
    void OnCameraPositionUpdated(Vector2 cursorPosition);
}
