using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.Displayable
{
    /// <summary>
    /// Something shown about a target until hidden: while shown it is told each frame, after the
    /// late updates, to follow its target.
    /// </summary>
    public abstract class PersistentDisplayable : MonoBehaviour
    {
        protected Transform target;

        public void DisplayAt(Transform target) => DisplayAsyncAt(target).Forget();

        public virtual UniTask DisplayAsyncAt(Transform target)
        {
            this.target = target;
            gameObject.SetActive(true);
            return UniTask.CompletedTask;
        }

        public void Hide() => HideAsync().Forget();

        public virtual UniTask HideAsync()
        {
            target = null;
            gameObject.SetActive(false);
            return UniTask.CompletedTask;
        }

        void LateUpdate()
        {
            if (target != null) LastPostLateUpdate();
        }

        protected virtual void LastPostLateUpdate()
        {
        }
    }
}
