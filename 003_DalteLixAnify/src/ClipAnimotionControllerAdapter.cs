/*
 * Forwards each UniversalAnimator call to an assigned ClipAnimotionController. When none is
 * assigned, the sync calls do nothing, the async calls complete at once, and IsPlaying reports
 * false.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using UnityEngine;

namespace DalteLix.Anify
{
    // ClipAnimotionController wrapper
    [System.Serializable]
    public class ClipAnimotionControllerAdapter : UniversalAnimator
    {
        [SerializeField]
        private ClipAnimotionController animotionController;

        // removes animated result and leaves instant frame
        public override void Reset()
        {
            animotionController?.Reset();
        }

        // applies animated result right away
        public override void SetFull()
        {
            // The full state is expressed as progress 1 on the controller, rather than by playing
            // to the end.
            animotionController?.SetProgress(1);
        }

        public override void Play()
        {
            animotionController?.Play();
        }

        public override async UniTask PlayAsync(CancellationToken token)
        {
            // Awaiting the controller's task means cancellation or completion is passed straight
            // through to the caller.
            if (IsProperlyConfigured())
                await animotionController.PlayAsync(token);
        }

        public override void Rewind()
        {
            animotionController?.Rewind();
        }

        public override async UniTask RewindAsync(CancellationToken token)
        {
            if (IsProperlyConfigured())
                await animotionController.RewindAsync(token);
        }

        public override bool IsPlaying()
        {
            return IsProperlyConfigured() && animotionController.IsPlaying();
        }

        public override bool IsProperlyConfigured()
        {
            return animotionController != null;
        }
    }
}
