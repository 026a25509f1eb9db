/*
 * Garland ornament drawn as a simulated rope. init takes the anchors from the sprite-shape
 * spline's first and last points, builds a rope of default slack length, settles it and draws it.
 * setup moves the anchors and recenters the object. The fixed update steps the rope only while
 * simulation is enabled and redraws it from the particles. The save keeps only the anchors and
 * length, and deserialize rebuilds the rope through setup.
 */
using DalteLix.Newton;
using UnityEngine;
using UnityEngine.U2D;

public class OisterGarland : OisterOrnament, iTiniesSavable, selnelix.save.iSaveSerializer, selnelix.save.iSaveSignature, iTiniesFacebook, fwp.industries.facebook.IFacebook {

    private Rope rope;
    private SpriteShapeController sshapeController;

    //inspector set up
    public Vector2[] anchorPoints;

    /// <summary>
    /// Target spacing handed to initWithLength when the rope is rebuilt.
    /// </summary>
    private float averageDistanceBetweenRopeParticles = 3f;

    DataGarland save => SaveBlob as DataGarland;

    public override iTinyBlob createBlob() { return new DataGarland(this); }

    protected override void build() {
        base.build();
        init();
    }

    [ContextMenu("Init Rope")]
    public void init() {
        sshapeController = gameObject.GetComponent<SpriteShapeController>();

        // Anchors are in world space: the object position plus the spline's local first and last
        // points.
        anchorPoints = new Vector2[2];
        anchorPoints[0] = transform.position + sshapeController.spline.GetPosition(0);
        anchorPoints[1] = transform.position + sshapeController.spline.GetPosition(sshapeController.spline.GetPointCount() - 1);

        rope = new Rope(1);
        updateRopeLength(getDefaultLength());
        // Settle before the first draw so the garland hangs instead of showing its initial layout.
        rope.simulateToReachRestPosition(Time.fixedDeltaTime);
        updateVisual();
    }

    public void setup(Vector2 startAnchor, Vector2 endAnchor, float ropeLength) {
        anchorPoints[0] = startAnchor;
        anchorPoints[1] = endAnchor;
        // The midpoint becomes the spline origin; anchors (0,0) and (4,2) put the object at (2,1).
        transform.position = (anchorPoints[0] + anchorPoints[1]) * 0.5f;
        updateRopeLength(ropeLength);
        rope.simulateToReachRestPosition(Time.fixedDeltaTime);
        updateVisual();
    }

    //getters
    public Rope getRope() { return rope; }
    /// <summary>
    /// Half a circle over the anchor gap gives slack: a gap of 4 gives 2π, about 6.28.
    /// </summary>
    public float getDefaultLength() { return Vector2.Distance(anchorPoints[0], anchorPoints[1]) * 0.5f * Mathf.PI; }


    public float getLength() { return rope.getRopeLength(); }

    public Vector2[] getAnchors() { return anchorPoints; }

    public float getAnchorsDistance() { return Vector2.Distance(anchorPoints[0], anchorPoints[1]); }

    /// <summary>
    /// Rebuilds the rope from scratch between the anchors, replacing any simulated particle state.
    /// </summary>
    public void updateRopeLength(float newLength) { rope.initWithLength(newLength, averageDistanceBetweenRopeParticles, anchorPoints[0], anchorPoints[1]); }

    public void updateVisual() {
        //update visual
        int nbParticles = rope.getNumParticles();

        //empty the spline
        sshapeController.spline.Clear();
        // Refills the spline with placeholder points, one per particle.
        for (int i = 0; i < nbParticles; i++) {
            sshapeController.spline.InsertPointAt(0, Vector2.zero); //point are inserted from the end so it will be reversed
        }

        Vector2 splineCenter = transform.position;
        for (int i = 0; i < nbParticles; i++) {
            // Spline points are local, so the object position is subtracted from each particle.
            sshapeController.spline.SetPosition(i, rope.particles[i].position - splineCenter);
        }
        // Only interior points get smoothed tangents, since the endpoints lack a neighbor on one
        // side.
        for (int i = 1; i < nbParticles - 1; i++) {
            //tangent manual
            Vector2 tangent = (rope.particles[i + 1].position - rope.particles[i - 1].position).normalized;
            sshapeController.spline.SetTangentMode(i, ShapeTangentMode.Continuous);
            sshapeController.spline.SetLeftTangent(i, -tangent);
            sshapeController.spline.SetRightTangent(i, tangent);
        }

        sshapeController.RefreshSpriteShape();
    }

    [ContextMenu("Enable Rope Physics")]
    void enableRopePhysics() { rope.simulate = true; }

    protected override void updatefixed() {
        base.updatefixed();
        if (rope.simulate) {
            rope.fixedUpdate(Time.fixedDeltaTime);
            updateVisual();
        }
    }

    public override selnelix.save.iSaveBlob serialize() {
        base.serialize();

        // Anchors are copied into serializable vectors, sized to the current anchor array.
        save.anchors = new SerializableVector2[anchorPoints.Length];
        for (short i = 0; i < anchorPoints.Length; i++) {
            save.anchors[i] = new SerializableVector2(anchorPoints[i]);
        }
        // Saves the rope's own length, so a length given to setup comes back on load.
        save.length = getLength();

        return save; //Note that serializing the rope is way too memory intensive
    }
    public override void deserialize(selnelix.save.iSaveBlob blob) {
        base.deserialize(blob);

        // Needs at least two saved anchors; rebuilds and resettles the rope at the saved length.
        setup(save.anchors[0].ToVector2(), save.anchors[1].ToVector2(), save.length);
    }

    [System.Serializable]
    public class DataGarland : TaveBlobBase {

        public SerializableVector2[] anchors;
        public float length;

        /// <summary>
        /// Also assumes two anchors are present.
        /// </summary>
        protected override string stringify() { return base.stringify() + string.Format(" anchors {0}/{1} & length: {2}", anchors[0], anchors[1], length); }

        public DataGarland(selnelix.save.iSaveSerializer serializer) : base(serializer) { }
    }
}
