/*
 * Drives one Animator layer between a named origin state and a named final state through a single
 * bool parameter. Play sets the bool true and Rewind sets it false. The async variants then poll
 * on each Update until the layer has settled in the target state. Reset and SetFull skip the
 * controller's transitions and jump straight to one of the two states. When the animator is
 * missing, every member does nothing or reports false. State jumps and waiting also require the
 * animator to be active and enabled.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.Anify
{
    /*
     * AnimatorAdapter toggles a Unity Animator between an origin state and a final state
    with Play() and Rewind(). e.g. UI canvas, debuggers.

    Limitations:
    1. This adapter only "Play" all managed animotions (from origin state to final state)
    2. This adapter requires designated clip controllers which corresponded to Animator.

     */
    // Integration with Unity Animator
    [Serializable]
    public class AnimatorAdapter : UniversalAnimator
    {
        /// <summary>
        /// A null value here turns every member into a no-op or a false result.
        /// </summary>
        [SerializeField] private Animator animator;

        [SerializeField]
        [AnimatorBool("animator")]
        private string boolParameter;

        /// <summary>
        /// Play and Rewind pass this hash to SetBool, not boolParameter, so the string name is
        /// never read at run time by this class.
        /// </summary>
        [SerializeField]
        [HashOf(nameof(boolParameter))]
        private int boolParameterHash;

        /// <summary>
        /// Index used for the jumps and for every transition and current-state query below.
        /// </summary>
        [SerializeField]
        [AnimatorLayer("animator")]
        private int layer;

        [SerializeField]
        [AnimatorState("animator", "layer")]
        private string originStateName;

        [SerializeField]
        [AnimatorState("animator", "layer")]
        private string finalStateName;

        public override void Reset()
        {
            if (IsActive() == false) return;
            // Update(0) evaluates the jump without advancing time, so the new state is applied
            // before the next frame.
            animator.Play(originStateName, layer);

            // Flipping animator to designated state soon
            animator.Update(0);
        }
        public override void SetFull()
        {
            if (IsActive() == false) return;
            animator.Play(finalStateName, layer);

            // Flipping animator to designated state soon
            animator.Update(0);
        }

        /// <summary>
        /// The returned task completes only once HasReached sees the final state, or when the token
        /// is cancelled or the animator is destroyed.
        /// </summary>
        public override UniTask PlayAsync(CancellationToken token)
        {
            Play();
            return WaitForState(finalStateName, token);
        }

        public override void Play()
        {
            if (IsProperlyConfigured())
                animator.SetBool(boolParameterHash, true);
        }

        public override UniTask RewindAsync(CancellationToken token)
        {
            Rewind();
            return WaitForState(originStateName, token);
        }

        public override void Rewind()
        {
            if (IsProperlyConfigured())
                animator.SetBool(boolParameterHash, false);
        }

        private async UniTask WaitForState(string stateName, CancellationToken token)
        {
            if (IsActive() == false) return;
            // Linking with the destroy token ends the wait when the Animator's GameObject is
            // destroyed, instead of polling a destroyed component. Cancellation surfaces as an
            // OperationCanceledException from the await.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(token,
                animator.GetCancellationTokenOnDestroy());

            try
            {
                await UniTask.WaitUntil(() =>
                {
                    return HasReached(stateName);
                }, PlayerLoopTiming.Update, cts.Token);
            }
            finally
            {
                // Runs after completion or cancellation alike, so the linked source is always
                // released.
                cts?.Dispose();
            }
        }

        private bool HasReached(string stateName)
        {
            // Mid-blend from origin to final, the current state is still origin, so the transition
            // check keeps this false until the blend has fully ended.
            return animator.IsInTransition(layer) == false
                && animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName);
        }

        public override bool IsPlaying()
        {
            if (IsActive() == false) return false;
            // A transition counts as playing even when it runs directly between origin and final.
            if (animator.IsInTransition(layer)) return true;

            var state = animator.GetCurrentAnimatorStateInfo(layer);
            // Settled in origin or final gives false; settled in any other state of the layer
            // gives true.
            return state.IsName(originStateName) == false && state.IsName(finalStateName) == false;
        }

        public override bool IsProperlyConfigured()
        {
            return animator != null;
        }

        private bool IsActive()
        {
            // Play and Rewind check only for null, so they still set the bool on an inactive
            // animator.
            return IsProperlyConfigured() && animator.isActiveAndEnabled;
        }
    }
}
