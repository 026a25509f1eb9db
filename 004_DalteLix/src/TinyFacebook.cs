using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace fwp.industries.facebook
{
    /// <summary>
    /// Registry of the live objects, in groups by the type they subscribed as: sub&lt;T&gt; puts an
    /// object in the group of T (a subclass calling sub again also joins its own group), unsub
    /// takes it out of every group.
    /// </summary>
    public static class TinyFacebook
    {
        static readonly Dictionary<Type, IList> groups = new Dictionary<Type, IList>();

        static List<T> fetchGroup<T>()
        {
            if (!groups.TryGetValue(typeof(T), out var group))
            {
                group = new List<T>();
                groups.Add(typeof(T), group);
            }
            return (List<T>)group;
        }

        /// <summary>
        /// Joins the group of T; subscribing twice keeps one entry.
        /// </summary>
        public static void sub<T>(T obj) where T : class
        {
            var group = fetchGroup<T>();
            if (!group.Contains(obj)) group.Add(obj);
        }

        public static void unsub(IFacebook obj)
        {
            foreach (var group in groups.Values)
            {
                group.Remove(obj);
            }
        }

        /// <summary>
        /// The live view of the group of T, in subscription order; empty when none subscribed.
        /// </summary>
        public static ReadOnlyCollection<T> getGroup<T>() where T : class
        {
            return fetchGroup<T>().AsReadOnly();
        }

        /// <summary>
        /// The live group of that type; null when none subscribed as it yet.
        /// </summary>
        public static IReadOnlyList<object> getGroupByType(Type type)
        {
            return groups.TryGetValue(type, out var group) ? (IReadOnlyList<object>)group : null;
        }
    }
}
