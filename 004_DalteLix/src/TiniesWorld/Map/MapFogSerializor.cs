/*
 * A save feature holding map fog state: the fog texture bytes, the lists of discovered and
 * announced biomes, and a flag-based biomeDiscovered record. After deserialization, missing fields
 * are created and each biome set in the flags is copied into the discovered list. doApplyToMap
 * pushes the stored bytes into the map's BaseMapLayer; resetData calls it, and so does
 * initMissingData when the texture was null. stringify and dump_map_info build debug text from the
 * save and the live map layer.
 */
using System.Collections.Generic;
using selnelix.save;
using DalteLix.Map;
using DalteLix.Singleton;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TiniesWorld.Map
{
    /// <summary>
    /// serialization du brouillard de la carte et l'etat des territories + pins decouvert
    /// </summary>
    [System.Serializable]
    public class MapFogSerializor : GlobalFeature
    {
        [SerializeField] private List<TinyBiome> biomesDiscovered = new();
        [SerializeField] private List<TinyBiome> biomesAnnounced = new();
        [SerializeField] private byte[] pngTexture;
        
        public EnumFlagUnlock<TinyBiome> biomeDiscovered;
        
        /// <summary>
        /// Each access calls SaveDispatcher.Fetch.
        /// </summary>
        public static MapFogSerializor Instance => SaveDispatcher.Fetch<MapFogSerializor>();
        /// <summary>
        /// biome see or crossed
        /// </summary>
        /// <param name="biome"></param>
        /// <returns></returns>
        public bool HasDiscoveredBiome(TinyBiome biome)
        {
            // The lists can be null after loading data that lacks them, so each accessor creates
            // them before use.
            biomesDiscovered ??= new ();
            return biomesDiscovered.Contains(biome);
        }
        public void SetDiscovered(TinyBiome biome)
        {
            biomesDiscovered ??= new List<TinyBiome>();
            // Adding only when absent keeps each biome in the list at most once.
            if(!biomesDiscovered.Contains(biome))
                biomesDiscovered.Add(biome);
        }
        
        /// <summary>
        /// biome see or crossed
        /// </summary>
        /// <param name="biome"></param>
        /// <returns></returns>
        public bool HasAnnouncedBiome(TinyBiome biome)
        {
            biomesAnnounced ??= new ();
            return biomesAnnounced.Contains(biome);
        }
        public void SetAnnounced(TinyBiome biome)
        {
            biomesAnnounced ??= new List<TinyBiome>();
            if(!biomesAnnounced.Contains(biome))
                biomesAnnounced.Add(biome);
        }
        
        public BaseMapLayer MapLayer => DalteLix.Map.Map.instance?.GetLayerOfType<BaseMapLayer>();

        /// <summary>
        /// This only stores the bytes; the map is not updated until doApplyToMap runs.
        /// </summary>
        public void inject(byte[] png)
        {
            this.pngTexture = png;
        }
        
        // react a la deserialization
        public override void reactDeserialization()
        {
            // initMissingData must run before the loop, which reads biomeDiscovered and writes
            // biomesDiscovered. Both are created there when null.
            base.reactDeserialization();
            
            // ecart de valeurs
            initMissingData();

            // phase de migration
            // push des previous's datatype dans les new datatypes
            foreach (TinyBiome biome in System.Enum.GetValues(typeof(TinyBiome)))
            {
                // si une passe a True -> add to list biomesDisco
                if (biomeDiscovered.isUnlock(biome))
                {
                    // The flags are copied but not cleared, so this repeats on every
                    // deserialization. The Contains check keeps entries from doubling.
                    if(!biomesDiscovered.Contains(biome))
                        biomesDiscovered.Add(biome);
                }
            }
        }
        
        public override void initMissingData()
        {
            // la condition ne devrait pas passer pour les initialisations de la class serializable
            // suite a addition de valeur sur une struct serializable DEJA en save
            
            // 2.0.1 add >> biomeDiscovered
            if(biomeDiscovered == null) 
            {
                biomeDiscovered = new EnumFlagUnlock<TinyBiome>();
            }
            biomesDiscovered ??= new List<TinyBiome>();
            biomesAnnounced ??= new List<TinyBiome>();
            // Only a null texture triggers the map apply; an existing empty array does not.
            if (pngTexture == null)
            {
                pngTexture = new byte[0];
                doApplyToMap();
            }
        }
        
        public override void resetData()
        {
            pngTexture = new byte[0];
            // This relies on biomeDiscovered and both lists being non-null, which initMissingData
            // ensures once it has run.
            biomeDiscovered.reset();
            biomesDiscovered.Clear();
            biomesAnnounced.Clear();
            doApplyToMap();
        }
        
        /// <summary>
        /// applique l'etat du brouillard de la sauvegarde en cours (tex2D -> ToolMapFog)
        /// </summary>
        public void doApplyToMap()
        {
            // MapLayer is read only after this check. Without a live map, the stored bytes stay in
            // the save and nothing is applied.
            if (DalteLix.Map.Map.instance == null)
            {
                Debug.LogError($"can't apply : no map presence");
                return;
            }
            
            MapLayer.LoadFogTexture(pngTexture);
        }

        public override string stringify()
        {
            string info = base.stringify();
            info += $"\n texture size[{pngTexture.Length}]";
            // Only the presence of the flag record is noted, not its contents.
            if (biomeDiscovered != null) info += "+biomeDisco";
            if (biomesDiscovered == null) info += "\nbiome discovered null";
            else
            {
                info += $"\nbiome discovered: {biomesDiscovered.Count}";
                foreach (TinyBiome biome in biomesDiscovered)
                {
                    info += $",{biome}";
                }
            }
            if (biomesAnnounced != null)
            {
                info += $"\nbiomes announced: {biomesAnnounced.Count}";
                foreach (TinyBiome biome in biomesAnnounced)
                {
                    info += $",{biome}";
                }
            }
            return info;
        }

        /// <summary>
        /// This is static, so it can run with or without a save. Each section is added only when
        /// its source exists.
        /// </summary>
        public static string dump_map_info()
        {
            string info = "[FOG]";
            if (MapFogSerializor.Instance != null)
            {
                info += "\n" + MapFogSerializor.Instance.stringify();
            }
            var mapBase = DalteLix.Map.Map.instance?.GetLayerOfType<BaseMapLayer>();
            if (mapBase != null)
            {
                info += "\n[MAP.BASE]";
                info += "\n" + mapBase.stringify();
            }

            
            return info;
        }
    }
}
