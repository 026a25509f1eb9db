/*
 * Sculpture buildable that registers in the facebook on materialize and returns to, or is
 * destroyed through, the sculpture factory.
 */
using UnityEngine;

public class OisterSculpture : OisterBuildable
{
    protected override void reactMaterialize() {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }
    protected override void reactDematerialize() {
        base.reactDematerialize();
        FactoriesMgr.getFactory<FactorySculpture>().recycle(this);
    }

    protected override void onDestroy() {
        base.onDestroy();
        FactoriesMgr.getFactory<FactorySculpture>().destroy(this);
    }

}
