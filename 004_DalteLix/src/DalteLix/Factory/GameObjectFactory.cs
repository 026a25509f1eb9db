/*
 * Makes products by instantiating the prefab and deactivating the copy. Storing deactivates again,
 * and destroying removes the whole game object, not just the component.
 */
using UnityEngine;

namespace DalteLix.Factory
{
    /// <summary>
    /// Products are copies of a prefab, kept inactive while in stock.
    /// </summary>
    public class GameObjectFactory<T> : Factory<T> where T : Component
    {
        readonly T prefab;

        public GameObjectFactory(T prefab)
        {
            this.prefab = prefab;
        }

        protected override T Create()
        {
            var product = Object.Instantiate(prefab);
            product.gameObject.SetActive(false);
            return product;
        }

        protected override void Store(T product) => product.gameObject.SetActive(false);

        protected override void Destroy(T product)
        {
            // Objects already destroyed compare to null in Unity and are passed over.
            if (product != null) Object.Destroy(product.gameObject);
        }
    }
}
