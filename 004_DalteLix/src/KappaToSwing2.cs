using UnityEngine;

/// <summary>
/// Upgraded power of a tiny to swing on its rope: the tiny has it when it carries this component.
/// </summary>
public class KappaToSwing2 : MonoBehaviour
{
}
