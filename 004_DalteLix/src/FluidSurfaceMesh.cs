/*
 * Builds and animates a 2D fluid surface from a four-point polygon collider. GenerateSurfacePoints
 * spaces SurfacePoint springs along the top edge in world space, and updateStaticMath sizes every
 * buffer and fixes the triangle indices. update advances the springs in fixed steps, then rebuilds
 * the mesh and the surface LineRenderer. The mesh joins the points, in pivot-local space, with the
 * polygon's top corners and a row of bottom points spread along the lower edge. Neighbouring
 * springs exchange velocity through spreadStrength, so a kick travels along the line. prepMesh
 * must run before update or updateMesh, which index the arrays it allocates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PlayerLoop;

[System.Serializable]
public class FluidSurfaceMesh
{
    // ──────────────────────────────────────────────────────────────────────
    // REFERENCES
    // ──────────────────────────────────────────────────────────────────────
    [Header("surface.refs")]
    public MeshFilter             gradMeshFilter;
    public MeshRenderer           gradMeshRenderer;
    public FluidSurfaceParameters parameters;
    public PolygonCollider2D poly;
    public LineRenderer              surfaceLine;

    /// <summary>
    /// The mesh is built in this transform's local space; null when no filter is set.
    /// </summary>
    public Transform                    Pivot => gradMeshFilter != null ? gradMeshFilter.transform : null;

    [Header("maths.runtime")]
    [SerializeField]
    Vector3[]                 vertices;
    /// <summary>
    /// Slot 0 and the last slot hold the polygon's top corners; the slots between hold the surface
    /// points.
    /// </summary>
    Vector2[]                 surfacePointsPos;
    Vector2[]                 bottomPointsPos;
    Vector3[]                 surfaceLinePointsPos;

    Mesh runtimeMesh;

    [Header("points")]
    public List<SurfacePoint> surfacePoints = new();

    [Header("maths.spring")]
    [SerializeField] private float[] leftDeltas;
    [SerializeField] private float[] rightDeltas;

    const float springStepDuration = 0.016666668f;
    const float springStepTolerance = 0.25f;
    const int springMaxStepsPerFrame = 4;
    /// <summary>
    /// Simulated time not yet consumed by spring steps; it can go slightly negative.
    /// </summary>
    float springTime = 0f;

    int amountSurfacePoints => surfacePoints.Count;
    /// <summary>
    /// Offset of the lower triangle row: the upper row has one triangle per adjacent pair of the
    /// n+2 top positions, so n+1 triangles.
    /// </summary>
    int surfacePosVerticesAmount => (this.amountSurfacePoints + 1) * 3;

    /// <summary>
    /// update uses this to skip stepping and mesh rebuilds while every point is at rest.
    /// </summary>
    public bool SurfaceHasActivity
    {
        get
        {
            foreach (var p in surfacePoints)
            {
                if (!p.IsImmobile())
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// validate uses this to decide whether prepMesh still has to allocate the spring arrays.
    /// </summary>
    public bool hasMath
    {
        get
        {
            if (surfacePoints.Count <= 0)
                return false;
            if (leftDeltas.Length == 0)
                return false;
            return true;
        }
    }

    
    [Header("maths.statics")]
    [SerializeField]
    int[]                     tri;

    /// <summary>
    /// In play mode one dynamic mesh is created lazily and put on the filter. In edit mode the
    /// filter's shared mesh is used, created when missing.
    /// </summary>
    public Mesh mesh
    {
        get
        {
            if (Application.isPlaying)
            {
                if (runtimeMesh == null)
                {
                    runtimeMesh = createEmptyMesh();
                    gradMeshFilter.sharedMesh = runtimeMesh;
                }
                return runtimeMesh;
            }
            else
            {
                if(!this.HasMesh)
                    gradMeshFilter.sharedMesh = createEmptyMesh();
                    
                return gradMeshFilter.sharedMesh;
            }
        }
    }

    public bool HasMesh => gradMeshFilter.sharedMesh != null;

    readonly List<Vector2> path = new();

    // ─────────────────────────────────────────────
    //#region private static methods

    Mesh createEmptyMesh()
    {
        var m = new Mesh { name = "Mesh Surface Fluid Area" };
        m.MarkDynamic();
        return m;
    }

    //#endregion


    //#region public methods
    public void update()
    {
        if (!this.SurfaceHasActivity)
        {
            this.springTime = 0f;
            return;
        }

        this.springTime += Time.deltaTime;
        // The 0.25 tolerance lets a frame a little short of a full step still run one. For
        // example, 0.013 s gives floor(0.78 + 0.25) = 1, leaving springTime about -0.0037 for the
        // next frame to repay.
        int steps = Mathf.FloorToInt(this.springTime / springStepDuration + springStepTolerance);
        if (steps <= 0)
            return;

        // After a long frame the step count is capped and the remainder dropped. For example, 0.1
        // s would give 6 steps, but only 4 run and springTime restarts at 0.
        if (steps > springMaxStepsPerFrame)
        {
            steps = springMaxStepsPerFrame;
            this.springTime = 0f;
        }
        else
        {
            this.springTime -= steps * springStepDuration;
        }

        for (int stepIndex = 0; stepIndex < steps; stepIndex++)
            UpdateSprings();

        // The mesh is rebuilt once, after all steps.
        updateMesh();
    }


    public void createMesh()
    {
        prepMesh();
        updateMesh();
    }

    public void prepMesh()
    {
        GenerateSurfacePoints();
        updateStaticMath();
    }

    public void updateMesh()
    {
        UpdateSurfaceMesh();
        UpdateSurfaceLine();
    }


    public void updateStaticMath()
    {
        // With n points there are n+2 top positions and 2+floor(n/2) bottom positions: n = 6 gives
        // 8 and 5.
        surfacePointsPos = new Vector2[ amountSurfacePoints + 2 ];
        bottomPointsPos  = new Vector2[ 2 + Mathf.FloorToInt( amountSurfacePoints / 2f ) ];
        surfaceLinePointsPos = new Vector3[ amountSurfacePoints ];

        updatePolyMath();

        // The count is n+1 upper triangles plus floor(n/2)+1 lower ones. For example, n = 6 gives
        // 11 triangles and 33 vertices.
        var cornersAmount = amountSurfacePoints + Mathf.FloorToInt(amountSurfacePoints / 2f) + 2;
        vertices = new Vector3[ cornersAmount * 3 ];

        tri = new int[ cornersAmount * 3 ];

        // Triangle t always uses vertices 3t to 3t+2, so only vertex positions change later.
        for (int t = 0; t < cornersAmount; t++)
        {
            for (int i = 0; i < 3; i++)
            {
                tri[ t * 3 + i ] = t * 3 + i;
            }
        }

        leftDeltas = new float[ amountSurfacePoints ];
        rightDeltas = new float[ amountSurfacePoints ];
    }

    /// <summary>
    /// If the polygon is missing or not four points, the corner and bottom slots keep their
    /// previous values, which are zero right after allocation.
    /// </summary>
    void updatePolyMath()
    {
        if (poly == null)
        {
            return;
        }

        poly.GetPath(0, path);
        if (path.Count != 4)
        {
            return;
        }

        Vector2 leftUp = path[0];
        Vector2 rightUp = path[1];
        Vector2 rightDown = path[2];
        Vector2 leftDown = path[3];

        // Corners are in polygon-local coordinates, and UpdateSurfaceMesh fills the middle slots
        // with the points brought into the pivot's local space.
        this.surfacePointsPos[0] = leftUp;
        this.surfacePointsPos[^1] = rightUp;

        for (int i = 0; i < this.bottomPointsPos.Length; i++)
        {
            // Bottom points run evenly from left to right; five of them sit at t = 0, 0.25, 0.5,
            // 0.75 and 1.
            this.bottomPointsPos[i] = Vector2.Lerp(leftDown, rightDown, i / (this.bottomPointsPos.Length - 1f));
        }
    }

    public void UpdateSurfaceMesh()
    {
        Transform origin = Pivot;

        for (int i = 0; i < surfacePoints.Count; i++)
        {
            // Surface points are stored in world space and converted into the pivot's local space,
            // like the mesh.
            this.surfacePointsPos[1 + i] = origin.InverseTransformPoint(surfacePoints[i].PositionWorld());
        }

        // Each adjacent pair of top positions i, i+1 forms a triangle with bottom point ceil(i/2).
        // So pairs 1 and 2 share bottom point 1, and pairs 3 and 4 share bottom point 2.
        for (int i = 0; i < this.surfacePointsPos.Length - 1; i++)
        {
            vertices[i * 3 + 0] = this.surfacePointsPos[i + 0];
            vertices[i * 3 + 1] = this.surfacePointsPos[i + 1];
            vertices[i * 3 + 2] = this.bottomPointsPos[Mathf.CeilToInt(i / 2f)];
        }

        // The lower row closes the gaps between consecutive bottom points, with its apex at top
        // slot 2i+1; i = 1 joins top slot 3 with bottom points 1 and 2.
        for (int i = 0; i < this.bottomPointsPos.Length - 1; i++)
        {
            vertices[this.surfacePosVerticesAmount + i * 3 + 0] = this.surfacePointsPos[i * 2 + 1];
            vertices[this.surfacePosVerticesAmount + i * 3 + 1] = this.bottomPointsPos[i + 1];
            vertices[this.surfacePosVerticesAmount + i * 3 + 2] = this.bottomPointsPos[i + 0];
        }

        // Outside play mode, the filter's mesh is destroyed and a new empty mesh is assigned on
        // every call.
        if (!Application.isPlaying) destroyMesh();
        var mesh = this.mesh;
        // When the vertex count changes, the mesh is cleared and triangles are assigned after
        // vertices, so their indices are checked against the new count. Otherwise only positions
        // and bounds are refreshed.
        if (mesh.vertexCount != vertices.Length)
        {
            mesh.Clear();
            mesh.vertices = vertices;
            mesh.triangles = tri;
        }
        else
        {
            mesh.SetVertices(vertices);
            mesh.RecalculateBounds();
        }

    }

    void UpdateSurfaceLine()
    {
        // positionCount is only touched when the point count changes.
        if (surfaceLine.positionCount != surfaceLinePointsPos.Length)
        {
            surfaceLine.positionCount = surfaceLinePointsPos.Length;
        }

        for (int i = 0; i < surfacePoints.Count; i++)
        {
            // The line takes world positions directly, unlike the mesh, which uses pivot-local
            // ones.
            surfaceLinePointsPos[i] = surfacePoints[i].PositionWorld();
        }

        surfaceLine.SetPositions(surfaceLinePointsPos);
    }


    #region maths
    
    /// <summary>
    /// Each point first runs its own spring step, then each point adds spreadStrength times its
    /// height difference to both neighbours' velocities. With spreadStrength 0.1 and a point 1 unit
    /// above its left neighbour, that neighbour gains 0.1. Only velocities change in the second
    /// loop, so index order does not affect the deltas.
    /// </summary>
    void UpdateSprings()
    {
        foreach (SurfacePoint point in this.surfacePoints)
        {
            point.WaveSpringUpdate(parameters.stiffness, parameters.dampening);
        }

        for (int i = 0; i < amountSurfacePoints; i++)
        {
            if (i > 0)
            {
                leftDeltas[i] = parameters.spreadStrength * (surfacePoints[i].currentY - surfacePoints[i - 1].currentY);
                surfacePoints[i - 1].velocity += leftDeltas[i];
            }
            if (i < amountSurfacePoints - 1)
            {
                rightDeltas[i] = parameters.spreadStrength * (surfacePoints[i].currentY - surfacePoints[i + 1].currentY);
                surfacePoints[i + 1].velocity += rightDeltas[i];
            }
        }
    }
    #endregion

    /// <summary>
    /// Places floor(width / spacing) - 1 inner points between the two top corners, plus both ends.
    /// A width of 5 with spacing 0.5 gives 9 inner points, 11 in all, 0.5 apart.
    /// </summary>
    void GenerateSurfacePoints()
    {
        if (poly == null)
        {
            Debug.LogError("no polygon collider ? won't generate surface");

            if (Pivot)
            {
                Debug.LogError(Pivot.name + "@" + Pivot.gameObject.scene.name);
            }

            return;
        }

        Vector2 leftUp, rightUp;
        var path = poly.GetPath(0);
        // A wrong point count is only logged; the first two points are still used as the top
        // corners.
        if (path.Length != 4)
        {
            Debug.LogError("poly MUST have 4 points");
        }
        leftUp = poly.transform.TransformPoint(path[0]);
        rightUp = poly.transform.TransformPoint(path[1]);

        float totalDistance = Vector2.Distance(leftUp, rightUp);
        if (surfacePoints == null)
        {
            surfacePoints = new();
        }
        else
        {
            surfacePoints.Clear();
        }

        int numberOfPoints = Mathf.FloorToInt(totalDistance / parameters.distancePointsSurface) - 1;
        surfacePoints.Add(new SurfacePoint(leftUp.x, leftUp.y));
        for (int i = 0; i < numberOfPoints; i++)
        {
            float t = (i + 1) / (float)(numberOfPoints + 1);
            Vector2 point = Vector2.Lerp(leftUp, rightUp, t);
            surfacePoints.Add(new SurfacePoint(point.x, point.y));
        }
        surfacePoints.Add(new SurfacePoint(rightUp.x, rightUp.y));
    }
    //#endregion


    //#region clean up
    public void destroyMesh()
    {
        // With no shared mesh there is nothing to free; the warning only appears in edit mode.
        if (gradMeshFilter.sharedMesh == null)
        { 
            if(!Application.isPlaying)
                Debug.LogWarning("no shared mesh on : " + gradMeshFilter, gradMeshFilter);
            return;
        }

        // Outside play mode the detached mesh is owned by no one else, so it is destroyed here.
        if (Application.isPlaying == false) Object.DestroyImmediate(gradMeshFilter.sharedMesh);
        // The runtime mesh is released as well, so the mesh getter will create a fresh one.
        gradMeshFilter.sharedMesh = null;
        releaseRuntimeMesh();

        if (Application.isPlaying == false)
        {
            Debug.Log("cleared shared mesh");
        }
    }

    /// <summary>
    /// Object.Destroy runs at the end of the frame; clearing the field makes the mesh getter build
    /// a new mesh.
    /// </summary>
    public void releaseRuntimeMesh()
    {
        if (runtimeMesh == null)
            return;

        Object.Destroy(runtimeMesh);
        runtimeMesh = null;
    }

    //#endregion
}
