using UnityEngine;

/// <summary>
/// Ladder the construction stands at a bottom point, up to a top it keeps in the save.
/// </summary>
public class OisterLadder : OisterBase, iTiniesSavable, IFactoryRandomPoolObject
{
    /// <summary>
    /// The visual of the ladder: its top pivot, set relative to the ladder's root.
    /// </summary>
    [System.Serializable]
    public class LadderVisual
    {
        public Transform top;

        public void setNewTop(Vector2 localTop)
        {
            top.localPosition = new Vector3(localTop.x, localTop.y, top.localPosition.z);
        }
    }

    [SerializeField]
    LadderVisual visual = new LadderVisual();

    LadderSaveData save => SaveBlob as LadderSaveData;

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

    public LadderVisual VisualUtil => visual;

    /// <summary>
    /// What the save keeps of the ladder is taken when it is serialized.
    /// </summary>
    public override selnelix.save.iSaveBlob serialize()
    {
        base.serialize();
        if (save != null)
        {
            save.bottom = transform.position;
            save.top = visual.top.localPosition;
        }
        return save;
    }

    public override iTinyBlob createBlob() => new LadderSaveData(this);

    public override void deserialize(selnelix.save.iSaveBlob blob)
    {
        bool saved = blob is LadderSaveData;
        base.deserialize(blob);
        if (saved)
        {
            transform.position = new Vector3(save.bottom.x, save.bottom.y, transform.position.z);
            visual.setNewTop(save.top);
        }
    }

    [System.Serializable]
    public class LadderSaveData : TaveBlobBase
    {
        public Vector2 bottom;
        public Vector2 top;

        public LadderSaveData(selnelix.save.iSaveSerializer serializer) : base(serializer) { }

        protected override string stringify()
        {
            return base.stringify() + " " + bottom + " ^ " + top;
        }
    }
}
