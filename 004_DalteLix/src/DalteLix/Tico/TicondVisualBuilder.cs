/*
 * Fluent builder: Init makes a root RectTransform under the parent, and every later call adds a
 * named child to that root. Init must come first, since the other calls use the root. Each part is
 * its own GameObject with a RectTransform and one component, in the order of the calls, which sets
 * its order among the root's children. Get hands back the root. Calling Init again starts a new
 * badge and leaves the earlier one under the parent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Tico
{
    /// <summary>
    /// Builds the badge of a condition, one part after the other (frame, icons, counts). Icons are
    /// sprites of Resources/ticonds named after the icon.
    /// </summary>
    public class TicondVisualBuilder
    {
        readonly Transform parent;
        RectTransform root;

        public TicondVisualBuilder(Transform parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Starts a new badge under the parent.
        /// </summary>
        public TicondVisualBuilder Init()
        {
            root = new GameObject("ticond", typeof(RectTransform)).GetComponent<RectTransform>();
            // false keeps local values rather than world position, so the badge is laid out in the
            // parent's space.
            root.SetParent(parent, false);
            return this;
        }

        public TicondVisualBuilder SetSize(Vector2 size)
        {
            root.sizeDelta = size;
            return this;
        }

        public TicondVisualBuilder AddFrame()
        {
            Add<Image>("frame");
            return this;
        }

        public TicondVisualBuilder AddIcon(string icon)
        {
            // The child is named after the icon. Resources.Load returns null when no such sprite
            // exists, leaving an Image with no sprite.
            Add<Image>(icon).sprite = Resources.Load<Sprite>("ticonds/" + icon);
            return this;
        }

        public TicondVisualBuilder AddNumber(int number)
        {
            Add<TextMeshProUGUI>("number").text = number.ToString();
            return this;
        }

        public TicondVisualBuilder AddFraction(int count, int required)
        {
            // A count of 3 with 5 required shows "3/5".
            Add<TextMeshProUGUI>("fraction").text = count + "/" + required;
            return this;
        }

        public TicondVisualBuilder AddCollectableFraction(int count, int required)
        {
            Add<TextMeshProUGUI>("collectables").text = count + "/" + required;
            return this;
        }

        public TicondVisualBuilder AddTiniesFraction(int count, int required)
        {
            // Adds a "tiny" icon and then a part named "fraction", not "collectables".
            AddIcon("tiny");
            return AddFraction(count, required);
        }

        public Transform Get()
        {
            return root;
        }

        T Add<T>(string part) where T : Component
        {
            var go = new GameObject(part, typeof(RectTransform));
            // Same local-space parenting as the root, under the current badge.
            go.transform.SetParent(root, false);
            return go.AddComponent<T>();
        }
    }
}
