/*
 * Base for factory signatures whose objects come in numbered variants. Subclasses implement
 * extraction, and the helpers here build the sub path for a variant. The factory type is sealed to
 * the meta-derived one.
 */
using UnityEngine;

public abstract class SignatureRandomPool :SignatureFactory
{
        [Tooltip("Number of variants that can be found in Resources. Names are expected to be in the following format : sub_id, id starting from 0 to numVariants-1")]
        public int numVariants;


        public abstract IFactoryRandomPoolObject extractRandom();

        public abstract IFactoryRandomPoolObject extractSpecific(int index);

        public sealed override System.Type getFactoryType()
        {
            return this.getFactoryTypeFromMeta();
        }


        protected string getSubPathForVariant(int variant)
        {
            // Sub plus "-" plus a two-digit index, so variant 3 gives "sub-03".
            return IdentitySub + "-" + variant.ToString("00");
        }

        protected string getSubPathForRandomVariant()
        {
            // The integer Random.Range excludes its maximum, which yields variants 0 to
            // numVariants-1.
            int variant = UnityEngine.Random.Range(0, numVariants);
            return getSubPathForVariant(variant);
        }

}
