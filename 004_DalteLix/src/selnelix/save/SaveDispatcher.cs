using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DalteLix.Phyla;
using fwp.verbosity;
using UnityEngine;

namespace selnelix.save
{
    /// <summary>
    /// A save: the couples (uid, blob) it holds, written to and read from its file. Live objects
    /// registered as serializers give their blob again on each gather.
    /// </summary>
    [Serializable]
    public class SaveDispatcher : SaveDiskEntity
    {
        public string guid;
        uint serialVersion;
        string buildVersion;
        string timeSaved;
        List<SaveCouple> couples = new List<SaveCouple>();

        [NonSerialized] public bool ramOnly;
        [NonSerialized] bool dirty;
        [NonSerialized] protected string state;
        [NonSerialized] List<iSaveSerializer> serializers = new List<iSaveSerializer>();

        public uint SerialVersion { get => serialVersion; set => serialVersion = value; }
        public string BuildVersion => buildVersion;
        public string TimeSaved => timeSaved;
        public bool IsDirty => dirty;
        public string DisplayName => FileName + Ext;

        /// <summary>
        /// The save holds a played game: a global spawn with a place to spawn at.
        /// </summary>
        public bool HasSpawnDeets => getCoupleInstance<GlobalSpawn>()?.HasSpawn ?? false;

        public SaveDispatcher(string fileName, string ext, uint serialVersion) : base(fileName, ext)
        {
            guid = Guid.NewGuid().ToString();
            this.serialVersion = serialVersion;
            buildVersion = Application.version;
            state = "created";
        }

        public virtual bool isVerbose() => Verbosity.isToggled(VerbosityUniversal.save);

        public bool IsSerialVersionOlder(uint version) => serialVersion < version;

        /// <summary>
        /// The global blob of type T of the active save, created on first use.
        /// </summary>
        public static T Fetch<T>() where T : class, iSaveBlob, new()
        {
            var save = SaveMgr.SaveActive;
            if (save == null) {
                return null;
            }
            var instance = save.getCoupleInstance<T>();
            if (instance == null) {
                instance = new T();
                instance.reactDeserialization();
                save.injectBlob(instance);
            }
            return instance;
        }

        public void setDirty(string context = null)
        {
            dirty = true;
            state = "dirty:" + context;
            if (isVerbose()) {
                Debug.Log("save.dirty " + FileName + " : " + context);
            }
        }

        public virtual void onAssignedToSlot()
        {
            state = "assigned";
            serializers.RemoveAll(s => s == null);
        }

        /// <summary>
        /// Back to an empty save: every couple is dropped.
        /// </summary>
        public virtual void clear(string infoContext)
        {
            couples.Clear();
            setDirty("clear:" + infoContext);
        }

        // couples

        static string UidOf(iSaveBlob blob) => blob.GetSerialUid() ?? blob.GetType().FullName;

        public void injectBlob(iSaveBlob blob)
        {
            if (blob == null) {
                return;
            }
            string uid = UidOf(blob);
            var couple = getCouple(uid);
            if (couple != null) {
                couple.IBlob = blob;
            }
            else {
                couples.Add(new SaveCouple(uid, blob));
            }
        }

        public SaveCouple getCouple(string uid) => couples.FirstOrDefault(c => c.uid == uid);

        public iSaveBlob getCoupleInstance(string uid) => getCouple(uid)?.IBlob;

        public T getCoupleInstance<T>() where T : class => couples.Select(c => c.IBlob).OfType<T>().FirstOrDefault();

        public T getCoupleInstance<T>(string uid) where T : class => getCouple(uid)?.IBlob as T;

        public List<T> getCoupleInstances<T>() where T : class => couples.Select(c => c.IBlob).OfType<T>().ToList();

        /// <summary>
        /// The blob of type T, created when the save has none.
        /// </summary>
        public T getBlob<T>() where T : class, iSaveBlob, new()
        {
            var blob = getCoupleInstance<T>();
            if (blob == null) {
                blob = new T();
                injectBlob(blob);
            }
            return blob;
        }

        // live serializers

        /// <summary>
        /// Registers a live object: its blob is taken now and again on each gather.
        /// </summary>
        public void injectSerializer(iSaveSerializer serializer)
        {
            if (serializer == null) {
                return;
            }
            if (!serializers.Contains(serializer)) {
                serializers.Add(serializer);
            }
            injectBlob(serializer.serialize());
            var couple = getCouple(serializer.GetSerialUid());
            if (couple != null) {
                couple.ISerializer = serializer;
            }
        }

        public UniTask<bool> gather() => gather(null, false);

        /// <summary>
        /// Takes the blobs of the live serializers (those of one miome when given; nullSerials
        /// then forgets them, as the miome goes away). True when anything was taken.
        /// </summary>
        public UniTask<bool> gather(string miomeUid, bool nullSerials)
        {
            bool gathered = false;
            foreach (var s in serializers.ToArray()) {
                if (s == null || (s is UnityEngine.Object o && o == null)) {
                    serializers.Remove(s);
                    continue;
                }
                string uid = s.GetSerialUid();
                if (!string.IsNullOrEmpty(miomeUid) && (uid == null || !uid.StartsWith(miomeUid))) {
                    continue;
                }
                var blob = s.serialize();
                if (blob != null) {
                    injectBlob(blob);
                    gathered = true;
                }
                if (!string.IsNullOrEmpty(miomeUid) && nullSerials) {
                    serializers.Remove(s);
                }
            }
            return UniTask.FromResult(gathered);
        }

        // disk

        /// <summary>
        /// Writes the save to its file; false for a save held in memory only, or when the write
        /// failed.
        /// </summary>
        public bool trySave()
        {
            if (ramOnly || !SaveFileSystem.HasSystem) {
                return false;
            }
            timeSaved = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            buildVersion = Application.version;
            if (!SaveFileSystem.System.DoSave(this)) {
                return false;
            }
            dirty = false;
            state = "saved";
            return true;
        }

        /// <summary>
        /// Writes a copy of this save to the file of that name; this save keeps its own file.
        /// </summary>
        public bool duplicate(string fileName)
        {
            string own = FileName;
            FileName = fileName;
            bool written = SaveFileSystem.HasSystem && SaveFileSystem.System.DoSave(this);
            FileName = own;
            return written;
        }

        /// <summary>
        /// Called by the file system once the save was read from its file.
        /// </summary>
        public void reactLoaded()
        {
            serializers = new List<iSaveSerializer>();
            couples ??= new List<SaveCouple>();
            couples.RemoveAll(c => c == null || c.IBlob == null);
            state = "loaded";
            foreach (var c in couples) {
                c.IBlob.reactDeserialization();
            }
        }

        public string stringify()
        {
            string s = GetType().Name + " " + FileName + Ext + " v" + serialVersion + " build:" + buildVersion
                + " saved:" + timeSaved + " state:" + state + (dirty ? " +dirty" : string.Empty) + (ramOnly ? " +ram" : string.Empty)
                + "\n couples x" + couples.Count;
            foreach (var c in couples) {
                s += "\n " + c;
            }
            return s;
        }

        public override string ToString() => GetType().Name + ":" + FileName;
    }
}
