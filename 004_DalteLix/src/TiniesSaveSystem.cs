using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using selnelix.save;
using fwp.settings;

[Serializable]
public class TiniesSaveDispatcher : SaveDispatcher {
	//* bump for each data migration
    public const uint SAVE_SERIAL_VERSION = 15u;

    public override bool isVerbose() {
        return base.isVerbose() || Terbosity.Save;
    }
    public string stringifyBeeState() {
        return state;
    }
    public TiniesSaveDispatcher(string filename) : base(filename, ".save", SAVE_SERIAL_VERSION) {
        // A version mismatch is only logged; the save is still built.
        if (this.IsSerialVersionOlder(SAVE_SERIAL_VERSION)) {
            Debug.LogWarning("/! serial version missmatch");
            Debug.LogWarning($"serial.missmatch > file:{SerialVersion}");
            Debug.LogWarning($"serial.missmatch > const:{SAVE_SERIAL_VERSION}");
        }
    }

    public override void onAssignedToSlot() { // as we call this in open-scene
        base.onAssignedToSlot();
		//* technically this is already done with order, using order to not interract with smthg that &hasnt been sanatized&
		//* but just in case, I am putting this back here rn
        UnityEngine.Object.FindAnyObjectByType<MapSerialization>()?.doApplySave(); //* monotechnique alert !
    }
    public override void clear(string infoContext) {
        base.clear(infoContext);
        // Fog reset is skipped when no fog serializor exists.
        MapFogSerializor.Instance?.resetData();

        //* set BIG VERSION, IMPORTANT, this must point vers la dernière !
        SerialVersion = SAVE_SERIAL_VERSION;
    }
    public async UniTask<bool> gatherMiome(string miomeUid, bool nullSerials = true) {
        return await gather(miomeUid, nullSerials);
    }
}

public class TiniesSaveSystemIO : SaveFileSystemIO {
	/// <summary>
	/// No leading slash because it is appended after a path that already ends with a separator.
	/// </summary>
	public const string tinies_local_save_folder = "saves/"; //* "/my_folder" shouldn't have a leading slash

    private static bool IsMacPlayer {
        get {
            return (Application.platform == RuntimePlatform.OSXPlayer);
        }
    }
    public override string GetStoragePath() {               
        // Mac players use persistentDataPath directly, giving persistentDataPath + "/saves/".
        if (IsMacPlayer) {
            return Application.persistentDataPath + "/" + tinies_local_save_folder;
        }
        else {
            return base.GetStoragePath() + tinies_local_save_folder;
        }
    }
}
