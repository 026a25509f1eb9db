/*
 * Runs a fluid surface each frame by turning critter contacts into spring kicks on
 * FluidSurfaceMesh and particle feedback on FluidSurfaceFeedback. setupInternal disables the
 * polygon collider, builds the mesh from its path and pushes the surface height from pluid into
 * the shaders. Each update, CheckCollisionMerlies snapshots nearby critters and overlaps each
 * surface point's rectangle with each critter's rectangle. It kicks points on their first contact
 * frame and emits swim trails at most once per 0.25 s slot. The mesh then steps its springs, and
 * optional rain adds random kicks. Editor helpers reset or realign the four-point path to pluid's
 * surface height.
 */
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class FluidSurfaceVisual : TiniesObjectUpdate
{
    [Header("params")]
    public FluidSurfaceParameters surfaceParameters;

    // ──────────────────────────────────────────────────────────────────────
    // REFERENCES
    // ──────────────────────────────────────────────────────────────────────
    [Header("surface.gradiant.mesh")]
    public PolygonCollider2D polygonCollider2D;
    public ZopoPluid         pluid;
    public FluidSurfaceMesh  surfaceMesh;
    /// <summary>
    /// Play-mode copy of the renderer's material, shared with the surface line and destroyed in
    /// onDestroy.
    /// </summary>
    private Material         _instancedMaterial;

    #region feedback effect
    [Header("feedback")]
    public FluidSurfaceFeedback feedbacks;
    public bool rainEffect = false;
    private float rainEffectTimer = 0.0f;
    /// <summary>
    /// Also the shortest delay between rain drops.
    /// </summary>
    private const float swimEffectInterval = 0.25f;
    /// <summary>
    /// Index of the last 0.25 s slot seen, used to emit swim trails once per slot.
    /// </summary>
    private int lastSwimEffectTick;
    #endregion

    // ──────────────────────────────────────────────────────────────────────
    // EditOr
    // ──────────────────────────────────────────────────────────────────────
    public override string Summary() => "VFX:bulle surface eau";

    // ──────────────────────────────────────────────────────────────────────
    // Polygon
    // ──────────────────────────────────────────────────────────────────────
    [Tooltip("auto eval, world position of surface line")]
    public float surfaceLineWorldY { 
        get {
            // Without pluid the surface height reads as 0.
            if(pluid == null)
                return 0;
            return pluid.surfaceY;
        }
    }
        
    public Vector2 surfacePoint
    {
        get
        {
            // x comes from this transform and y from the surface line.
            Vector2 point = transform.position;
            point.y = surfaceLineWorldY;
            return point;
        }
    }


    // ──────────────────────────────────────────────────────────────────────
    // collider path with 4 points // up left - up right - down right - down left
    public Vector2[] polyPath
    {
        get
        {
            // When the path is not four points this logs and returns null, which callers check.
            var path = polygonCollider2D.GetPath(0);
            if (path.Length != 4)
            {
                Debug.LogError("poly MUST have 4 points");
                return default;
            }

            return path;
        }
    }

    // ──────────────────────────────────────────────────────────────────────
    protected override void setupInternal()
    {
        base.setupInternal();

        // The collider is switched off here; only its path is still read to shape the surface.
        if (polygonCollider2D.enabled)
        {
            polygonCollider2D.enabled = false;
        }

        // prepMesh allocates the arrays updateMesh fills, so the order matters.
        surfaceMesh.prepMesh();
        surfaceMesh.updateMesh();

        injectShaderSurfaceY();
    }

    // ─────────────────────────────────────────
    protected override void validate(bool force=false) {
        base.validate(force);
        
        // With force the collider is fetched again even when already set.
        if( polygonCollider2D == null | force )
            polygonCollider2D = GetComponent<PolygonCollider2D>();

        // The surface data is prepared when missing or forced, then the object is marked dirty.
        if (!surfaceMesh.hasMath | force)
        {
            surfaceMesh.prepMesh();
            setDirty("", false);
        }
    }

    #region EdBehaviours

    // called by Inspector
    public void EdPolyReset()
    {
        // Builds a rectangle from pluid's left and right x at surfaceY, 5 units deep, so surfaceY
        // 2 puts the bottom at -3. Corners are stored in collider-local space in the leftUp,
        // rightUp, rightDown, leftDown order that FluidSurfaceMesh reads.
        Vector2 leftUp; leftUp.x = pluid.surfaceXLeft;
        Vector2 rightUp; rightUp.x = pluid.surfaceXRight; 
        rightUp.y = leftUp.y = pluid.surfaceY;
                
        // Shows the new top edge in green for one second.
        Debug.DrawLine( leftUp, rightUp, Color.green, 1 );

        Vector2 leftDown = leftUp; Vector2 rightDown = rightUp; rightDown.y = leftDown.y = leftUp.y - 5;

        Vector2[] path = new Vector2[ 4 ];

        path[ 0 ] = polygonCollider2D.transform.InverseTransformPoint( leftUp );
        path[ 1 ] = polygonCollider2D.transform.InverseTransformPoint( rightUp );
        path[ 2 ] = polygonCollider2D.transform.InverseTransformPoint( rightDown );
        path[ 3 ] = polygonCollider2D.transform.InverseTransformPoint( leftDown );

        polygonCollider2D.SetPath( 0 , path );
    }

    /// <summary>
    /// Moves all four corners by the same vertical offset, so the top-left corner lands on the
    /// surface and the shape is kept. If leftUp.y is 1.2 and the surface is at 2, every corner
    /// rises 0.8.
    /// </summary>
    public void EdPolyAlignZopo()
    {
        Vector2[] path = polyPath;
        if (path == null) return;

        Vector2 leftUp    = polygonCollider2D.transform.TransformPoint( path[ 0 ] );
        Vector2 rightUp   = polygonCollider2D.transform.TransformPoint( path[ 1 ] );
        Vector2 rightDown = polygonCollider2D.transform.TransformPoint( path[ 2 ] );
        Vector2 leftDown  = polygonCollider2D.transform.TransformPoint( path[ 3 ] );

        float surfaceY = surfaceLineWorldY;
        float localOffsetUp = surfaceY - leftUp.y;

        leftUp.y    += localOffsetUp;
        rightUp.y   += localOffsetUp;
        rightDown.y += localOffsetUp;
        leftDown.y  += localOffsetUp;

        path[ 0 ] = polygonCollider2D.transform.InverseTransformPoint( leftUp );
        path[ 1 ] = polygonCollider2D.transform.InverseTransformPoint( rightUp );
        path[ 2 ] = polygonCollider2D.transform.InverseTransformPoint( rightDown );
        path[ 3 ] = polygonCollider2D.transform.InverseTransformPoint( leftDown );

        polygonCollider2D.SetPath( 0 , path );
    }

    void injectShaderSurfaceY()
    {
        var renderer = surfaceMesh.gradMeshRenderer;

        // In play mode the material is copied so _SurfaceY does not alter the shared asset, and
        // the line reuses that copy. In edit mode the shared material is written directly, and the
        // call is skipped while there is no mesh.
        if (Application.isPlaying)
        {
            _instancedMaterial = new Material(renderer.sharedMaterial);
            _instancedMaterial.SetFloat("_SurfaceY", surfaceLineWorldY);
            renderer.material = _instancedMaterial;
            surfaceMesh.surfaceLine.material = _instancedMaterial;
            feedbacks.setSurfaceY(surfaceLineWorldY);
        } else
        {
            if (surfaceMesh.gradMeshFilter.sharedMesh == null) return;

            renderer.sharedMaterial.SetFloat("_SurfaceY", surfaceLineWorldY);
            surfaceMesh.surfaceLine.sharedMaterial = renderer.sharedMaterial;
            feedbacks.setSurfaceY(surfaceLineWorldY);
        }
    }

    #endregion


    // ──────────────────────────────────────────────────────────────────────
    
    protected override void onDestroy()
    {
        base.onDestroy();
        // Frees the play-mode mesh and material copy this component created.
        surfaceMesh.releaseRuntimeMesh();

        if (_instancedMaterial != null)
        {
            Destroy(_instancedMaterial);
        }
    }

    protected override void update()
    {
        base.update();
        // Contacts add velocity before the springs step in the same frame.
        CheckCollisionMerlies();
        surfaceMesh.update();

        if (rainEffect)
        {
            RainEffect();
        }
    }

    // ─────────────────────────────────────────
    private void RainEffect()
    {
        rainEffectTimer -= Time.deltaTime;
        if (rainEffectTimer < 0)
        {
            // A downward kick scaled by resistanceDownward; a raw value of -2 with resistance 40
            // gives -0.05.
            float vel = Random.Range(-0.5f, -5f) / surfaceParameters.resistanceDownward;
            // The int Range upper bound is exclusive, so only indices 1 to Count-2 are hit and
            // both end points are left alone.
            surfaceMesh.surfacePoints[Random.Range(1, surfaceMesh.surfacePoints.Count - 1)].AddVelocity(vel);
            // The next drop comes 0.25 to 1.5 s later.
            rainEffectTimer = Random.Range(swimEffectInterval, 1.5f);
        }
    }

    private void CheckCollisionMerlies()
    {
        var merlies = pluid.candidates;
        if (merlies == null || merlies.Count <= 0) return;

        var points = surfaceMesh.surfacePoints;
        SnapshotCrawlers(merlies, points);

        Vector2 pointSize = surfaceParameters.sizeSurfacePoints;
        Vector2 refSize   = surfaceParameters.refSizeMerlies;

        // Time is split into 0.25 s slots, so at 1.3 s the slot is 5. Swims are emitted only on
        // the first frame that enters a new slot.
        var swimTick = Mathf.FloorToInt(Time.time / swimEffectInterval);
        var emitSwims = swimTick != lastSwimEffectTick;
        lastSwimEffectTick = swimTick;

        for (int i = 0; i < points.Count; i++)
        {
            Vector2 pointPosition = points[i].PositionWorld();
            bool found = false;

            // crawlers was filled by SnapshotCrawlers this frame.
            for (int m = 0; m < crawlers.Count; m++)
            {
                Vector2 velocity = crawlers[m].velocity;

                if (!RectanglesOverlap(pointPosition, pointSize, crawlers[m].top, refSize)) continue;

                found = true;

                // A point is kicked only on the first frame of contact. Vertical speed is divided
                // by resistanceUpward when rising, else resistanceDownward. For example, falling
                // at -8 with resistance 40 gives -0.2, and the same value drives the splash.
                if (!points[i].collided)
                {
                    var vel = velocity.y / (velocity.y > 0 
                        ? surfaceParameters.resistanceUpward 
                        : surfaceParameters.resistanceDownward);
                    points[i].AddVelocity(vel);
                    feedbacks.TriggerSplashEffect(pointPosition, vel);
                }

                // Each overlapping critter moving sideways faster than 0.05 emits its own trail in
                // an emitting frame.
                if (emitSwims && Mathf.Abs(velocity.x) > 0.05f)
                {
                    feedbacks.TriggerSwimEffect(pointPosition, velocity);
                }
            }

            // An immobile point is never kept marked as collided, so a critter still overlapping
            // it kicks it again next frame.
            if (points[i].IsImmobile()) 
                found = false;

            points[i].collided = found;
        }
    }

    /// <summary>
    /// Keeps only candidates that are KappaNavigator with a brain, carry a KappaRigidbody2DProxy
    /// capacity and have a selectable critter. For each, it records velocity and the centre of its
    /// contact rectangle.
    /// </summary>
    void SnapshotCrawlers(List<iZoneCrosser> merlies,List<SurfacePoint> points)
    {
        crawlers.Clear();

        // minY ends as the smallest currentY and maxY as the largest. With no points they stay at
        // ±infinity.
        var minY  = float.PositiveInfinity;
        var maxY  = float.NegativeInfinity;
        for(int i = 0; i < points.Count; i++){
            minY = Mathf.Min(minY, points[i].currentY);
            maxY = Mathf.Max(maxY, points[i].currentY);
        }

        // Half the summed heights of a point rectangle and a critter rectangle. Critters whose
        // rectangle cannot reach the points' currentY range are dropped.
        var offsetSize  = ( surfaceParameters.sizeSurfacePoints.y + surfaceParameters.refSizeMerlies.y )*.5f;

        for (int i = 0; i < merlies.Count; i++)
        {
            var brain = (merlies[i] as KappaNavigator)?.brain;
            if (brain == null) continue;

            iSurfaceCrawler surfaceCrawler = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
            if (surfaceCrawler == null) continue;

            var critter = surfaceCrawler.getBrain();
            if (critter == null || !critter.IsSelectable()) continue;

            Vector2 velocity = surfaceCrawler.velocity;
            // Rising critters centre the rectangle half its height above them. Falling ones use
            // offset 1.6, so with height 0.8 the centre is (0.8 - 1.6) × 0.5 + 1.6 = 1.2 above the
            // critter.
            var offset = velocity.y > 0 ? 0 : surfaceParameters.offsetRectangleDownward;
            Vector2 top = critter.position + Vector2.up * ((surfaceParameters.refSizeMerlies.y - offset) * .5f + offset);

            if(top.y + offsetSize <= minY || top.y - offsetSize >= maxY)
                continue;

            crawlers.Add(new CrawlerSnapshot
            {
                velocity = velocity,
                top = top
            });
        }
    }

    /// <summary>
    /// Axis-aligned test with strict comparisons, so rectangles that only touch edges do not
    /// overlap.
    /// </summary>
    bool RectanglesOverlap(Vector2 center1, Vector2 size1, Vector2 center2, Vector2 size2)
    {
        return center1.x - size1.x / 2.0f < center2.x + size2.x / 2.0f &&
               center1.x + size1.x / 2.0f > center2.x - size2.x / 2.0f &&
               center1.y - size1.y / 2.0f < center2.y + size2.y / 2.0f &&
               center1.y + size1.y / 2.0f > center2.y - size2.y / 2.0f;
    }

    // ──────────────────────────────────────────────────────────────────────
    // scene interactions
    // ────────────────────────────────────────────── debug
    readonly List<CrawlerSnapshot> crawlers = new();

    /// <summary>
    /// A per-frame copy, so each critter is resolved once per frame instead of once per surface
    /// point.
    /// </summary>
    private struct CrawlerSnapshot
    {
        public Vector2 velocity;
        public Vector2 top;
    }

    /// <summary>
    /// The count part is empty when pluid has no candidate list.
    /// </summary>
    public override string stringify() => base.stringify() + '\n' + "presence merlies x" + pluid.candidates?.Count;

}
