/*
 * Identifies a scene-placed object by a miome string plus an instance suffix, joined as
 * MIOME@SUFFIX into a cached id. The miome is built from the first two underscore-separated parts
 * of a scene name, and the biome is the part before the first underscore. Changing the suffix
 * rebuilds the cache, but changing only the miome through injectMiomeUid or clearMiome leaves it
 * stale until GetSUIDBuffered is called with regenerate or clear resets it. sanityCheck reports
 * missing parts or a scene mismatch, and generateSuffix makes random ten-character suffixes.
 */
using UnityEngine;
using System.Text;
using System.Linq;

namespace selnelix.save
{
    [System.Serializable]
    public class MiomeSignature
    {
        public const char _scene_separator = '_';

        /// <summary>
        /// Not serialized, so it is empty after loading and is rebuilt on the first GetSUIDBuffered
        /// call.
        /// </summary>
        [System.NonSerialized] string _buffFUID;

        [MiomeStringPicker] public string miome;
        public string instanceSuffix;

        public bool HasBuffedValue()
        {
            return !string.IsNullOrEmpty(_buffFUID);
        }
        public string GetSUIDBuffered(bool regenerate = false)
        {
            if ( regenerate || string.IsNullOrEmpty(_buffFUID) )
            {
                _buffFUID = string.Empty;

                if ( !string.IsNullOrEmpty(miome) )
                {
                    _buffFUID += miome;
                }
                if ( !string.IsNullOrEmpty(instanceSuffix) )
                {
                    _buffFUID += "@" + instanceSuffix;
                }
            }

            return _buffFUID;
        }

        public string Biome
        {
            get
            {
                if ( string.IsNullOrEmpty(miome) )
                {
                    return string.Empty;
                }
                // "forest_a" gives "forest"; a miome with no underscore is returned whole.
                return miome.Split(_scene_separator)[0];
            }
        }

        public bool HasMiome => !string.IsNullOrEmpty(miome);

        public bool HasSuffix => !string.IsNullOrEmpty(instanceSuffix);


        public bool isMiome(UnityEngine.SceneManagement.Scene scene)
        {
            // The scene name is first reduced to its miome part, so a scene named "forest_a_light"
            // matches miome "forest_a".
            return MiomeSignature.extractBiomeMiomeUid(scene.name) == miome;
        }
        public bool isMiome(string oMiome)
        {
            return oMiome == miome;
        }

        public string overrideSUID(string suid)
        {
            if ( string.IsNullOrEmpty(suid) )
            {
                Debug.LogError($"can't override with empty suid");
                return string.Empty;
            }

            if ( !suid.Contains("@") )
            {
                Debug.LogError($"can't override with suid:{suid}, should be MIOME@SUFFIX");
                return string.Empty;
            }
            var split = suid.Split("@");
            if ( !string.IsNullOrEmpty(split[0]) )
            {
                miome = split[0];
            }
            instanceSuffix = split[1];

            return GetSUIDBuffered(regenerate: true);
        }

        /// <summary>
        /// An empty result means no problem was found, and each missing part adds a space-led note.
        /// A scene mismatch returns only " miome:wrong", dropping any missing-part notes. The scene
        /// test uses Contains, so any substring of the scene name passes.
        /// </summary>
        public string sanityCheck(TiniesMiomeObject mio)
        {
            if ( mio == null )
            {
                return "mio:null";
            }

            var ret = string.Empty;
            if ( !HasSuffix || !HasMiome )
            {
                if ( string.IsNullOrEmpty(miome) )
                {
                    ret += " missing:miome";
                }
                if ( string.IsNullOrEmpty(instanceSuffix) )
                {
                    ret += " missing:suffix";
                }
            }

            if ( mio.gameObject.scene.isLoaded )
            {
                if ( !mio.gameObject.scene.name.Contains(miome) )
                {
                    return " miome:wrong";
                }
            }

            return ret;
        }

        public void clearMiome()
        {
            miome = string.Empty;
        }
        /// <summary>
        /// Nulling the cache makes the next GetSUIDBuffered call rebuild the id from the cleared
        /// parts.
        /// </summary>
        public void clear()
        {
            if ( !string.IsNullOrEmpty(miome) )
            {
                miome = string.Empty;
            }
            if ( !string.IsNullOrEmpty(instanceSuffix) )
            {
                instanceSuffix = string.Empty;
            }
            _buffFUID = null;
        }

        /// <summary>
        /// Returns true only when the miome actually changed; the cached id is not rebuilt here.
        /// </summary>
        public bool injectMiomeUid(string sceneName)
        {
            var newMiome = extractBiomeMiomeUid(sceneName);
            if ( miome != newMiome )
            {
                miome = newMiome;
                return true;
            }

            return false;
        }

        public void injectSuffix(string newSuffix)
        {
            instanceSuffix = newSuffix;
            GetSUIDBuffered(regenerate: true);
        }

        public bool injectScene(UnityEngine.SceneManagement.Scene scene)
        {
            return injectMiomeUid(scene.name);
        }

        public void regenSuffix()
        {
            // Replaces the suffix with a new random one and rebuilds the cached id.
            injectSuffix(generateSuffix());
        }

        /// <summary>
        /// Debug form Biome&amp;miome@suffix, for example "forest&amp;forest_a@abc1234xyz".
        /// </summary>
        public string stringify()
        {
            var s = Biome + "&" + miome;
            if ( !string.IsNullOrEmpty(instanceSuffix) )
            {
                s += "@" + instanceSuffix;
            }
            return s;
        }

        public static string extractBiomeUid(string buid)
        {
            // Returns "~" whenever BiomeHandle does not treat the id as a region miome.
            if ( !BiomeHandle.isRegionMiome(buid) )
            {
                return "~";
            }
            return buid.Split(_scene_separator)[0];
        }

        /// <summary>
        /// "forest" comes back unchanged, while "forest_a" and "forest_a_light" both give
        /// "forest_a".
        /// </summary>
        public static string extractBiomeMiomeUid(string sceneName)
        {
            if ( string.IsNullOrEmpty(sceneName) )
            {
                Debug.LogError($"no scene name given to extract miome ?");
                return string.Empty;
            }
            var spl = sceneName.Split("_");
            if ( spl.Length == 0 )
            {
                Debug.LogWarning($"malformed scene name ? {sceneName}");
                return string.Empty;
            }

            if ( spl.Length == 1 )
            {
                return sceneName;
            }

            return spl[0] + "_" + spl[1];
        }

        static char[] alphab = "abcdefghijklmnopqrstuvwxyz".ToCharArray();
        static char[] numbers = "1234567890".ToCharArray();
        /// <summary>
        /// Three letters, four digits, then three letters, for example "abc1234xyz". The int
        /// overload of Random.Range excludes its maximum, so every index into the arrays is
        /// reachable. The result is not checked for uniqueness, and the calls draw on
        /// UnityEngine.Random's shared state.
        /// </summary>
        public static string generateSuffix()
        {
            var sb = new StringBuilder();

            sb.Append(alphab[Random.Range(0, alphab.Length)]);
            sb.Append(alphab[Random.Range(0, alphab.Length)]);
            sb.Append(alphab[Random.Range(0, alphab.Length)]);

            // int
            sb.Append(numbers[Random.Range(0, numbers.Length)]);
            sb.Append(numbers[Random.Range(0, numbers.Length)]);
            sb.Append(numbers[Random.Range(0, numbers.Length)]);
            sb.Append(numbers[Random.Range(0, numbers.Length)]);

            // end with char
            sb.Append(alphab[Random.Range(0, alphab.Length)]);
            sb.Append(alphab[Random.Range(0, alphab.Length)]);
            sb.Append(alphab[Random.Range(0, alphab.Length)]);

            return sb.ToString();
        }
    }
}
