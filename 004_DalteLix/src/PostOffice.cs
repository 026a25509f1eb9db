using System;
using System.Collections.Generic;
using DalteLix.Phyla;
using selnelix.save;

/// <summary>
/// Save blob of postcards: string keys posted once when something happens (an identity
/// discovered, a part picked up, a building constructed, an event closed) and checked later.
/// Post offices are named "PO&amp;name" and live in the active save.
/// </summary>
[Serializable]
public class PostOffice : SaveBlobBase
{
    const string po_prefix = "PO&";

    List<string> postcards = new List<string>();

    public PostOffice(string poUID) : base(filterUid(poUID))
    {
    }

    /// <summary>
    /// The save uid of a post office: the name with the "PO&amp;" prefix, added when missing.
    /// </summary>
    public static string filterUid(string poUID)
    {
        if (poUID.StartsWith(po_prefix)) return poUID;
        return po_prefix + poUID;
    }

    /// <summary>
    /// The post office of this name in the active save, created on first use; null without a save.
    /// </summary>
    public static PostOffice fetchPost(string poUID)
    {
        return SaveViewEvents.fetchPost(poUID);
    }

    /// <summary>
    /// The post office of this name already in the active save; null when there is none.
    /// </summary>
    public static PostOffice fetchMiomePost(string poUID)
    {
        return SaveMgr.SaveActive?.getCoupleInstance<PostOffice>(filterUid(poUID));
    }

    public override void reactDeserialization()
    {
        base.reactDeserialization();
        postcards ??= new List<string>();
    }

    /// <summary>
    /// The postcards as events, in the order they were posted.
    /// </summary>
    public Postie.PostalEvent[] getHistory()
    {
        return postcards.ConvertAll(uid => new Postie.PostalEvent(uid)).ToArray();
    }

    public bool hasPostcard(string uid)
    {
        return postcards.Contains(uid);
    }

    /// <summary>
    /// Posts this key once; with dirty the save is marked dirty when it is new.
    /// </summary>
    public void sendPostcard(string uid, bool dirty)
    {
        if (postcards.Contains(uid)) return;
        postcards.Add(uid);
        Terbosity.flow("post", suid + " +" + uid);
        if (dirty) SaveMgr.SaveActive?.setDirty("postcard:" + uid);
    }

    public void onDiscoveredIdentity(TinyIdentity id)
    {
        sendPostcard(id.sub, true);
    }

    /// <summary>
    /// Part n of an identity, posted as "sub-n".
    /// </summary>
    public void onPickupSubPart(TinyIdentity id, int sub)
    {
        sendPostcard(id.sub + "-" + sub, true);
    }

    public void onConstructedBuilding(SignatureBuilding sign)
    {
        sendPostcard(sign.IdentitySub, true);
    }

    protected override string stringify()
    {
        return base.stringify() + " postcards x" + postcards.Count;
    }
}
