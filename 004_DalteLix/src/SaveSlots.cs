using System;
using UnityEngine;

// Tell whether the current build has multiple save slots (full game).
// Demo build defines DEMO_ONE_SAVE → single slot (index 0).
public static class SaveSlots {
    public const int slot_count = 3;
    public const int slot_none = -1;
    public const int slot_default = 0;

    public static bool IsSingleSlot {
        get {
#if DEMO_ONE_SAVE
            return true;
#else
            return false;
#endif
        }
    }

    // --- filename & path ---

    public static bool isValid(int slot) {
        return slot >= 0 && slot < slot_count;
    }

    public static string getFileName(int slot) {
        if (slot <= 0) return "save";
        return "save_" + (slot + 1);
    }

    public static string getPath(int slot) {
        return selnelix.save.SaveFileSystem.System.GetStoragePath() + getFileName(slot) + ".save";
    }

    // invert getFileName : filename -> slot index (-1 if unknown)
    public static int getIndex(string fileName) {
        if (string.IsNullOrEmpty(fileName)) return slot_none;
        fileName = fileName.Replace(".save", string.Empty);
        for (int i = 0; i < slot_count; i++) {
            if (getFileName(i) == fileName) return i;
        }
        return slot_none;
    }

    public static int getIndex(selnelix.save.SaveDiskEntity sd) {
        if (sd == null) return slot_none;
        return getIndex(sd.FileName);
    }

    // index of the slot currently in memory (slot_none if no save loaded)
    public static int ActiveSlot => getIndex(SaveMgr.SaveActive);

    // index of the session runtime save (slot_none if outside a story file)
    public static int RuntimeSlot => getIndex(SaveMgr.SaveRuntime);

    // current slot, defaulting to the default slot when none is loaded
    public static int ActiveOrDefault => isValid(ActiveSlot) ? ActiveSlot : slot_default;

    // --- file lifecycle ---

    public static bool isActive(int slot) {
        return isValid(slot) && ActiveSlot == slot;
    }

    public static bool hasFile(int slot) {
        if (!isValid(slot)) return false;
        if (!selnelix.save.SaveFileSystem.HasSystem) return false;
        return selnelix.save.SaveFileSystem.System.HasPhysicalFile(getPath(slot));
    }

    // first occupied slot in index order (slot_none if the disk is empty)
    public static int getFirstUsed() {
        for (int i = 0; i < slot_count; i++) {
            if (hasFile(i)) return i;
        }
        return slot_none;
    }

    // first free slot in index order (slot_none if all used)
    public static int getFirstFree() {
        for (int i = 0; i < slot_count; i++) {
            if (!hasFile(i)) return i;
        }
        return slot_none;
    }

    // --- persisted choice (user settings, device-wide) ---

    private const string last_slot_key = "save_last_slot";

    // last chosen slot, default slot when unset or invalid
    public static int LastSlot {
        get {
            int slot;
            if (int.TryParse(fwp.settings.MgrUserSettings.getString(last_slot_key, slot_default.ToString())
                , out slot) && isValid(slot)) {
                return slot;
            }
            return slot_default;
        }
        set {
            if (!isValid(value)) return;
            fwp.settings.MgrUserSettings.setString(last_slot_key, value.ToString());
        }
    }

    // slot read at boot : last chosen slot if it holds a file,
    // else falls back on the first slot with a file, else none
    public static int getBootSlot() {
        int last = LastSlot;
        if (hasFile(last)) return last;
        return getFirstUsed();
    }

    // --- lifecycle events ---

    // fires after a slot is loaded, created, deleted or copied to
    public static event Action<int> onSlotChanged;

    // --- persistence ---

    // swap memory for an existing slot file
    public static bool load(int slot) {
        if (SaveMgr.IsSaving) {
            Debug.LogWarning("slot.load : can't swap slot while saving");
            return false;
        }
        if (!hasFile(slot)) {
            Debug.LogWarning("slot.load : no file for slot#" + slot);
            return false;
        }
        // reads the file only : binding it to memory is explicitly done below,
        // keeping slot.load / save.load as two distinct contexts for debug
        var sd = SaveMgr.tryLoad(getFileName(slot));
        if (sd == null) return false;
        SaveMgr.assignSave(sd);
        if (Application.isPlaying) LastSlot = slot;
        onSlotChanged?.Invoke(slot);
        return true;
    }

    // bind a fresh, empty save to a slot
    // writeToDisk false : virgin, nothing written until first real save
    // (slot emptiness test relies on that guarantee)
    public static TiniesSaveDispatcher create(int slot, bool writeToDisk = true) {
        if (SaveMgr.IsSaving) {
            Debug.LogWarning("slot.create : can't create slot while saving");
            return null;
        }
        if (!isValid(slot)) return null;
        var sd = SaveMgr.doCreate(getFileName(slot), writeToDisk);
        if (Application.isPlaying) LastSlot = slot;
        onSlotChanged?.Invoke(slot);
        return sd;
    }

    public static bool delete(int slot) {
        if (SaveMgr.IsSaving) {
            Debug.LogWarning("slot.delete : can't delete slot while saving");
            return false;
        }
        if (!hasFile(slot)) return false;
        selnelix.save.SaveFileSystem.System.DoDelete(getPath(slot));
        if (isActive(slot)) {
            // keep memory coherent with disk
            create(slot, false);
        } else {
            onSlotChanged?.Invoke(slot);
        }
        return true;
    }

    public static bool copy(int from, int to) {
        if (SaveMgr.IsSaving) {
            Debug.LogWarning("slot.copy : can't copy slot while saving");
            return false;
        }
        if (from == to || !isValid(to) || !hasFile(from)) return false;
        // source is read only : loaded into the target slot, never into memory
        var sd = SaveMgr.tryLoad(getFileName(from));
        if (sd == null) return false;
        sd.FileName = getFileName(to);
        // fresh identity : copying a slot must not duplicate the saved session
        sd.guid = System.Guid.NewGuid().ToString();
        if (!sd.trySave()) return false;
        // reload from disk when the target is active
        if (isActive(to)) {
            return load(to);
        }
        onSlotChanged?.Invoke(to);
        return true;
    }

    // read-only blob view of a slot, without touching memory :
    // memory if the slot is active, else a raw disk read (null when empty)
    public static TiniesSaveDispatcher getSave(int slot) {
        if (isActive(slot)) return SaveMgr.SaveActive;
        if (!hasFile(slot)) return null;
        return SaveMgr.tryLoad(getFileName(slot));
    }

    // --- slot menu ---

    // immediate read of a slot for the slot menu, two levels of info :
    // exists : a save file is on disk
    // hasProgress : the file holds a played game (spawn data with current miome),
    // not just the title bootstrap that also creates the file at first boot
    public struct SlotInfo {
        public int slot;
        public bool exists;
        public bool isActive;
        public bool isLast;
        public bool hasProgress;
        public string timeSaved;
        public string miome;
        public string buildVersion;

        // free slot regardless of any leftover untouched file
        public bool IsEmpty => !hasProgress;

        public override string ToString() {
            return string.Format("slot#{0} exists?{1} active?{2} last?{3} progress?{4} @{5} {6} v{7}"
                , slot, exists, isActive, isLast, hasProgress, miome, timeSaved, buildVersion);
        }
    }

    public static SlotInfo getInfo(int slot) {
        var info = new SlotInfo {
            slot = slot,
            exists = hasFile(slot),
            isActive = isActive(slot),
            isLast = slot == LastSlot,
        };
        TiniesSaveDispatcher sd = getSave(slot);
        if (sd == null) return info;
        info.hasProgress = sd.HasSpawnDeets;
        info.buildVersion = sd.BuildVersion;
        if (info.exists) info.timeSaved = sd.TimeSaved;
        // miome comes from the persisted global spawn
        GlobalSpawn gs = sd.getCoupleInstance<GlobalSpawn>();
        if (gs != null && gs.HasSpawn) info.miome = gs.data.spawnData.miome;
        return info;
    }

    public static SlotInfo[] getInfos() {
        var infos = new SlotInfo[slot_count];
        for (int i = 0; i < slot_count; i++) {
            infos[i] = getInfo(i);
        }
        return infos;
    }

    // any played progress among the three slots
    public static bool hasAnyProgress(SlotInfo[] infos = null) {
        infos = infos ?? getInfos();
        foreach (SlotInfo info in infos) {
            if (info.hasProgress) return true;
        }
        return false;
    }

    // which slot should "continue" load :
    // last chosen slot when it has progress, else first slot with progress, else none
    public static int getContinueSlot(SlotInfo[] infos = null) {
        infos = infos ?? getInfos();
        int last = LastSlot;
        if (infos[last].hasProgress) return last;
        foreach (SlotInfo info in infos) {
            if (info.hasProgress) return info.slot;
        }
        return slot_none;
    }

    // slot fit for a virgin game : first fully empty slot, none when all hold progress
    public static int getNewGameSlot(SlotInfo[] infos = null) {
        infos = infos ?? getInfos();
        foreach (SlotInfo info in infos) {
            if (info.IsEmpty) return info.slot;
        }
        return slot_none;
    }

    // a played slot requires a confirmation (else it would be erased)
    public static bool needsEraseConfirm(int slot, SlotInfo[] infos = null) {
        if (!isValid(slot)) return false;
        if (infos != null) return infos[slot].exists;
        return hasFile(slot);
    }

    // --- slot choice commit ---

    // target slot made of last played game : bind it whatever its current content,
    // the story file itself refills the save afterwards
    public static bool prepareContinue(int slot) {
        if (isActive(slot)) {
            LastSlot = slot;
            return true;
        }
        return load(slot);
    }

    // target slot made of virgin game : expected empty, emptiness is enforced
    // and confirmed when the story file makes the first real save
    public static bool prepareNewGame(int slot) {
        if (!isValid(slot)) return false;
        if (isActive(slot)) {
            LastSlot = slot;
            return true;
        }
        return create(slot, false) != null;
    }
}
