using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.UIComponent
{
    /// <summary>
    /// A piece of UI: it appears and disappears (Appear fades a CanvasGroup of the object in), it
    /// can be selected, and it tells its mediator what happened to it. It mediates its own
    /// children: what they tell it and it does not handle (reactNotif) goes on to its mediator.
    /// </summary>
    public class UIComponent : MonoBehaviour, IUIComponentMediator
    {
        [SerializeField, Tooltip("seconds of the fade of Appear")]
        private float appearDuration = 0.2f;

        private IUIComponentMediator mediator;
        private bool selected;
        private readonly List<UIComponent> children = new List<UIComponent>();

        public bool Selected => selected;

        protected IEnumerable<UIComponent> Children => children;

        protected virtual bool isVerbose() => false;

        protected void AddChild(UIComponent child)
        {
            if (child != null && !children.Contains(child))
            {
                children.Add(child);
            }
        }

        /// <summary>
        /// Back to the start: its children too, hidden and not selected.
        /// </summary>
        public virtual void Init()
        {
            foreach (var child in children)
            {
                child.Init();
            }
            selected = false;
            DisappearInstantly();
        }

        public virtual void SetMediator(IUIComponentMediator mediator)
        {
            this.mediator = mediator;
        }

        /// <summary>
        /// The mediator as a component (it runs the routines that outlive this one's display).
        /// </summary>
        protected MonoBehaviour GetMediator()
        {
            return mediator as MonoBehaviour;
        }

        public void Notify(UIComponent sender, string eventName)
        {
            if (!reactNotif(sender, eventName))
            {
                mediator?.Notify(sender, eventName);
            }
        }

        /// <summary>
        /// What a child told; true when handled here.
        /// </summary>
        protected virtual bool reactNotif(UIComponent sender, string eventName)
        {
            return false;
        }

        protected void SendNotification(string eventName)
        {
            mediator?.Notify(this, eventName);
        }

        public virtual void Select()
        {
            selected = true;
        }

        public virtual void Deselect()
        {
            selected = false;
        }

        public virtual void AppearInstantly()
        {
            gameObject.SetActive(true);
            var group = GetComponent<CanvasGroup>();
            if (group != null)
            {
                group.alpha = 1f;
            }
            foreach (var child in children)
            {
                child.AppearInstantly();
            }
        }

        public virtual void DisappearInstantly()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the component; with a CanvasGroup, its alpha goes from 0 to 1 in appearDuration
        /// (unscaled time).
        /// </summary>
        public async UniTask Appear()
        {
            AppearInstantly();
            var group = GetComponent<CanvasGroup>();
            if (group == null || appearDuration <= 0f)
            {
                return;
            }
            float elapsed = 0f;
            group.alpha = 0f;
            while (elapsed < appearDuration)
            {
                await UniTask.Yield();
                if (group == null)
                {
                    return;
                }
                elapsed += Time.unscaledDeltaTime;
                group.alpha = Mathf.Clamp01(elapsed / appearDuration);
            }
        }

        public UniTask Disappear()
        {
            DisappearInstantly();
            return UniTask.CompletedTask;
        }
    }
}
