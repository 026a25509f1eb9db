/*
 * Obsolete placeholder activity that only logs a warning and waits one second.
 */
using System;
using System.Collections;
using UnityEngine;

[Obsolete("need to implem real feature instead")]
public class OisterActivityGeneric : OisterActivityBuilding
{
    protected override IEnumerator ExecBuildingActivity()
    {
        Debug.LogWarning("activity.generic");
        yield return new WaitForSeconds(1f);
    }
}
