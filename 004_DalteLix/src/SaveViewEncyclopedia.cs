using System;
using UnityEngine;
using selnelix.save;

public static class SaveViewEncyclopedia //* all the get/set are knitted here
{
    private const string SEEN_KEY = "seen:";

    public static SignatureFarmables.FarmableSaveData getFarmableBlob(SignatureFarmables s) {
        // With no save loaded this returns default, which GetBuildableSlot reads as -1.
        if (!SaveMgr.HasSave) return default;
        EncyclopedicData ed = FetchData(s.Identity);
        return ed.fetchSpecificBlob<SignatureFarmables.FarmableSaveData>();
    }
    public static SignatureBuildable.BuildableSaveData getBuildableBlob(SignatureBuildable s) {
        if (!SaveMgr.HasSave) return default;
        EncyclopedicData ed = FetchData(s.Identity);
        return ed.fetchSpecificBlob<SignatureBuildable.BuildableSaveData>();
    }
    public static int GetBuildableSlot(SignatureBuildable s) {
        SignatureBuildable.BuildableSaveData data = getBuildableBlob(s);
        if (data == null) return -1; // not in place
        return data.slot;
    }
    public static bool SetSignatureSeen(SignatureEncyclopedia s) {
        // sure it is known at that point; if you read a sign, you unlocked the guardian, with the rules.onEncycloUnlock thingy
        EncyclopedicData en = FetchData(s.Identity);
        // and show case signatures with no quantity
        if (en != null && !en.seen) {
            // Returns true only on the first change; later calls return false and dirty nothing.
            en.seen = true;
            // Seen and revealed dirty the same "seen:" key for one identity.
            SaveMgr.SaveRuntime.setDirty(SEEN_KEY + s.Identity.ToString());
            return true;
        }
        return false;
    }
    // when quantity is show, set revealed
    public static bool SetRevealed(SignatureEncyclopedia s) {
        // sure it is known at that point; if you read a sign, you unlocked the guardian, with the rules.onEncycloUnlock thingy
        EncyclopedicData en = FetchData(s.Identity);
        // and show case signatures with no quantity
        if (en != null && !en.revealed) {
            en.revealed = true;
            SaveMgr.SaveRuntime.setDirty(SEEN_KEY + s.Identity.ToString());
            return true;
        }
        return false;
    }
    public static bool IsDisabled(SignatureEncyclopedia s) {
        // sure it is known at that point; if you read a sign, you unlocked the guardian, with the rules.onEncycloUnlock thingy
        if (!Encyclopedia.Instance.Contains(s)) return false;
        EncyclopedicData en = FetchData(s.Identity);
        return en.disabled;
    }
    public static void SetDisabled(SignatureEncyclopedia s, bool flag) {
        // sure it is known at that point; if you read a sign, you unlocked the guardian, with the rules.onEncycloUnlock thingy
        if (!Encyclopedia.Instance.Contains(s)) return;
        EncyclopedicData en = FetchData(s.Identity);
        en.disabled = flag;
    }

    public static EncyclopedicData Add(SignatureEncyclopedia sign, int qty = 1) {
        // sure it is known at that point; if you read a sign, you unlocked the guardian, with the rules.onEncycloUnlock thingy
        TinyIdentity id = sign.Identity;
        // Needs a loaded save: FetchData returns null without one.
        EncyclopedicData en = FetchData(id);
        // Discovery events fire only when quantity goes from zero or below to positive; adding 0
        // or a negative amount never fires them.
        if (en.quantity <= 0 && qty > 0) {
            Terbosity.flow("encyclo", $"{sign} +discovered");
            SaveViewEvents.PostGlobals.onDiscoveredIdentity(id);
            SaveViewEvents.PostPick.onDiscoveredIdentity(id);
        }
        en.quantity += qty;
        // AddItem runs on every Add at or above the threshold, not only when crossing it: with
        // UnlockQuantity 3 and steps of 1, the third and fourth calls both reach it.
        if (en.quantity >= sign.UnlockQuantity) {
            Terbosity.flow("encyclo", $"{sign} +unlocked");
            Encyclopedia.Instance.AddItem(sign);
        }
        return en;
    }

    public static int Count(SignatureEncyclopedia sign) {
        return Count(sign.Identity);
    }
    public static int Count(TinyIdentity id) {
        // sure it is known at that point; if you read a sign, you unlocked the guardian, with the rules.onEncycloUnlock thingy
        EncyclopedicData en = GetData(id);
        // GetData never creates a blob, so counting an unknown identity gives 0 and leaves the
        // save unchanged.
        if (en == null) return 0;
        return en.quantity;
    }

    public static bool IsUnlockedLesson(SignatureEncyclopedia sign) {
		// One step past the unlock: with UnlockQuantity 2 the lesson opens at count 3.
		return (Count(sign) >= sign.UnlockQuantity+1); //** revealed when n+1
    }
    public static bool IsUnlocked(SignatureEncyclopedia sign) {
        // sure it is known at that point; if you read a sign, you unlocked the guardian, with the rules.onEncycloUnlock thingy
        if (!SaveMgr.HasSave) return false;
        if (Encyclopedia.Instance.Contains(sign.Identity)) return true;
        return false;
    }
    public static bool IsSubpartUnlocked(SignatureEncyclopedia sign, int subpart) {
        PostOffice post = PostOffice.fetchPost("PO&pick");
        // Postcard key joins the sub identity and the subpart index with "-".
        string key = sign.IdentitySub + "-" + subpart;
        return post.hasPostcard(key);
    }
    
    public static EncyclopedicData FetchData(TinyIdentity id) {
        if (!SaveMgr.HasSave) return null;
        EncyclopedicData data;
        var existing = GetData(id); 
        if (existing == null) {
            // Create on miss: the new blob is injected into the active save so later GetData calls
            // find it.
            data = new EncyclopedicData(id);
            SaveMgr.SaveActive.injectBlob(data);
        } else {
            data = existing;
        }
        return data;
    }
    
    public static EncyclopedicData GetData(TinyIdentity id) {
        EncyclopedicData data = null;
        // No HasSave check here; a null active save simply yields null.
        if (SaveMgr.SaveActive != null) {
            var couple = SaveMgr.SaveActive.getCouple(SaveQuery.genEncycloDataGUID(id));
            if (couple != null) {
				data = couple.IBlob as EncyclopedicData;
            }
        }
        return data;
    }
}
