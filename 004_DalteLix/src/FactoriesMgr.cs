using System;
using System.Collections.Generic;

namespace fwp.industries
{
    /// <summary>
    /// Holds one factory of each type, made on first request.
    /// </summary>
    public static class FactoriesMgr
    {
        static readonly Dictionary<Type, IFactory> factories = new Dictionary<Type, IFactory>();

        public static T getFactory<T>() where T : class, IFactory, new()
        {
            if (!factories.TryGetValue(typeof(T), out var factory))
            {
                factory = new T();
                factories.Add(typeof(T), factory);
            }
            return (T)factory;
        }
    }
}
