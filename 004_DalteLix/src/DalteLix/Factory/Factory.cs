using System;
using System.Collections.Generic;

namespace DalteLix.Factory
{
    /// <summary>
    /// Makes products and keeps the recycled ones for the next requests.
    /// </summary>
    public abstract class Factory<T> : IDisposable
    {
        readonly Stack<T> stock = new Stack<T>();

        protected abstract T Create();

        protected abstract void Store(T product);

        protected abstract void Destroy(T product);

        public T GetProduct() => stock.Count > 0 ? stock.Pop() : Create();

        public void Recycle(T product)
        {
            Store(product);
            stock.Push(product);
        }

        /// <summary>
        /// Makes count products ahead, kept for the next requests.
        /// </summary>
        public void StoreProducts(int count)
        {
            for (int i = 0; i < count; i++) Recycle(Create());
        }

        /// <summary>
        /// Destroys the products kept.
        /// </summary>
        public void Dispose()
        {
            while (stock.Count > 0) Destroy(stock.Pop());
        }
    }
}
