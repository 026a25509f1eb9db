using UnityEngine;

[CreateAssetMenu(fileName = "FluidSurfaceParameters", menuName = "ScriptableObjects/FluidSurfaceParameters", order = 111)]
public class FluidSurfaceParameters : ScriptableObject
{
    /// <summary>
    /// Stiffness and dampening go to WaveSpringUpdate. spreadStrength scales the neighbour pull
    /// applied in each step.
    /// </summary>
    public float stiffness;
    public float dampening;
    public float spreadStrength;

    /// <summary>
    /// World-unit spacing between surface points.
    /// </summary>
    public float distancePointsSurface = 0.5f;
    /// <summary>
    /// Contact box around each surface point.
    /// </summary>
    public Vector2 sizeSurfacePoints = new Vector2(1.4f,0.5f);

    /// The larger the value, the higher the velocity of a fish leaving the water surface.
    public float resistanceUpward = 40f;
    /// The smaller the value, the higher the velocity of a fish entering the water surface.
    public float resistanceDownward = 40f;

    // A vertical offset when the fish is moving down.
    // This simulates the fish entering the water.
    public float offsetRectangleDownward = 1.6f;
    /// <summary>
    /// Contact box size, centred above the creature.
    /// </summary>
    public Vector2 refSizeMerlies = new Vector2(0.43f, 0.8f);
}
