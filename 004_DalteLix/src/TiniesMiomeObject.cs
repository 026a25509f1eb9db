using System.Collections;
using selnelix.save;
using UnityEngine;

/// <summary>
/// Presence that belongs to a miome: its serial names it as MIOME@SUFFIX (the miome of its scene
/// when it has no serial). Before it is ready, a savable one gets back the blob the active save
/// holds for it (if any), and the save keeps it up to date from then on; once ready it is linked
/// to its miome.
/// </summary>
public class TiniesMiomeObject : TiniesPresence
{
    [SerializeField]
    protected MiomeSignature serial = new MiomeSignature();

    bool _preexist;
    iTinyBlob _saveBlob;

    /// <summary>
    /// Placed in its scene with its serial (not made by a factory at runtime).
    /// </summary>
    public bool Preexist => _preexist;

    /// <summary>
    /// The blob of this object in the save (savable objects only, null before the delayed setup).
    /// </summary>
    protected iTinyBlob SaveBlob => _saveBlob;

    public virtual string GetSerialUid() => serial.GetSUIDBuffered();

    protected override void build()
    {
        base.build();
        _preexist = serial.HasSuffix;
    }

    protected override IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();
        if (string.IsNullOrEmpty(GetSerialUid()))
        {
            // no serial of its own: named after the miome of its scene
            serial.injectScene(gameObject.scene);
        }
        if (this is iSaveSerializer serializer && SaveMgr.HasSave)
        {
            var blob = SaveMgr.SaveActive.getCoupleInstance(GetSerialUid());
            if (blob != null)
            {
                deserialize(blob);
            }
            SaveMgr.SaveActive.injectSerializer(serializer);
        }
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        onMiomeLinked();
    }

    /// <summary>
    /// The object is ready in its miome.
    /// </summary>
    protected virtual void onMiomeLinked()
    {
    }

    /// <summary>
    /// Its miome is about to unload.
    /// </summary>
    public virtual void onMiomeUnloadEarly()
    {
    }

    // save (objects that are iTiniesSavable)

    public virtual iTinyBlob createBlob() => null;

    /// <summary>
    /// The blob, created on first call; overrides write their state into it.
    /// </summary>
    public virtual iSaveBlob serialize()
    {
        if (_saveBlob == null)
        {
            _saveBlob = createBlob();
        }
        return _saveBlob;
    }

    /// <summary>
    /// Keeps the blob read from the save, or a new one when the save holds none.
    /// </summary>
    public virtual void deserialize(iSaveBlob blob)
    {
        _saveBlob = blob as iTinyBlob;
        if (_saveBlob == null)
        {
            _saveBlob = createBlob();
        }
    }

    public override string stringifyOneLiner()
    {
        return base.stringifyOneLiner() + " " + serial.stringify();
    }

    public override string stringify()
    {
        var str = base.stringify();
        str += stringifyFormatStatus(Preexist, "preexist");
        if (_saveBlob != null)
        {
            str += "\nblob> " + _saveBlob;
        }
        return str;
    }
}
