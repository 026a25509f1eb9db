using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace fwp.industries
{
    /// <summary>
    /// Makes objects of one kind from the templates found in Resources under its folder
    /// ("folder/uid", the copy named uid), keeps the live ones, and reuses recycled ones before
    /// making new ones.
    /// </summary>
    public abstract class FactoryBase<T> : IFactory where T : class, iFactoryObject
    {
        readonly List<T> actives = new List<T>();
        readonly List<T> pool = new List<T>();

        /// <summary>
        /// Folder of the templates in Resources.
        /// </summary>
        protected abstract string getFolder();

        /// <summary>
        /// The first live object of this uid. With extractIfNone a missing one is extracted.
        /// </summary>
        public T browse(string uid, bool extractIfNone = false)
        {
            actives.RemoveAll(e => !isAlive(e));
            foreach (var elmt in actives)
            {
                if (elmt.GetCandidateName() == uid) return elmt;
            }
            return extractIfNone ? extract(uid) : null;
        }

        /// <summary>
        /// A recycled object of this uid, else a new one from its template; null (with an error)
        /// when Resources holds no template of that uid.
        /// </summary>
        public T extract(string uid)
        {
            pool.RemoveAll(e => !isAlive(e));
            T elmt = pool.Find(e => e.GetCandidateName() == uid);
            if (elmt != null)
            {
                pool.Remove(elmt);
            }
            else
            {
                elmt = create(uid);
                if (elmt == null) return null;
            }
            actives.Add(elmt);
            return elmt;
        }

        public void extractAsync(string uid, Action<T> onNewElmt)
        {
            onNewElmt?.Invoke(extract(uid));
        }

        /// <summary>
        /// Back to the pool: the next extract of its uid takes it again.
        /// </summary>
        public void recycle(T elmt)
        {
            actives.Remove(elmt);
            if (!pool.Contains(elmt)) pool.Add(elmt);
        }

        /// <summary>
        /// An object made elsewhere (placed in its scene) becomes a live one of this factory.
        /// </summary>
        public void inject(T elmt)
        {
            pool.Remove(elmt);
            if (!actives.Contains(elmt)) actives.Add(elmt);
        }

        /// <summary>
        /// Forgets an object that is being destroyed.
        /// </summary>
        public void destroy(T elmt)
        {
            actives.Remove(elmt);
            pool.Remove(elmt);
        }

        T create(string uid)
        {
            string path = getFolder() + "/" + uid;
            var template = Resources.Load<GameObject>(path);
            if (template == null)
            {
                Debug.LogError("factory " + GetType().Name + " : no template at Resources/" + path);
                return null;
            }
            GameObject copy = Object.Instantiate(template);
            copy.name = uid;
            var elmt = copy.GetComponent<T>();
            if (elmt == null)
            {
                Debug.LogError("factory " + GetType().Name + " : template " + path + " has no " + typeof(T).Name);
                Object.Destroy(copy);
            }
            return elmt;
        }

        static bool isAlive(T elmt)
        {
            if (elmt is Object o) return o != null;
            return elmt != null;
        }

        iFactoryObject IFactory.browse(string uid)
        {
            return browse(uid);
        }

        void IFactory.extractAsync(string uid, Action<iFactoryObject> onNewElmt)
        {
            extractAsync(uid, elmt => onNewElmt?.Invoke(elmt));
        }
    }
}
