/*
 * Gives access to a critter's brain and rigidbody proxy; the velocity members all read the proxy's
 * GetVelocity.
 */
using UnityEngine;

public interface iSurfaceCrawler
{
    BrainCritterTiny getBrain();

    KappaRigidbody2DProxy getProxyRigid();

    public Vector2 velocity => getProxyRigid().GetVelocity();
    public float velocityX => getProxyRigid().GetVelocity().x;
    public float velocityY => getProxyRigid().GetVelocity().y;
}
