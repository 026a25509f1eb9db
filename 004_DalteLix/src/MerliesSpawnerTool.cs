using System.Collections;
using UnityEngine;

/// <summary>
/// Places and animates the player's merlie (the tiny the selector controls) for the cares of the
/// village.
/// </summary>
public class MerliesSpawnerTool : MonoBehaviour
{
    static BrainCritterTiny PlayerMerlie => TinySelector.instance.getCurrentTiny();

    /// <summary>
    /// The merlie goes to target in duration seconds, then faces the flip side.
    /// </summary>
    public IEnumerator MovePlayerMerlieThenRotate(Transform target, TicoutOrder.Flip flip, float duration)
    {
        var merlie = PlayerMerlie;
        Vector2 from = merlie.position;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            merlie.position = Vector2.Lerp(from, target.position, t / duration);
            yield return null;
        }
        merlie.position = target.position;
        merlie.Appearance.FlipVisual(flip == TicoutOrder.Flip.Left);
    }

    public void AnimatePlayerMerlieBool(string param, bool value)
    {
        PlayerMerlie.Appearance.SetBool(param, value);
    }
}
