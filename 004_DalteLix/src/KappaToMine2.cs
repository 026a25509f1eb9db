using UnityEngine;

/// <summary>
/// Upgraded power of a tiny to mine: the tiny has it when it carries this component.
/// </summary>
public class KappaToMine2 : MonoBehaviour
{
}
