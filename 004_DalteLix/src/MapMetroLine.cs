/*
 * Describes one map connection between two signature endpoints, drawn by one or more spline
 * renderers. Pivots ask it whether it touches a signature or joins two pivots, and show or hide it
 * by toggling its GameObject. validateInstance keeps the object name in step with the endpoints
 * and can draw debug gizmos once.
 */
using DalteLix.Phyla;
using UI_Spline_Renderer;
using UnityEngine;

public class MapMetroLine : TiniesObject
{
    public SignatureVanguardia destinationA;

    public UISplineRenderer[] lines;

    public SignatureVanguardia destinationB;

    [Header("debug")]
    public bool debug_revealSetup;

    public bool isDestination(SignatureVanguardia sv)
    {
        if (destinationA == sv)
            return true;
        if (destinationB == sv)
            return true; 
        return false; 
    }

    /// <summary>
    /// True only when destinationA matches one of the two pivots and destinationB matches one of
    /// them, in either order, using compare rather than ==. The first side that fails is logged and
    /// ends the check.
    /// </summary>
    public bool isLink(MapPivotMetro a, MapPivotMetro b)
    {
        if( 
            !destinationA.compare( a.vanguardiaSignature )
            &&
            !destinationA.compare( b.vanguardiaSignature )
        )
        {
            Debug.Log("origin missmatch "+destinationA+" ? "+a.vanguardiaSignature+" & "+b.vanguardiaSignature);
            return false;
        }

        if( 
            !destinationB.compare( a.vanguardiaSignature )
            &&
            !destinationB.compare( b.vanguardiaSignature )
        )
        {
            Debug.Log("destination  missmatch "+destinationB+" ? "+a.vanguardiaSignature+" & "+b.vanguardiaSignature);
            return false;
        } 
        return true;
    }
    

    public void hide()
    {
        gameObject.SetActive(false);
    }
    public void reveal()
    {
        gameObject.SetActive(true);
    }
    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        // The name becomes A__B; for example, endpoints named North and Dock give North__Dock. It
        // is assigned only when it differs.
        if (destinationA != null && destinationB != null)
        {
            string newName = destinationA.name + "__" + destinationB.name;
            if(newName != name)
                name = newName;
        }
        if( debug_revealSetup )
        {
            // The toggle is cleared first, so each tick in the inspector draws once. The lines
            // last four seconds: yellow to each spline renderer, green to each active pivot whose
            // signature equals an endpoint.
            debug_revealSetup = false;

            foreach( var splinerenderer in lines )
                Debug.DrawLine( transform.position, splinerenderer.transform.position, Color.yellow, 4);
            
            MapPivotMetro[] pivots = MapPivotMetro.getMetroPivots();
            foreach (var sweet_pivot in pivots)
                if( sweet_pivot.vanguardiaSignature == destinationA )
                    Debug.DrawLine( transform.position, sweet_pivot.transform.position, Color.green, 4);

            foreach (var sweet_pivot in pivots)
                if( sweet_pivot.vanguardiaSignature == destinationB )
                    Debug.DrawLine( transform.position, sweet_pivot.transform.position, Color.green, 4);

        }
    }
}
