using UnityEngine;

/// <summary>
/// What a tiny touches: whether it stands on the ground or a platform.
/// </summary>
public class KappaCollisionInfo : MonoBehaviour
{
    [Tooltip("how far under the tiny the ground still counts as under its feet")]
    [SerializeField]
    float groundDistance = 0.1f;

    public bool IsGrounded()
    {
        var mask = LayerMask.GetMask("Ground", "Platform");
        return Physics2D.Raycast(transform.position, Vector2.down, groundDistance, mask).collider != null;
    }
}
