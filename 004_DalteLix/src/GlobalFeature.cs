using System;
using DalteLix.Phyla;

/// <summary>
/// Data of the whole game held once in the save, under its type name, reached with
/// SaveDispatcher.Fetch. Missing fields of an older save are filled by initMissingData.
/// </summary>
[Serializable]
public abstract class GlobalFeature : iTinyBlob
{
    public string GetSerialUid() => GetType().Name;

    public virtual bool IsVerbose() => false;

    public abstract void initMissingData();

    public abstract void resetData();

    public virtual void reactDeserialization()
    {
        initMissingData();
    }

    public void setDirty(string context)
    {
        SaveMgr.SaveActive?.setDirty(GetType().Name + ":" + context);
    }

    public virtual string stringify() => "[" + GetType().Name + "]";

    public override string ToString() => stringify();
}
