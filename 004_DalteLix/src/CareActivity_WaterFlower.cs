using UnityEngine;

/// <summary>
/// Classe contenant les informations d'un celluloid de type WaterFlower
/// </summary>
public class CareActivity_WaterFlower : CareActivity_Garden
{
    /// <summary>
    /// Only adds a context menu entry. The behaviour is that of CareActivity_Garden.
    /// </summary>
    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    #region SYSTEM COMMUN

    protected override string getStamp()
    {
        return "[CareActivity WaterFlower] ";
    }


    #endregion
}
