using System;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Phyla;
using selnelix.save;

/// <summary>
/// What the player has collected: one page per identity, kept in the active save. Adding an item
/// also adds the items it unlocks.
/// </summary>
[Serializable]
public class Encyclopedia : SaveBlobBase
{
    const string encyclopedia_uid = "encyclopedia";

    /// <summary>
    /// The encyclopedia of the active save, created on first use; null without a save.
    /// </summary>
    public static Encyclopedia Instance => SaveDispatcher.Fetch<Encyclopedia>();

    List<EncyclopedicPage> pages = new List<EncyclopedicPage>();

    public Encyclopedia() : base(encyclopedia_uid)
    {
    }

    public override void reactDeserialization()
    {
        base.reactDeserialization();
        pages ??= new List<EncyclopedicPage>();
    }

    /// <summary>
    /// Adds a page for this signature and then its dependencies. An item already in is left as it
    /// is, so dependency chains that loop end there.
    /// </summary>
    public void AddItem(SignatureEncyclopedia sign)
    {
        if (sign == null) return;
        if (Contains(sign)) return;
        pages.Add(new EncyclopedicPage(sign));
        Terbosity.flow("encyclo", "+page " + sign.Identity);
        SaveMgr.SaveActive?.setDirty("encyclo:" + sign.Identity);
        sign.doUnlockDependencies();
    }

    /// <summary>
    /// Adds a page for an identity alone (its signature is looked up when asked).
    /// </summary>
    public void AddItemByIdentity(TinyIdentity id)
    {
        if (Contains(id)) return;
        pages.Add(new EncyclopedicPage(id));
        SaveMgr.SaveActive?.setDirty("encyclo:" + id);
    }

    public bool Contains(SignatureEncyclopedia sign)
    {
        if (sign == null) return false;
        return Contains(sign.Identity);
    }

    public bool Contains(TinyIdentity id)
    {
        foreach (var page in pages)
        {
            if (page.identity.compare(id)) return true;
        }
        return false;
    }

    public int Count(MetaType meta)
    {
        return pages.Count(p => p.identity.meta == meta);
    }

    /// <summary>
    /// Pages whose signature is a T (resolved through the guardian's library).
    /// </summary>
    public int Count<T>() where T : SignatureEncyclopedia
    {
        return pages.Count(p => p.Signature is T);
    }

    /// <summary>
    /// The signatures of the pages that are a T, in page order.
    /// </summary>
    public List<T> GetSignatures<T>() where T : SignatureEncyclopedia
    {
        return pages.Select(p => p.Signature).OfType<T>().ToList();
    }

    public IEnumerable<EncyclopedicPage> GetPagesOfMetaType(MetaType meta)
    {
        return pages.Where(p => p.identity.meta == meta);
    }

    protected override string stringify()
    {
        return base.stringify() + " pages x" + pages.Count;
    }
}
