using UnityEngine;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

/// <summary>
/// Pooled ornament named by its signature sub-identity and a variant number read from its object
/// name.
/// </summary>
public class OisterOrnament : OisterBase, IFactoryRandomPoolObject, iTiniesFactoryObject, fwp.industries.iFactoryObject, fwp.industries.facebook.IFacebook {

    public SignatureOrnament signature;

    public string GetCandidateName() {
        // Variant 7 gives "<IdentitySub>-07".
        return signature.IdentitySub + "-" + getVariantIndex().ToString("00");
    }
    /// <summary>
    /// Preexisting ornaments stay materialized when the factory recycles them.
    /// </summary>
    public void OnRecycledByFactory() { if( !Preexist) { dematerialize(); } }
    public SignatureRandomPool getSignature() { return signature; }

    // hmmmm there is a bit of design confusion here i guess... we are conflating two aspects of the class
    // the int we use to refer to the instance in the factory is distinct? int with the UID of the instance. which pretty much represents nothing. 
    public int getSerialUidHash() { return GetSerialUid().GetHashCode(); }

    protected override void reactMaterialize() {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }
    protected override void reactDematerialize() {
        base.reactDematerialize();
        FactoriesMgr.getFactory<FactoryOrnament>().recycle(this);
    }

    protected override void onDestroy() {
        base.onDestroy();
        FactoriesMgr.getFactory<FactoryOrnament>().destroy(this);
    }

    public int getVariantIndex() {
        // Splits on runs of non-digits, so "garland_12" gives ["", "12"] and returns 12. A failed
        // parse logs an error and returns 0.
        string[] splited = Regex.Split(name, @"\D+");
        int id = 0;
        if (!int.TryParse(splited[1], out id)) { Debug.LogError("can't cast " + splited[1] + " to integer"); }
        return id;
    }

    //
    // iTiniesFactoryObject
    //
    public string getSUID() { return serial.GetSUIDBuffered(); }
    public string setSUID(string suid) { return serial.overrideSUID(suid); }

}
