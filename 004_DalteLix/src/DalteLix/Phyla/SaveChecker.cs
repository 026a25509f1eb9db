/*
 * Runs once when the component is built and evaluates two condition sets. It then tells a sibling
 * iSaveCheckerReactor to disable or destroy itself, and finally removes this checker component.
 */
namespace DalteLix.Phyla
{
    using DalteLix.Tico;
    using UnityEngine;

    public class SaveChecker : TiniesAtom
    {
        public SaveCheckerState disabled;
        public SaveCheckerState destroyed;

        protected override void build()
        {
            base.build();
            evaluate();
        }

        void evaluate()
        {
            var target = GetComponent<iSaveCheckerReactor>();
            if ( target == null )
            {
                Debug.LogWarning($"no candidate for save checker", this);
                return;
            }

            // disabled is tested first, and destroyed only when disabled fails, so disabling wins
            // when both condition sets hold.
            if ( disabled.evaluate() )
            {
                target.checkDisable();
            }
            else if ( destroyed.evaluate() )
            {
                target.checkDestroy();
            }

            // Only this checker component is removed, after its single evaluation. When no reactor
            // is found, the method returns before this line and the checker stays attached.
            Destroy(this);
        }
    }

    [System.Serializable]
    public struct SaveCheckerState
    {
        [UnityEngine.SerializeReference, SubclassSelector]
        public DalteLix.Tico.Ticond[] ticonds;

        public bool evaluate()
        {
            // The result for an empty or null array is whatever TicoUtility.ConditionsAreSatisfied
            // returns.
            return TicoUtility.ConditionsAreSatisfied(ticonds);
        }
    }
}
