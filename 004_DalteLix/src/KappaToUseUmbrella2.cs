using UnityEngine;

/// <summary>
/// Upgraded power of a tiny to use its umbrella: the tiny has it when it carries this component.
/// </summary>
public class KappaToUseUmbrella2 : MonoBehaviour
{
}
