using System;
using UnityEngine;

/// <summary>
/// A spring point of a water surface (world space): pushed by velocity, pulled back to its rest
/// height.
/// </summary>
[Serializable]
public class SurfacePoint
{
    const float rest_epsilon = 0.001f;

    public float x;
    public float targetY;
    public float currentY;
    public float velocity;
    public bool collided;

    public SurfacePoint(float x, float y)
    {
        this.x = x;
        targetY = currentY = y;
    }

    public Vector3 PositionWorld() => new Vector3(x, currentY, 0f);

    public void AddVelocity(float value) => velocity += value;

    public bool IsImmobile() => Mathf.Abs(velocity) < rest_epsilon && Mathf.Abs(currentY - targetY) < rest_epsilon;

    /// <summary>
    /// One step of the damped spring toward the rest height.
    /// </summary>
    public void WaveSpringUpdate(float stiffness, float dampening)
    {
        velocity += -stiffness * (currentY - targetY) - dampening * velocity;
        currentY += velocity;
    }
}
