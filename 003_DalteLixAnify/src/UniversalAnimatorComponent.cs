/*
 * A MonoBehaviour holding one UniversalAnimator of any subclass, chosen in the Inspector, and
 * forwarding each call to it. With nothing assigned, the calls do nothing, the async ones complete
 * at once, and IsPlaying returns false.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.Anify
{
    public class UniversalAnimatorComponent : MonoBehaviour
    {
        /// <summary>
        /// SerializeReference stores the field polymorphically, so whichever adapter subclass is
        /// selected keeps its own serialized fields.
        /// </summary>
        [SerializeField, SerializeReference, SubclassSelector]
        private UniversalAnimator universalAnimator;

        /// <summary>
        /// Unity also calls a public Reset on a MonoBehaviour in the editor when the component is
        /// added or reset, which reaches the animator's Reset too.
        /// </summary>
        public void Reset()
        {
            universalAnimator?.Reset();
        }
        public void SetFull()
        {
            universalAnimator?.SetFull();
        }

        public void Play()
        {
            universalAnimator?.Play();
        }
        public async UniTask PlayAsync()
        {
            if (universalAnimator != null)
                await universalAnimator.PlayAsync();
        }
        public async UniTask PlayAsync(CancellationToken token)
        {
            if (universalAnimator != null)
                await universalAnimator.PlayAsync(token);
        }

        public void Rewind()
        {
            universalAnimator?.Rewind();
        }
        public async UniTask RewindAsync()
        {
            if (universalAnimator != null)
                await universalAnimator.RewindAsync();
        }
        public async UniTask RewindAsync(CancellationToken token)
        {
            if (universalAnimator != null)
                await universalAnimator.RewindAsync(token);
        }
        public bool IsPlaying()
        {
            // A missing animator yields false through the null-coalescing fallback.
            return universalAnimator?.IsPlaying() ?? false;
        }
    }
}
