using UnityEngine;

namespace DalteLix.Tico
{
    /// <summary>
    /// Zone portal seen by the conditions: remembers in the save (post office of the globals) that
    /// it was crossed once.
    /// </summary>
    public class ZopoTico : MonoBehaviour
    {
        [SerializeField]
        string uid;

        string Postcard => "zopo:" + uid;

        /// <summary>
        /// The zone portal of this uid in the loaded scenes; null when none.
        /// </summary>
        public static ZopoTico fetch(string uid)
        {
            foreach (var zopo in FindObjectsByType<ZopoTico>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            {
                if (zopo.uid == uid) return zopo;
            }
            return null;
        }

        public void cross()
        {
            SaveViewEvents.PostGlobals?.sendPostcard(Postcard, true);
        }

        public bool isOnceCrossed()
        {
            return SaveViewEvents.PostGlobals?.hasPostcard(Postcard) ?? false;
        }
    }
}
