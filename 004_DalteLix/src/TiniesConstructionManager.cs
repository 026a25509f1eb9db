/*
 * Runs village construction as a singleton. It registers itself during build and copies its slope
 * limit from the movement data during late setup. During delayed setup it re-places every saved
 * constructed buildable, one meta type at a time: buildings, then flowers, then sculptures.
 * HasDeserialize turns true once all three have been handled. Between those phases it answers
 * construction queries with 2D physics casts and bounds tests: ground and obstacle probes, garland
 * anchor searches, platform and ladder creation, line overlap checks and segment slopes. When
 * something is built it records it, notifies subscribers and refreshes the UI.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Cinemachine;
using System.Linq;
using UnityEngine.Assertions;
using static OisterBuildable;

public class TiniesConstructionManager : TiniesMiomeObject
{
    /// <summary>
    /// Set in build(), so it holds whichever instance ran build() last.
    /// </summary>
    public static TiniesConstructionManager instance;

    public SelectableVillageConstructor selectConstructor;

    public DataConstruction constructionParams;

    // signatures
    #region Signatures
    [Header("Signatures")]
    public ConstructionSignature signatures;

    #endregion

    [Header("params")]
    public float maxSlope = 50;
    public float neighbourConnectionRadius = 30;

    [Header("Camera")]
    public CinemachineVirtualCamera constructionVCam;

    /// <summary>
    /// Filled by CreateBuildableRootNode and handed out through getNavGraph.
    /// </summary>
    ConstructionNavGraph navGraph = new ConstructionNavGraph();

    [Header("zones")]
    public VillageMoods zones_moods;

    public ConstructionPresets presets;

    // the last constructed item, stored to display a post basic action encyclopedic entry
    [ReadOnly] public OisterBuildable lastConstructed;
    [ReadOnly] public OisterBuilding lastConstructedBuilding;

    // is received by TiniesVillageEncyclopedia
    public System.Action<OisterBuilding> onBuildingConstructed;

    // Player's basic movement settings I need for calulations (canonical slope allowance)
    public DataBasicMovement dataBasicMovement;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction);
    }

    public ConstructionNavGraph getNavGraph() { return navGraph; }

    /// <summary>
    /// Shared by FindGround and getAnchorCandidatesOnBuildingPlatforms. A cast keeps at most ten
    /// hits, and any further hits are dropped.
    /// </summary>
    RaycastHit2D[] hitBuffer = new RaycastHit2D[10];

    protected override void build()
    {
        base.build();

        TiniesConstructionManager.instance = this;

        if (selectConstructor == null)
        {
            selectConstructor = FindAnyObjectByType<SelectableVillageConstructor>();
        }
    }

    /// <summary>
    /// maxSlope is overwritten from the movement data before the base late setup runs, so the
    /// serialized default of 50 only lasts until then.
    /// </summary>
    protected override void setupLate()
    {
        // boot up structures after loading data
        maxSlope = dataBasicMovement.maxSlopeAngle;

        base.setupLate();
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        // The coroutine removes group items one per frame, while the loop below dematerializes
        // every item at once. ToList makes the loop walk a snapshot, so changes to the group
        // during dematerialize do not disturb it.
        StartCoroutine(WipePreExistingBuildables());
        foreach (OisterBuildable fb in TinyFacebook.getGroup<OisterBuildable>().ToList())
        {
            fb.dematerialize();
        }
    }

    #region encyclopedia buildable types
    /// <summary>
    /// Keeps known, not yet constructed, non-codex signatures of the given meta type. Pages whose
    /// signature is not a SignatureBuildable are skipped, and the list is empty when nothing
    /// qualifies.
    /// </summary>
    public List<SignatureBuildable> GetAvailablesToBeBuilt(MetaType mt)
    {
        List<EncyclopedicPage> entries = Encyclopedia.Instance.GetPagesOfMetaType(mt).ToList();
        List<SignatureBuildable> availables = new List<SignatureBuildable>();

        for (int i = 0; i < entries.Count; i++)
        {
            SignatureBuildable s = entries[i].Signature as SignatureBuildable;

            if (s == null)
                continue;

            if (!s.IsConstructed && s.IsKnown && !s.IsCodex)
                availables.Add(s);
        }

        return availables;
    }
    #endregion

    /// <summary>
    /// Uses the serial uid when the object has an OisterBase, otherwise the object's name.
    /// </summary>
    public string getObjectIDString(GameObject o)
    {
        OisterBase ob = o.GetComponent<OisterBase>();

        if (ob != null)
        {
            return ob.GetSerialUid();
        }

        return o.name;
    }

    /// <summary>
    /// Hashes the same string getObjectIDString returns, so two objects without OisterBase that
    /// share a name get equal hashes.
    /// </summary>
    public int getObjectIDHash(GameObject o)
    {
        OisterBase ob = o.GetComponent<OisterBase>();

        if (ob != null)
        {
            return ob.GetSerialUid().GetHashCode();
        }

        return o.name.GetHashCode();
    }

    /// <summary>
    /// Dematerializes the group's first item, then waits for the end of the frame. It stops only
    /// when the group's count reaches zero.
    /// </summary>
    IEnumerator WipePreExistingBuildables()
    {
        ReadOnlyCollection<OisterBuildable> fbList = TinyFacebook.getGroup<OisterBuildable>();

        while (fbList.Count > 0)
        {
            fbList[0].dematerialize();
            yield return new WaitForEndOfFrame();
        }
    }

    public override void onMiomeUnloadEarly()
    {
        base.onMiomeUnloadEarly();

        foreach (OisterBuildable buildable in TinyFacebook.getGroup<OisterBuildable>())
        {
            buildable.onMiomeUnloadEarly();
        }
    }

    /// <summary>
    /// lastConstructed always changes, but lastConstructedBuilding changes only for non-codex
    /// buildings. Building something else therefore invokes subscribers with the previous building,
    /// or null if there is none.
    /// </summary>
    public void onSomethingConstructed(OisterBuildable buildable)
    {
        this.lastConstructed = buildable;

        OisterBuilding b = buildable as OisterBuilding;

        if (b!=null
            && !b.signature.IsCodex)
        {
            this.lastConstructedBuilding = b;
            SaveViewEvents.PostVillage.onConstructedBuilding(b.BuildingSignature);
        }

        // other subscribers
        onBuildingConstructed?.Invoke(lastConstructedBuilding);

        CommonUiMgr.instance.onReevalUi();

        OisterActivityTrigger.eventEvalInteract(false);
    }

    /// <summary>
    /// Does nothing unless the signature unlocks some codex. Otherwise it builds each codex entry
    /// in unlockOnConstructed that is not yet constructed.
    /// </summary>
    public void checkBuildingDeps(OisterBuildable buildable)
    {
        if (!buildable.signature.UnlockAnyCodex)
            return;

        foreach (SignatureBuildable sr in buildable.signature.unlockOnConstructed)
        {
            if (!sr.IsCodex)
                continue;

            if (sr.IsConstructed)
                continue;

            BuildBySignature(sr);
        }
    }

    /// <summary>
    /// execPlace receives the inverse of animated, so the default false passes true.
    /// </summary>
    public void BuildBySignature(SignatureBuildable s, bool animated = false)
    {
        StartCoroutine(OisterBuildable.execPlace(s.Identity, !animated));
    }

    /// <summary>
    /// Box-casts downward against the Ground and Platform layers and looks only at the first hit. A
    /// normal whose dot with up is below 0.25 (steeper than about 75.5 degrees) fails; for example,
    /// a normal of (0.97, 0.24) gives 0.24 and returns false. The ref outputs are written only on
    /// success.
    /// </summary>
    public bool FindGround(Vector2 boxCenter, Vector2 boxSize, ref Vector2 groundPos, ref GameObject hitObject, ref float groundDistance)
    {
        ContactFilter2D filter = new ContactFilter2D();
        filter.SetLayerMask(LayerMask.GetMask("Ground", "Platform"));

        int hitObjectsCount = Physics2D.BoxCast(boxCenter, boxSize, 0, Vector2.down, filter, hitBuffer);
        if (hitObjectsCount > 0)
        {
            if (Vector2.Dot(hitBuffer[0].normal, Vector2.up) < 0.25)
            {
                return false;
            }

            groundPos = hitBuffer[0].point;
            hitObject = hitBuffer[0].collider.gameObject;
            groundDistance = hitBuffer[0].distance;
            return true;
        }

        return false;
    }

    /// <summary>
    /// The infinite downward ray only fills the ground refs, and leaves them unchanged when nothing
    /// is hit. The result comes solely from whether the ray crosses any buildable's bbox.
    /// </summary>
    public bool IsThereObstaclesBeforeGround(Vector2 rayStart, ref Vector2 groundPos, ref GameObject groundObject)
    {
        LayerMask mask = LayerMask.GetMask("Platform", "Ground");
        RaycastHit2D hit = Physics2D.Raycast(rayStart, Vector2.down, float.PositiveInfinity, mask);
        if (hit.collider != null)
        {
            groundPos = hit.point;
            groundObject = hit.collider.gameObject;
        }


        foreach (OisterBuildable b in TinyFacebook.getGroup<OisterBuildable>())
        {
            if (b.getBbox().intersectRay(rayStart, Vector2.down))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sweeps from minAngle up to, but not including, maxAngle. For example, 0 to 180 in steps of
    /// 45 casts at 0, 45, 90 and 135 degrees. angleStep must be positive for the loop to end. Only
    /// hits farther than minDistance become candidates.
    /// </summary>
    private void getAnchorCandidates(List<Vector2> candidates, Vector2 origin, float minAngle, float maxAngle, float angleStep, int layerMask, float minDistance, float maxDistance)
    {
        candidates.Clear();
        for (float angleDegrees = minAngle; angleDegrees < maxAngle; angleDegrees += angleStep)
        {
            Vector2 dir = Quaternion.Euler(0.0f, 0.0f, angleDegrees) * Vector2.right;
            RaycastHit2D hit = Physics2D.Raycast(origin, dir, maxDistance, layerMask);

            if (hit.collider != null && Vector2.Distance(hit.point, origin) > minDistance)
            {
                candidates.Add(hit.point);
            }
        }
    }

    /// <summary>
    /// Uses the same sweep but only on the Platform layer. Per angle it keeps the first hit, in
    /// cast order, that belongs to the given platforms and lies beyond minDistance. That gives at
    /// most one candidate per direction.
    /// </summary>
    private void getAnchorCandidatesOnBuildingPlatforms(List<Vector2> candidates, Vector2 buildingPos, List<Collider2D> platforms, float minAngle, float maxAngle, float angleStep, float minDistance, float maxDistance)
    {
        candidates.Clear();
        ContactFilter2D filter = new ContactFilter2D();
        filter.SetLayerMask(LayerMask.GetMask("Platform"));

        for (float angleDegrees = minAngle; angleDegrees < maxAngle; angleDegrees += angleStep)
        {
            Vector2 dir = Quaternion.Euler(0.0f, 0.0f, angleDegrees) * Vector2.right;

            int numResults = Physics2D.Raycast(buildingPos, dir, filter, hitBuffer, maxDistance);

            for (int i = 0; i < numResults; ++i)
            {
                RaycastHit2D hit = hitBuffer[i];

                if (platforms.Contains(hit.collider) && Vector2.Distance(hit.point, buildingPos) > minDistance)
                {
                    candidates.Add(hit.point);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Picks a source index and a later destination index at random. It needs more than two
    /// candidates, and the first and last points must be at least garlandMinLength apart.
    /// </summary>
    private bool getAnchorsPointsForGarland(List<Vector2> candidateAnchorPoints, ref int anchor0Idx, ref int anchor1Idx)
    {
        if (candidateAnchorPoints.Count <= 2)
            return false;

        if (Vector2.Distance(candidateAnchorPoints.First(), candidateAnchorPoints.Last()) < constructionParams.garlandMinLength) //not enough height difference possible
            return false;

        // Walks back from the end, summing segment lengths until garlandMinLength is reached. With
        // points spaced 2 apart, six points and a minimum of 5, the sums are 2, 4 and 6, so maxIdx
        // becomes 2. A path is never shorter than the straight first-to-last distance checked
        // above, so maxIdx ends at most Count-2 and idxDest always has a range.
        int maxIdx = candidateAnchorPoints.Count - 1;
        float accDist = 0;
        for (int i = candidateAnchorPoints.Count - 2; i >= 0; --i)
        {
            accDist += Vector2.Distance(candidateAnchorPoints[i], candidateAnchorPoints[i + 1]);
            if (accDist >= constructionParams.garlandMinLength)
            {
                maxIdx = i;
                break;
            }
        }
        bool valid = false;
        // Makes ten random tries. If none meets the length and height limits, it returns false and
        // leaves the refs unchanged.
        for (int i = 0; i < 10; ++i)
        {
            int idxSrc = Random.Range(0, maxIdx + 1);
            int idxDest = Random.Range(idxSrc + 1, candidateAnchorPoints.Count);

            Vector2 pSrc = candidateAnchorPoints[idxSrc];
            Vector2 pDest = candidateAnchorPoints[idxDest];

            float dist = Vector2.Distance(pSrc, pDest);
            float heightDiff = Mathf.Abs(pSrc.y - pDest.y);

            if (dist >= constructionParams.garlandMinLength && dist <= constructionParams.garlandMaxLength && heightDiff < constructionParams.garlandMaxHeightDiff)
            {
                anchor0Idx = idxSrc;
                anchor1Idx = idxDest;
                valid = true;
                break;
            }
        }

        return valid;
    }

    public void ClearGhostPreviewOfZoneSelected()
    {
        zones_moods.LastSelected_zone?.ClearZoneGhostPreview(SignatureOrnament.OrnamentType.none);
    }

    /// <summary>
    /// Orders the endpoints so the smaller x comes first; when the x values are equal, point2 comes
    /// first. The platform is then registered with the active save.
    /// </summary>
    public OisterPlatform GeneratePlatformObject(Vector2 point1, Vector2 point2, bool usePlatformDefaultPadding = true)
    {
        OisterPlatform p = signatures.platforms.extractRandom() as OisterPlatform;

        if (point1.x < point2.x)//keep it simple, platform started left anyway
        {
            p.updateShape(point1, point2, usePlatformDefaultPadding);
        }
        else
        {
            p.updateShape(point2, point1, usePlatformDefaultPadding);
        }
        SaveMgr.SaveActive.injectSerializer(p);

        return p;
    }
    /// <summary>
    /// Always takes the first ladder entry. The local top is raised by 1.5, so a bottom of (0,0)
    /// and a top of (0,4) give a local top of (0,5.5).
    /// </summary>
    public OisterLadder GenerateLadderObject(Vector2 ladderBottom, Vector2 ladderTop)
    {
        OisterLadder l = signatures.ladders.extractSpecific(0) as OisterLadder;

        float ladderTopHeightOffset = 1.5f; //ladders anchor is based on the roots bbox, not on its own
        Vector3 ladderWorldPos = ladderBottom;
        Vector2 ladderLocalTopPos = ladderTop - ladderBottom + (Vector2.up * ladderTopHeightOffset);

        l.transform.position = ladderWorldPos;
        l.VisualUtil.setNewTop(ladderLocalTopPos);

        SaveMgr.SaveActive.injectSerializer(l);

        return l;
    }

    /// <summary>
    /// The node sits at the buildable's position and holds one item keyed by the hash of its serial
    /// uid. The item is typed building for an OisterBuilding and platform for anything else.
    /// </summary>
    public ConstructionNavNode CreateBuildableRootNode(OisterBuildable buildable)
    {
        ConstructionNavNode node = new ConstructionNavNode(buildable.transform.position);
        NodeItemType itemType = buildable is OisterBuilding ? NodeItemType.building : NodeItemType.platform;
        node.AddItem(buildable.GetSerialUid().GetHashCode(), buildable.GetSerialUid(), itemType, true);
        navGraph.AddNode(node, false);

        return node;
    }

    /// <summary>
    /// Returns true as soon as the segment crosses any buildable's AbsoluteBounds. Otherwise it
    /// raycasts the Ground layer from a towards b, limited to the segment's length.
    /// </summary>
    public bool DoesLineOverlapsAnyItem(Vector3 a, Vector3 b)
    {
        foreach (OisterBuildable ob in TinyFacebook.getGroup<OisterBuildable>())
        {
            if (CheckCollisionAgainstLine(ob.AbsoluteBounds, a, b))
            {
                return true;
            }
        }

        Vector2 dirAtoB = b - a;
        LayerMask mask = LayerMask.GetMask("Ground");
        RaycastHit2D hit = Physics2D.Raycast(a, dirAtoB.normalized, dirAtoB.magnitude, mask);

        if (hit)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A hit counts only when its distance along the ray lies strictly between 0 and the segment
    /// length. A zero-length segment gives a magnitude of 0 and so returns false.
    /// </summary>
    public bool CheckCollisionAgainstLine(Bounds worldBounds, Vector3 a, Vector3 b)
    {
        Vector3 dir = b - a;
        float t;
        bool intersect = worldBounds.IntersectRay(new Ray(a, dir.normalized), out t);
        return intersect && (t > 0 && t < dir.magnitude);
    }
    /// <summary>
    /// The unit vector perpendicular to that going from the point a to point b, normal is just its synonym
    /// </summary>
    /// <returns></returns>
    Vector2 GetNormal(Vector2 a, Vector2 b)
    {
        // Perpendicular turns the direction a quarter turn counterclockwise, so a=(0,0) and
        // b=(2,0) give (0,1). A zero-length segment gives the zero vector.
        return Vector2.Perpendicular((b - a).normalized);
    }
    /// <summary>
    /// Absolute angle of the segment (a, b) relative  to the x axis
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public float GetAbsoluteSlope(Vector2 a, Vector2 b)
    {
        // Because the signed slope lies in [-90, 90], this result lies in [0, 90].
        return Mathf.Abs(GetSignedSlope(a, b));
    }
    /// <summary>
    /// Signed angle of the segment (a, b) relative to the x axis
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public float GetSignedSlope(Vector2 a, Vector2 b)
    {
        // A direction pointing left is flipped to point right, which keeps the angle within [-90,
        // 90]. Against Vector2.right, the atan2 terms reduce to atan2(y, x). For example, a=(0,0)
        // and b=(-1,1) flip to (0.707,-0.707) and give -45. A straight-down segment is not flipped
        // and gives -90.
        Vector2 vec = (b - a).normalized;

        if (Vector2.Dot(Vector2.right, vec) < 0)
        {
            vec = -vec;
        }

        float angle_signed = Mathf.Atan2(vec.y * Vector2.right.x - vec.x * Vector2.right.y,
                        vec.x * Vector2.right.x + vec.y * Vector2.right.y) * 180 / Mathf.PI;

        return angle_signed;
    }



    #region serialization
    /// <summary>
    /// False while saved buildables are being re-placed, and true once all three meta types have
    /// been processed.
    /// </summary>
    bool _deserialize;
    public bool HasDeserialize => _deserialize;

    protected override void setupDelayed()
    {
        base.setupDelayed();

        _deserialize = false;

        StartCoroutine(execRePlace());
    }

    IEnumerator execRePlace()
    {
        yield return placeSaveBuilt(MetaType.building);
        yield return placeSaveBuilt(MetaType.flower);
        yield return placeSaveBuilt(MetaType.sculpture);

        _deserialize = true;
    }

    // stop answering if none answering after this period of waiting
    const float replace_timeout = 30f;

    #region re-place save

    /// <summary>
    /// Keeps signatures that are known and constructed, codex entries included.
    /// </summary>
    protected List<SignatureBuildable> GetBuilt(MetaType mt)
    {
        List<EncyclopedicPage> entries = Encyclopedia.Instance.GetPagesOfMetaType(mt).ToList();
        List<SignatureBuildable> availables = new List<SignatureBuildable>();

        for (int i = 0; i < entries.Count; i++)
        {
            SignatureBuildable s = entries[i].Signature as SignatureBuildable;

            if (s == null)
                continue;

            if (s.IsKnown && s.IsConstructed)
                availables.Add(s);
        }

        return availables;
    }

    /// <summary>
    /// Starts every placement at once, then counts answers, failures included, until all have
    /// answered or the timeout passes.
    /// </summary>
    IEnumerator placeSaveBuilt(MetaType mt)
    {
        List<SignatureBuildable> bs = GetBuilt(mt);

        if (bs.Count > 0)
        {
            var oPlaced = new List<OisterBuildable>();

            // answers from start, failures can be out of order but only in the case of unknown
            int answered = 0;

            for (int i = 0; i < bs.Count; i++)
            {
                var b = bs[i];

                // Passes true, as BuildBySignature does for unanimated placement. b is declared
                // inside the loop body, so each callback captures its own signature.
                StartCoroutine(execPlace(b.Identity, true, (instance) => 
                {
                    answered++;

                    if (instance == null)
                    {
                        Debug.LogError($"deserial<{mt}>: could not re-place {b.Identity}");
                        return;
                    }

                    oPlaced.Add(instance);
                }));
            }

            // The same limit also bounds the construction wait below, so the 30 seconds of real
            // time cover both phases together.
            float limit = Time.realtimeSinceStartup + replace_timeout;
            yield return new WaitUntil(() => answered >= bs.Count || Time.realtimeSinceStartup > limit);

            if (answered < bs.Count)
            {
                Debug.LogError($"deserial<{mt}>: timeout, only x{answered}/{bs.Count} placements answered, " +
                    $"village boot goes on");
            }

            // foreach prevents realization wait
            var oArray = oPlaced.ToArray();

            // Iterating a copy keeps callbacks that answer after the timeout from changing oPlaced
            // during the loop. Items are waited on one after another.
            foreach (var o in oArray)
            {
                // sync via serialize after pretty place realization (spans 1-4 cycles already)
                yield return new WaitUntil(() => o.IsStateConstructed || Time.realtimeSinceStartup > limit);

                // A buildable that is still unconstructed is only logged, and the boot carries on.
                if (!o.IsStateConstructed)
                {
                    Debug.LogError($"deserial<{mt}>: {o.signature.Identity} not constructed in time");
                }
            }
        }
    }
    #endregion
    #endregion
}
