using UnityEngine;

/// <summary>
/// Upgraded power of a tiny to dive: the tiny has it when it carries this component.
/// </summary>
public class KappaToDive2 : MonoBehaviour
{
}
