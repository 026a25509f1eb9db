using UnityEngine;

/// <summary>
/// Capacity giving access to the body of a tiny.
/// </summary>
public class KappaRigidbody2DProxy : MonoBehaviour, iSurfaceCrawler
{
    public BrainCritterTiny getBrain() => GetComponentInParent<BrainCritterTiny>();

    public KappaRigidbody2DProxy getProxyRigid() => this;

    public Vector2 GetVelocity() => GetComponentInParent<Rigidbody2D>().velocity;

    public void SetVerticalVelocity(float y)
    {
        var body = GetComponentInParent<Rigidbody2D>();
        body.velocity = new Vector2(body.velocity.x, y);
    }
}
