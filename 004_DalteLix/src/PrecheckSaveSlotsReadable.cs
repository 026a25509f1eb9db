/*
 * On switch the step passes without checking. Elsewhere it sets up the save file system, loads
 * each slot file that exists and yields a frame after each one. It fails with every unreadable
 * name and the storage path, or passes with the count found.
 */
using System.Collections;
using UnityEngine;
using selnelix.save;
/// <summary>
/// loads every existing slot file then checks the operation succeeded
/// </summary>
public class PrecheckSaveSlotsReadable : PrecheckStep
{
    protected override IEnumerator exec()
    {
        if (TiniesStatics.IsSwitchPlatform)
        {
            pass("skipped on switch");
            yield break;
        }

        SaveMgr.setupFileSystem(false);
        if (SaveFileSystem.System == null)
        {
            fail("no save file system");
            yield break;
        }

        string unreadable = string.Empty;
        // Only existing files are counted. With no slot files at all, the step still passes as
        // "slot files x0".
        int found = 0;
        for (int i = 0; i < SaveSlots.slot_count; i++)
        {
            if (!SaveSlots.hasFile(i))
            {
                continue;
            }
            found++;
            // A null load marks the slot as unreadable, but the loop goes on. That way one failure
            // message lists every bad file.
            if (SaveMgr.tryLoad(SaveSlots.getFileName(i)) == null)
            {
                unreadable += " "+SaveSlots.getFileName(i)+".save";
            }
            //yield between files
            yield return null;
        }

        if (!string.IsNullOrEmpty(unreadable))
        {
            fail("unreadable save file(s) :"+unreadable+" @ "+SaveFileSystem.System.GetStoragePath());
            yield break;
        }

        pass("slot files x"+found);
    }
}
