/*
 * Update moves progress each frame by deltaTime × timeScale / duration in the current direction,
 * samples the clip at progress × clip length, and clears the direction at the end it heads for.
 * The async variants set a direction and then wait until Update, Pause or Reset clears it.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.Animotion
{
	/// <summary>
	/// Plays one clip on its object by progress, 0 (origin) to 1 (end): forward with Play, backward
	/// with Rewind, over <see cref="duration"/> seconds scaled by its own time scale.
	/// </summary>
	public class ClipAnimotionController : MonoBehaviour
	{
		[SerializeField] AnimationClip clip;

		[Tooltip("seconds from progress 0 to 1")]
		public float duration = 1f;

		float timeScale = 1f;
		float progress;
		int direction;

		public void SetTimeScale(float value) => timeScale = value;

		public float GetProgress() => progress;

		public bool IsPlaying() => direction != 0;

		public void Play() => direction = 1;

		public void Rewind() => direction = -1;

		public void Pause() => direction = 0;

		public void Reset()
		{
			direction = 0;
			SetProgress(0f);
		}

		public void SetProgress(float value)
		{
			progress = Mathf.Clamp01(value);
			if (clip != null) {
				clip.SampleAnimation(gameObject, progress * clip.length);
			}
		}

		public async UniTask PlayAsync(CancellationToken token)
		{
			Play();
			// Returns once direction is zero. If Rewind is called while this waits, direction
			// stays nonzero, so this waits until the rewind reaches 0.
			await UniTask.WaitWhile(IsPlaying, PlayerLoopTiming.Update, token);
		}

		public async UniTask RewindAsync(CancellationToken token)
		{
			Rewind();
			await UniTask.WaitWhile(IsPlaying, PlayerLoopTiming.Update, token);
		}

		void Update()
		{
			if (direction == 0) return;
			// With duration 2, timeScale 1 and a frame of 0.02 s, the step is 0.01. A zero
			// duration gives a step of 1, so the clip ends in one frame.
			float step = duration > 0f ? Time.deltaTime * timeScale / duration : 1f;
			SetProgress(progress + direction * step);
			// SetProgress has already clamped, so the end is detected as exactly 1 or 0.
			if ((direction > 0 && progress >= 1f) || (direction < 0 && progress <= 0f)) {
				direction = 0;
			}
		}
	}
}
