using UnityEngine;

/// <summary>
/// Platform the construction lays between two points: it spans them (with its padding at both
/// ends when asked) and keeps them in the save.
/// </summary>
public class OisterPlatform : OisterBase, iTiniesSavable, IFactoryRandomPoolObject
{
    [Tooltip("extra length at each end")]
    [SerializeField]
    float defaultPadding;

    Vector2 left;
    Vector2 right;
    bool padded;

    PlatformSaveData save => SaveBlob as PlatformSaveData;

    /// <summary>
    /// The variant path it was made for (the scaffold factory names it so).
    /// </summary>
    public string GetCandidateName() => name;

    /// <summary>
    /// Made by the construction: a new serial in the village the first time it is asked.
    /// </summary>
    public override string GetSerialUid()
    {
        if (!serial.HasSuffix)
        {
            serial.miome = "village_common";
            serial.regenSuffix();
        }
        return serial.GetSUIDBuffered();
    }

    /// <summary>
    /// Spans from left to right: centred between them, turned along them, as long as they are
    /// apart (plus the padding at each end).
    /// </summary>
    public void updateShape(Vector2 left, Vector2 right, bool usePlatformDefaultPadding)
    {
        this.left = left;
        this.right = right;
        padded = usePlatformDefaultPadding;
        Vector2 span = right - left;
        float length = span.magnitude + (padded ? 2f * defaultPadding : 0f);
        Vector2 middle = (left + right) * 0.5f;
        transform.position = new Vector3(middle.x, middle.y, transform.position.z);
        transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(span.y, span.x) * Mathf.Rad2Deg);
        var scale = transform.localScale;
        transform.localScale = new Vector3(length, scale.y, scale.z);
    }

    public override iTinyBlob createBlob() => new PlatformSaveData(this);

    public override selnelix.save.iSaveBlob serialize()
    {
        base.serialize();
        if (save != null)
        {
            save.left = left;
            save.right = right;
            save.padded = padded;
        }
        return save;
    }

    public override void deserialize(selnelix.save.iSaveBlob blob)
    {
        bool saved = blob is PlatformSaveData;
        base.deserialize(blob);
        if (saved)
        {
            updateShape(save.left, save.right, save.padded);
        }
    }

    [System.Serializable]
    public class PlatformSaveData : TaveBlobBase
    {
        public Vector2 left;
        public Vector2 right;
        public bool padded;

        public PlatformSaveData(selnelix.save.iSaveSerializer serializer) : base(serializer) { }

        protected override string stringify()
        {
            return base.stringify() + " " + left + " > " + right + (padded ? " +padded" : string.Empty);
        }
    }
}
