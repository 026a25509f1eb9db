/*
 * Defines the shared contract that every adapter implements: instant jumps to either end,
 * fire-and-forget or awaitable play and rewind, and state queries.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.Anify
{
    [Serializable]
    public abstract class UniversalAnimator
    {
        public abstract void Reset();
        public abstract void SetFull();

        public abstract void Play();
        public abstract UniTask PlayAsync(CancellationToken token);

        public abstract void Rewind();
        public abstract UniTask RewindAsync(CancellationToken token);

        public abstract bool IsPlaying();
        public abstract bool IsProperlyConfigured();

        /// <summary>
        /// These overloads pass CancellationToken.None, so the caller cannot cancel them; only the
        /// adapter's own completion or cleanup ends them.
        /// </summary>
        public UniTask PlayAsync() => PlayAsync(CancellationToken.None);
        public UniTask RewindAsync() => RewindAsync(CancellationToken.None);
    }
}
