/*
 * Predefined team and roadster lists, each an array of tiny identity subs taken from
 * StaticSignaturesTinies.
 */
using UnityEngine;

public class StaticSignatures
{
        public static string[] teamJobsExplo = new string[]{StaticSignaturesTinies.id_lucolier, StaticSignaturesTinies.id_diver, StaticSignaturesTinies.id_grappler, StaticSignaturesTinies.id_miner, StaticSignaturesTinies.id_umbrella}; //default slots from the UI
        /// <summary>
        /// Mixes prefixed subs such as job/archi with the bare carto id, matching the constants as
        /// written.
        /// </summary>
        public static string[] teamAdventurers = new string[]{StaticSignaturesTinies.id_carto, StaticSignaturesTinies.id_archi, StaticSignaturesTinies.id_sage};
        /// <summary>
        /// The default game team, village roadster and incarnation roadster all hold only the
        /// active id.
        /// </summary>
        public static string[] teamGameDefault = new string[]{StaticSignaturesTinies.id_active};

        public static string[] roadsterVillage = new string[]{StaticSignaturesTinies.id_active};
        public static string[] roadsterIncarnation = new string[]{StaticSignaturesTinies.id_active};
}
