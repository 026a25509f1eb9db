using System;
using System.Collections;
using UnityEngine;

namespace fwp.screens
{
    /// <summary>
    /// The animator of a screen: opening plays its opened state, closing its closed state, each
    /// waited until it has played once. A screen without an animator or without that state does
    /// not wait.
    /// </summary>
    public class ScreenAnimated
    {
        [Serializable]
        public class Parameters
        {
            public string state_opened = "opened";
            public string state_closed = "closed";
        }

        readonly Animator animator;
        readonly Parameters prms;

        public ScreenAnimated(Animator animator, Parameters prms)
        {
            this.animator = animator;
            this.prms = prms;
        }

        public IEnumerator open()
        {
            return play(prms.state_opened);
        }

        public IEnumerator close()
        {
            return play(prms.state_closed);
        }

        IEnumerator play(string state)
        {
            if (animator == null || !animator.HasState(0, Animator.StringToHash(state)))
                yield break;
            animator.Play(state, 0, 0f);
            yield return null;
            yield return new WaitWhile(() => animator.GetCurrentAnimatorStateInfo(0).IsName(state)
                && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);
        }
    }
}
