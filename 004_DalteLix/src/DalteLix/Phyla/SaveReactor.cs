/*
 * Reacts to a SaveChecker's verdict by deactivating or destroying the whole GameObject it sits on,
 * not just this component.
 */
using UnityEngine;

namespace DalteLix.Phyla
{
    public class SaveReactor : TiniesObject, iSaveCheckerReactor
    {
        public SaveChecker checker;

        public void checkDisable()
        {
            gameObject.SetActive(false);
        }

        public void checkDestroy()
        {
            Destroy(gameObject);
        }
    }
}
