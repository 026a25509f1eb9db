using UnityEngine;

//SELECTABLE "pure" : LEVELDESIGNTOOL items that aren't buildable
[System.Serializable]
public class NonBuildingArea : TiniesObject, IBoundsOwner
{
    //bounds of the item, localized relatively to its transform
    public Bounds relativeBounds; 

    /// <summary>
    /// These bounds are in local space; GetTransform gives the transform they are relative to.
    /// </summary>
    public Bounds GetRelativeBounds()
    {
        return relativeBounds;
    }

    public Transform GetTransform()
    {
        return this.transform;
    }

    /// <summary>
    /// Adds the bounds outline to the base selection gizmo.
    /// </summary>
    protected override void drawGizSelec()
    {
        base.drawGizSelec();
        BoundsUtil.DrawGizSelec(this);
    }
}
