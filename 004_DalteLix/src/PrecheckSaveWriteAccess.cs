using System;
using System.Collections;
using System.IO;
using UnityEngine;
using selnelix.save;
/// <summary>
/// write probe next to the save slots : directory is recreated if missing, probe removed after.
/// catches protected folders (Program Files install), antivirus folder protection (controlled folder access),
/// read only files, full disk.
/// a failed write at this step is fatal : the game would miss or lose saves
/// </summary>
public class PrecheckSaveWriteAccess : PrecheckStep
{
    private const string probe_file = "precheck_write.tmp";

    /// <summary>
    /// Runs in one frame: nothing yields, so the step timeout cannot cut it short.
    /// </summary>
    protected override IEnumerator exec()
    {
        if (TiniesStatics.IsSwitchPlatform)
        {
            pass("skipped on switch");
            yield break;
        }

        SaveMgr.setupFileSystem(false);
        SaveFileSystem fileSystem = SaveFileSystem.System;
        if (fileSystem == null)
        {
            fail("no save file system");
            yield break;
        }

        string dir = fileSystem.GetStoragePath();
        string probe = dir+probe_file;

        // The folder write is probed first; read-only slots are only checked once the folder
        // itself is writable.
        string probeFail = probeWrite(dir, probe);
        if (probeFail != null)
        {
            fail(probeFail);
            yield break;
        }

        //read-only attribute on slot files : the game couldn't overwrite them
        string lockedSlots = string.Empty;
        // Same fixed slots 0 to 2; a missing file is not an error.
        for (int i = 0; i < SaveSlots.slot_count; i++)
        {
            string path = SaveSlots.getPath(i);
            if (File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
            {
                lockedSlots += " "+Path.GetFileName(path);
            }
        }
        if (!string.IsNullOrEmpty(lockedSlots))
        {
            fail("read-only save file(s) :"+lockedSlots+" @ "+dir);
            yield break;
        }

        // The storage path goes into the report on success too.
        pass(dir);
        yield break;
    }

    /// <returns>null if write, read back and delete all went through</returns>
    private static string probeWrite(string dir, string probe)
    {
        string failure = null;
        // The specific catch must stay before the general one; it adds the likely causes to the
        // message.
        try
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Fresh random 16 bytes each run, so a stale probe left behind cannot match the
            // read-back.
            byte[] expected = Guid.NewGuid().ToByteArray();
            File.WriteAllBytes(probe, expected);
            byte[] readBack = File.ReadAllBytes(probe);
            if (!sameBytes(expected, readBack))
            {
                failure = "probe file read back differs @ "+dir;
            }
        }
        catch (UnauthorizedAccessException e)
        {
            failure = "no write permission @ "+dir+" (protected install folder ? antivirus folder protection ?) : "+e.Message;
        }
        catch (Exception e)
        {
            failure = e.GetType().Name+" @ "+dir+" : "+e.Message;
        }

        //removal failure : logged, not failed
        try
        {
            // Runs even after a failed write, so a partial probe is still removed.
            if (File.Exists(probe))
            {
                File.Delete(probe);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("precheck> can't delete probe @ "+probe+" : "+e.Message);
        }

        // Null means success; any text is the failure detail for the report.
        return failure;
    }

    private static bool sameBytes(byte[] a, byte[] b)
    {
        // Null arrays or unequal lengths count as different.
        if (a == null || b == null || a.Length != b.Length)
        {
            return false;
        }
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }
        return true;
    }
}
