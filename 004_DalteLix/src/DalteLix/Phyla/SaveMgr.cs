/*
 * Static entry point for the save lifecycle: choosing the file name, loading or creating a
 * TiniesSaveDispatcher at boot, and running named asynchronous saves. It holds one save for play
 * mode in state_runtime and one for edit mode in state_view, and SaveActive picks between them by
 * the current mode. Every named save goes through asyncSave, which checks its guards, flushes map
 * fog, gathers runtime state, waits, then writes; _savingLock keeps two saves from overlapping. It
 * also lists save files on disk, copies preset saves from streaming assets over slot 0, and keeps
 * the editor's selected save name in user settings.
 */
using Cysharp.Threading.Tasks;
using selnelix.save;
using fwp.settings;
using System;
using System.IO;
using System.Linq;
using DalteLix.Map;
using UI.Runtime;
using UnityEngine;


namespace DalteLix.Phyla
{
    public static class SaveMgr
    {
        public const string save_default_load_editor = "save";
        public const string presetFolder = "saves_flow";
        public const string customFolder = "saves_customs";


        /// <summary>
        /// Resolves to the path of the active slot, or of SaveSlots' default slot when none is
        /// active.
        /// </summary>
        public static string DefaultFilePath => SaveSlots.getPath(SaveSlots.ActiveOrDefault);

        /// <summary>
        /// Set through lockSaving. While it is true, asyncSave warns and writes nothing;
        /// saveInstant does not check it.
        /// </summary>
        static bool _saveLocked;
        public static bool IsSaveLocked => _saveLocked;
        public static bool IsSystemDisabled => false;
        /// <summary>
        /// The getter always returns false and the setter drops its value, so assignSave always
        /// sets ramOnly to false.
        /// </summary>
        public static bool IsSaveEphemeral { get => false; set { } }


        static TiniesSaveDispatcher state_runtime;
        static TiniesSaveDispatcher state_view;
        /// <summary>
        /// Play mode always goes through SaveRuntime, and edit mode always uses state_view.
        /// SaveRuntime returns null outside play mode even when state_runtime is set.
        /// </summary>
        public static TiniesSaveDispatcher SaveActive => Application.isPlaying ? SaveRuntime : SaveView;
        public static TiniesSaveDispatcher SaveRuntime => Application.isPlaying ? state_runtime : null;
        public static TiniesSaveDispatcher SaveView => state_view;
        public static bool HasSave => SaveActive != null;

        /// <summary>
        /// True for the whole duration of an asyncSave. A second request made in that time returns
        /// at once; it is not queued.
        /// </summary>
        static bool _savingLock;

        public static bool IsSaving => _savingLock;


        public static void lockSaving( bool disabled)
        {
            if ( _saveLocked != disabled )
            {
                _saveLocked = disabled;
            }
        }


        #region BOOT load save

        /// <summary>
        /// Builds the IO system only when none exists, unless force is set. The new instance is not
        /// kept here; runtimeBoot checks SaveFileSystem.System afterwards to see whether a system
        /// is in place.
        /// </summary>
        public static void setupFileSystem( bool force = false)
        {
            if ( !force && SaveFileSystem.System != null )
            {
                return;
            }

            new TiniesSaveSystemIO();
        }

        /// <summary>
        /// Play-mode boot: prepare the file system, try to load the user's file, and otherwise fall
        /// back to a fresh save.
        /// </summary>
        public static void runtimeBoot()
        {
            if ( !Application.isPlaying )
            {
                Debug.LogError($"not playing ?");
                return;
            }

            Terbosity.flow(save_default_load_editor, "BOOT.runtime");

            Debug.LogWarning($"save.dataPath: <b>{Application.dataPath}</b>");
            Debug.LogWarning($"save.persistentDataPath: <B>{Application.persistentDataPath}</b>");

            setupFileSystem();

            if ( SaveFileSystem.System == null )
            {
                Debug.LogWarning($"save.soft lock : no file system setup yet");
                return;
            }


            if ( !doLoad() )
            {
                // The fallback save is only assigned in memory. It first reaches disk on a later
                // asyncSave that passes its guards.
                doCreate(null, writeToDisk: false);
            }
        }

        #endregion




        #region save storage

        /// <summary>
        /// The save is stored in the slot for the current mode, so loading in the editor never
        /// replaces the runtime save. Passing null clears that slot and skips the per-save setup
        /// below.
        /// </summary>
        public static void assignSave( TiniesSaveDispatcher sd )
        {
            if ( Application.isPlaying )
            {
                state_runtime = sd;
            }
            else
            {
                state_view = sd;
            }

            if ( sd == null )
            {
                return;
            }

            sd.onAssignedToSlot();
            sd.ramOnly = IsSaveEphemeral;
        }

        public static void saveInstant()
        {
            // Writes state_runtime as it stands. It skips the gather step, the map flush and every
            // guard that asyncSave applies.
            state_runtime.trySave();
        }
        public static void saveGazibo()
        {
            // saveGazibo, saveCheckpoint and edSave do not await asyncSave, so they return before
            // the save has finished.
            asyncSave("gazibo", showFeedback:true);
        }
        public static void saveCheckpoint( OisterCheckpoint checkpoint, string context )
        {
            TiniesAchievements.Instance?.checkAll();
            // The context string joins the checkpoint name and the caller's context; for a
            // checkpoint named gate with context enter it is cp#gate:enter.
            asyncSave( $"cp#{checkpoint.name}:{context}", showFeedback:true );
        }
        public static void edSave( string context )
        {
            asyncSave($"(ed){context}", showFeedback:true);
        }
        public static async UniTask saveTravel( System.Action onCompletion = null )
        {
            await asyncSave("travel", showFeedback:false);
            // The callback also runs when asyncSave returned early on a guard, so it does not
            // prove that anything was written.
            onCompletion?.Invoke();
        }
        public static async UniTask saveQuit()
        {
            await asyncSave("quit", showFeedback:false);
        }

        public static async UniTask saveDebug( System.Action onCompletion = null )
        {
            await asyncSave("debug", showFeedback:false);
            onCompletion?.Invoke();
        }

        static async UniTask asyncSave( string saveContext, bool showFeedback )
        {
            // Guards are checked in order: no save, a save already running, system disabled, then
            // the lock. Only the lock case logs anything.
            if ( !HasSave )
            {
                return;
            }

            if ( IsSaving )
            {
                return;
            }

            if ( IsSystemDisabled )
            {
                return;
            }

            if ( _saveLocked )
            {
                Debug.LogWarning($"can't : save() is locked");
                return;
            }

            // Begin is paired with End in the finally block. The early returns above come before
            // Begin, so they call neither.
            HeavyMgr.Instance.Begin(save_default_load_editor, saveContext);

            if ( showFeedback && CommonUiMgr.instance != null )
            {
                CommonUiMgr.instance.saveFeedback?.call(1f);
            }

            _ = SaveActive.IsDirty;

            if ( string.IsNullOrEmpty(saveContext) )
            {
                // An empty context is replaced so that the error logs below always name something.
                saveContext = "-no context-";
            }

            // The lock is taken before the first await, so any asyncSave started during the awaits
            // below sees IsSaving and returns.
            _savingLock = true;
            try
            {

                // Only play mode flushes the map and gathers runtime state; edit mode writes the
                // view save as it is.
                if ( Application.isPlaying )
                {
                    await saveMap();

                    // When gather reports no change, the save still goes ahead and only a warning
                    // is logged. When it reports a change, the save is marked dirty with a gather
                    // tag.
                    if ( !await state_runtime.gather() )
                    {
                        Debug.LogWarning($"not dirty after gather > nothing changed ?");
                    }
                    else
                    {
                        state_runtime.setDirty("gather@save");
                    }
                }

                // Fixed wait of 0.78 s before the write.
                await UniTask.Delay(TimeSpan.FromSeconds(0.78f));
                // A failed write is logged as an error only when the save is not RAM-only.
                if ( !SaveActive.trySave() && !SaveActive.ramOnly )
                {
                    Debug.LogError($"save.<color=red>NOT WRITTEN</color> on disk, context : {saveContext} @ {SaveActive.GetPath()}");
                }

            }
            catch ( Exception e )
            {
                Debug.LogError($"save.async <color=red>exception</color>, context : {saveContext}");
                Debug.LogException(e);
            }
            finally
            {
                // Runs even after an exception, so the saving lock and the HeavyMgr entry are
                // always released once taken.
                _savingLock = false;

                HeavyMgr.Instance.End(save_default_load_editor);
            }
        }

        /// <summary>
        /// Pushes the serialized fog texture of the map's BaseMapLayer into MapFogSerializor, with
        /// a frame wait before and after. It then waits one second whether or not a layer was
        /// found; with no map at all it returns at once and skips that wait.
        /// </summary>
        static async UniTask saveMap()
        {
            var map = DalteLix.Map.Map.instance;
            if ( map == null )
            {
                Debug.LogWarning($"no map present, nothing to save");
                return;
            }

            var mapLayer = map.GetLayerOfType<BaseMapLayer>();
            if ( mapLayer != null )
            {
                await UniTask.NextFrame();

                MapFogSerializor.Instance.inject(mapLayer.GetSerializedFogTexture());

                await UniTask.NextFrame();
            }



            await UniTask.Delay(TimeSpan.FromSeconds(1f));
        }

        /// <summary>
        /// A missing name falls back to getUserFileName. The save is assigned before any write, and
        /// with writeToDisk the write is started but not awaited, so the returned dispatcher may
        /// not be on disk yet.
        /// </summary>
        public static TiniesSaveDispatcher doCreate( string fileName = null, bool writeToDisk = true)
        {
            if ( string.IsNullOrEmpty(fileName) )
            {
                fileName = getUserFileName();
            }

            var sd = new TiniesSaveDispatcher(fileName);
            assignSave(sd);

            if ( writeToDisk )
            {
                asyncSave("create", false);
            }

            return sd;
        }

        public static void unloadRuntime()
        {
            assignSave(null);
        }

        /// <summary>
        /// Source of the name: in the editor outside play mode, the selection from user settings;
        /// in a build, the boot slot's file name; in editor play mode, neither. An empty result
        /// falls back to "save". Everything from the first dot on is then cut, so "slot1.save"
        /// becomes "slot1", while a name starting with a dot is kept whole.
        /// </summary>
        public static string getUserFileName()
        {
            string fName = null;
            if ( Application.isEditor && !Application.isPlaying )
            {
                fName = getSelectedSaveUid();
            }
            else if ( !Application.isEditor )
            {
                var bootSlot = SaveSlots.getBootSlot();
                if ( bootSlot != -1)
                {
                    fName = SaveSlots.getFileName(bootSlot);
                }
            }

            if ( string.IsNullOrEmpty(fName) )
            {
                fName = save_default_load_editor;
            }

            int dotIndex = fName.IndexOf(".");
            if ( dotIndex > 0 )
            {
                fName = fName.Substring(0, dotIndex);
            }

            return fName;
        }

        /// <summary>
        /// Loads only when no save is present for the current mode. In edit mode assignSave places
        /// the loaded save in state_view.
        /// </summary>
        public static void edFetchSave()
        {
            if ( !HasSave )
            {
                Debug.LogWarning($"no save present : loading default");

                doLoad();
            }

            if ( !HasSave )
            {
                Debug.LogWarning($"can't load save ?");
            }
        }

        /// <summary>
        /// Loads the name from getUserFileName with the .save extension and assigns it on success.
        /// </summary>
        static bool doLoad()
        {
            if ( SaveFileSystem.System == null )
            {
                Debug.LogError($"no file system : don't call load routines");
                return false;
            }

            int ret = 0;
            string fName = getUserFileName();


            if ( ret == 0 )
            {
                var sd = tryLoad( fName, ".save" );
                if ( sd != null )
                {
                    assignSave( sd );
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies a preset file from PathPresets over slot 0's file. Path separators are normalized
        /// for the platform first. The target directory is created when missing, yet the copy still
        /// requires the slot 0 file to exist, so this only ever overwrites an existing slot.
        /// </summary>
        public static void doReplace( string streamaFileExt )
        {
            string source = Path.Combine(PathPresets, streamaFileExt);
            string target = SaveSlots.getPath(0);

            if ( TiniesStatics.IsLinux )
            {
                source = source.Replace("\\", "/");
                target = target.Replace("\\", "/");
            }
            if ( TiniesStatics.IsWindows )
            {
                source = source.Replace("/", "\\");
                target = target.Replace("/", "\\");
            }

            var dir = Path.GetDirectoryName(target);
            if ( !Directory.Exists(dir) )
            {
                Directory.CreateDirectory(dir);
            }

            if ( !File.Exists(source) )
            {
                Debug.LogWarning($"can't find file @ {source}");
                return;
            }

            if ( !File.Exists(target) )
            {
                Debug.LogWarning($"can't find file @ {target}");
                return;
            }

            try
            {
                File.Copy(source, target, overwrite:true);
            }
            catch ( Exception e )
            {
                Debug.LogError($"failed to File.Copy");
                Debug.LogError(e);
                Debug.LogError($"source? {source}");
                Debug.LogError($"target? {target}");
            }
        }

        /// <summary>
        /// SaveSlots.load(0) runs even when the copy above was skipped or failed. The home menu is
        /// told about the reload only if it is open.
        /// </summary>
        public static void doReload( string pathFile )
        {
            Debug.LogWarning($"save.doReload : {pathFile}");
            doReplace( pathFile );
            if ( SaveSlots.load( 0 ) )
            {
                var scr_homemenu = UI.Runtime.TiniesOverlay.get<ScreenHomeMenu>();
                if ( scr_homemenu != null )
                {
                    scr_homemenu?.reloadedSave();
                }
            }
        }

        /// <summary>
        /// Any result that is not a TiniesSaveDispatcher counts as a failure. FileName is set to
        /// the name passed in, without the extension.
        /// </summary>
        public static TiniesSaveDispatcher tryLoad( string fileName, string ext = null )
        {
            var slot = SaveFileSystem.System.DoLoad(fileName, ext) as TiniesSaveDispatcher;
            if ( slot == null )
            {
                Debug.LogWarning($"save failed to load ? @{fileName}");
                return null;
            }

            slot.FileName = fileName;
            return slot;
        }


        #endregion




        #region Game Save Files

        /// <summary>
        /// Keeps only the part after the last separator; for example "C:\saves\slot1.save" gives
        /// "slot1.save". No files gives null.
        /// </summary>
        public static string getDirectoryFirstFileName()
        {
            var s = getDirectoryFirstFilePath();
            if ( string.IsNullOrEmpty(s) )
            {
                return null;
            }

            // replace backslashes with forward slashes
            s = s.Replace(@"\", "/");

            // get the file name from the string
            s = s.Substring(s.LastIndexOf("/") + 1);

            return s;
        }


        /// <summary>
        /// "First" follows the order of Directory.GetFiles, which .NET does not guarantee to be
        /// sorted.
        /// </summary>
        static string getDirectoryFirstFilePath()
        {
            var saveFiles = getSaveFiles();
            if ( saveFiles.Length == 0 )
            {
                return string.Empty;
            }
            return saveFiles[0];
        }


        /// <summary>
        /// Creates the storage folder when it is missing, except on the Switch platform, and
        /// returns full paths of every *.save file in it, without searching subfolders.
        /// </summary>
        public static string[] getSaveFiles()
        {
            var savePath = SaveFileSystem.System.GetStoragePath();
            if ( string.IsNullOrEmpty(savePath) )
            {
                Debug.LogWarning($"/! can't get saves : empty save path");
                return new string[] { };
            }

            if ( !TiniesStatics.IsSwitchPlatform )
            {
                if ( !Directory.Exists(savePath) )
                {
                    Directory.CreateDirectory(savePath);
                }
            }

            return Directory.GetFiles(savePath, $"*.save");
        }
        /// <summary>
        /// Always returns true. File.Delete does not throw for a missing file, but other IO errors
        /// propagate to the caller.
        /// </summary>
        public static bool deleteSave( string fileNameExt )
        {
            File.Delete( System.IO.Path.Combine(SaveFileSystem.System.GetStoragePath(), fileNameExt ) );

            return true;
        }

        #endregion




        #region Preset saves

        /// <summary>
        /// Both paths are normalized to forward slashes.
        /// </summary>
        public static string PathPresets => System.IO.Path.Combine(Application.streamingAssetsPath, presetFolder).Replace("\\", "/");
        public static string PathCustoms => Path.Combine(SaveFileSystem.System.GetStoragePath(), customFolder).Replace("\\", "/");

        /// <summary>
        /// Returns null, not an empty array, when the preset folder is missing.
        /// </summary>
        public static string[] getStreamaSavesPresets()
        {
            var path = PathPresets;
            if ( !Directory.Exists(path) )
            {
                Debug.LogWarning($" ? missing folder : {path}");
                return null;
            }

            return Directory.GetFiles(path, $"*.save");
        }

        #endregion




        public static string getSelectedSaveUid()
        {
            // An empty string means no file is selected; getUserFileName then falls back to the
            // default name.
            return MgrUserSettings.getString("file_selection", string.Empty);
        }

        public static void setSelectedSave(string fileName)
        {
            MgrUserSettings.setString("file_selection", fileName);
        }
    }
}
