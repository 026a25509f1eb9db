/*
 * Applies catalog presets to the active save when that save's serial version is older than
 * injectSerialVersion. Delayed setup is held back until a save exists, so setupDelayed can read
 * SaveActive without a null check.
 */
using selnelix.save;
using System.Collections;
using UI.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DalteLix.Phyla
{
    public class SaveInjector : TiniesObject
    {
        public uint injectSerialVersion;
        public CatalogPreset[] catalogs;



        protected override IEnumerator execDelayedSetup()
        {
            // WaitUntil polls once per frame. If no save ever appears, the base delayed setup and
            // setupDelayed never run.
            yield return new WaitUntil(() =>
            {
                return SaveMgr.HasSave;
            });

            yield return base.execDelayedSetup();
        }

        protected override void setupDelayed()
        {
            base.setupDelayed();

            if ( SaveMgr.SaveActive.IsSerialVersionOlder(injectSerialVersion) )
            {
                // Catalogs are applied in array order.
                foreach ( var c in catalogs )
                {
                    c.apply();
                }
            }
        }
    }
}
