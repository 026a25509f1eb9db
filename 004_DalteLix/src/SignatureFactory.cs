/*
 * A signature base that ties a meta type to a factory. getFactoryByMeta returns the factory
 * instance and getFactoryTypeByMeta returns its Type, each through a switch on MetaType, and
 * MetaType.none maps to null. browse and extractAsync send a TinyIdentity's sub to the factory
 * chosen by its meta. extractAsync starts extraction with a callback, waits until that callback
 * has stored a TiniesPresence, then waits until the object reports IsReadyDelayed before calling
 * onPresence.
 */
using fwp.industries;
using UnityEngine;
using System;
using Cysharp.Threading.Tasks;


    /// <summary>
    /// SIGNATURES | singleton assets |
    /// 
    /// - data: pointe vers un dataTiny (identity:type, index, sous type)
    /// 
    /// - les signatures ne se poke pas, designe seulement le type depuis les abstracts factory
    /// 
    /// - les signatures seront utilisés pour
    /// -- le menu encyclo, sur les denomination de fichier de textes de scrolls
    /// -- apparaitront addressables
    /// 
    /// - creation via clique droit
    /// 
    /// 
    /// 
    /// </summary>
    public abstract class SignatureFactory : DataSignature
    {
        public abstract Type getFactoryType();
        protected Type getFactoryTypeFromMeta()
        {
            return getFactoryTypeByMeta(this.IdentityMeta);
        }

        public static iTiniesFactoryObject browse(TinyIdentity tid)
        {
            var factory = SignatureFactory.getFactoryByMeta(tid.meta);
            // The factory's result is cast directly, so it must implement iTiniesFactoryObject.
            return (iTiniesFactoryObject)factory.browse(tid.sub);
        }
        public static  async UniTask extractAsync(TinyIdentity tid, System.Action<TiniesPresence> onPresence)
        {
            var factory = SignatureFactory.getFactoryByMeta(tid.meta);
            TiniesPresence ret = null;

            factory.extractAsync(tid.sub, onNewElmt: elmt =>
            {
                // Elements that are not a TiniesPresence leave ret null, so the wait below
                // continues.
                ret = elmt as TiniesPresence;
            });

            // These waits poll each frame. A cancellation is returned as a flag instead of thrown,
            // and the method carries on.
            await UniTask.WaitUntil(() => ret != null).SuppressCancellationThrow();
            TiniesObject ta = ret;
            if (ta != null)
                await UniTask.WaitUntil(() => ta.IsReadyDelayed).SuppressCancellationThrow();
            
            onPresence?.Invoke(ret);
        }

        public static fwp.industries.IFactory getFactoryByMeta(MetaType meta)
        {
            switch (meta)
            {
                case MetaType.none: return null;
                case MetaType.tiny: return FactoryTiny.get();
                case MetaType.building: return FactoryBuilding.get();
                case MetaType.flower: return FactoryFlower.get();
                case MetaType.sculpture: return FactorySculpture.get();
                // Ingredient and artefact factories come from FactoriesMgr, while the others come
                // from their own static get().
                case MetaType.ingredient: return fwp.industries.FactoriesMgr.getFactory<FactoryTrinket>();
                case MetaType.artefact: return fwp.industries.FactoriesMgr.getFactory<FactoryArtefact>();
            }
            throw new System.NotImplementedException("no factory for meta ? " + meta.ToString());
        }

        
        /// <summary>
        /// This covers fewer metas than getFactoryByMeta: flower and sculpture have a factory there
        /// but throw here.
        /// </summary>
        public static System.Type getFactoryTypeByMeta(MetaType meta)
        {
            switch (meta)
            {
                case MetaType.none: return null;
                case MetaType.tiny: return typeof(FactoryTiny);
                case MetaType.building: return typeof(FactoryBuilding);
                case MetaType.ingredient: return typeof(FactoryTrinket);
                case MetaType.artefact: return typeof(FactoryArtefact);
            }
            throw new System.NotImplementedException("can't find matching factory type of meta : " + meta.ToString());
        }
    }
