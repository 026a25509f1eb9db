/*
 * Represents a map stop tied to one signature. It caches the metro lines that join it to the other
 * stops, shows its landmark while the signature is in the encyclopedia, and reveals cached lines
 * toward other unlocked stops. validateConnections rebuilds the cache by pairing this stop with
 * each other active pivot and keeping the first scene line whose isLink accepts the pair.
 * updateVisual then walks all pivots against that cached array.
 */
using System.Collections.Generic;
using DalteLix.Phyla;
using UnityEngine;

public class MapPivotMetro : PivotsData
{
    public SignatureVanguardia vanguardiaSignature;
    #region line connections
    [Header("line connections")]
    [SerializeField]
    private MapMetroLine[] lines;
    #endregion

    public GameObject landmark;


    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        // The scene-wide rebuild of connections runs only on a forced validation.
        if ( force )
            validateConnections();
    }
    private void validateNameBySignature()
    {
        if (vanguardiaSignature == null)
        {
            GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText("<no signature>");
            return;
        }
        GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText(vanguardiaSignature.ui.DisplayNameLocalized);
    }
    private void validateConnections()
    {
        // Inactive lines are included, since hide deactivates a line's GameObject. getMetroPivots,
        // by contrast, returns active pivots only.
        MapMetroLine[] allLines = GameObject.FindObjectsByType<MapMetroLine>(
                FindObjectsInactive.Include,
                FindObjectsSortMode.None
                   );

        Debug.Log("?refresh others connection of " + this.name + ", paths x" + allLines.Length, this);

        MapPivotMetro[] others = getMetroPivots();

        List<MapMetroLine> paths = new List<MapMetroLine>();
        // Adds one entry per other pivot that some line links to, so two pivots sharing a
        // signature add the same line twice. A pivot with no line logs an error and adds nothing.
        foreach (var pivot in others)
        {
            if (pivot == this)
                continue;

            Debug.Log("\t\t" + this.name + " ?> " + pivot.name, this);
            MapMetroLine localPath = null;
            foreach (var path in allLines)
            {
                if (!path.isLink(this, pivot))
                    continue;

                localPath = path;
                break;
            }

            if (localPath == null)
            {
                Debug.LogError("no path from:" + this.name + " to:" + pivot.name, this);
                continue;
            }

            Debug.Log("+" + pivot + " <-> " + localPath.name, localPath);
            paths.Add(localPath);
        }

        // Replaces the previous array as a whole.
        lines = paths.ToArray();
        setDirty("", false);//make sure scene is marked as dirty
    }

    #region connection
    /// <summary>
    /// True when any non-null entry of paths has both this stop's and the given pivot's signatures
    /// as endpoints. Null entries are warned about and skipped, and an empty array gives false.
    /// </summary>
    public bool evalConnectedTo(MapPivotMetro pivot, MapMetroLine[] paths)
    {
        foreach (var path in paths)
        {
            if (path == null)
            {
                Debug.LogWarning("path is null @" + this.name, this);
                continue;
            }

            if (path.isDestination(this.vanguardiaSignature) && path.isDestination(pivot.vanguardiaSignature))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    public override bool isDisabled()
    {
        return SaveViewEncyclopedia.IsDisabled(vanguardiaSignature); 
    }

    public override bool hasTarget()
    {
        if (vanguardiaSignature == null)
            return false;
        // A stop has a target only when it has a signature whose arrival uid is non-empty.
        if (string.IsNullOrEmpty(vanguardiaSignature.arrival.arrival) == true)
            return false;
        return true;
    }
    public override bool isUnlocked()
    {
        return Encyclopedia.Instance.Contains(vanguardiaSignature);
    }
    public bool matchUid(string arrUid)
    {
        return vanguardiaSignature.arrival.arrival == arrUid;
    }
    protected override void updateVisual()
    {
        if(landmark)
            landmark.SetActive(isUnlocked());

        base.updateVisual();

        // A locked stop reveals nothing. This method only ever reveals lines and never hides them.
        if ( isUnlocked() == false )
            return;

        foreach ( var pivot in MapPivotMetro.getMetroPivots() )
        {
            if ( pivot == null )
                continue;
            if (pivot == this)
                continue;

            if( pivot.isUnlocked() == false )
                continue;

            // For example, with this stop and stop B unlocked and stop C locked, the cached line
            // to B is revealed while the line to C keeps its current state.
            foreach( var l in lines )
            {
                if (l == null)
                    continue;

                if (l.isDestination(pivot.vanguardiaSignature))
                    l.reveal();
            }
        }
    }
    /// <summary>
    /// Returns active pivots only, unsorted.
    /// </summary>
    public static MapPivotMetro[] getMetroPivots()
    {
        return GameObject.FindObjectsByType<MapPivotMetro>(FindObjectsSortMode.None);
    }


    #region stringifier
    public override string stringifyOneLiner()
    {
        return "metro#" + vanguardiaSignature;
    }
    #endregion

}
