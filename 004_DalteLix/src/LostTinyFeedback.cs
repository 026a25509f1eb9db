/*
 * Marker for a lost team member: an arrow turned toward its target on each late update, and a fill
 * animation playing the time left before death. Displaying it starts the fill and subscribes to
 * Chronos, so the fill follows the game time scale. It then waits for the fill to reach 70 percent
 * before setting the stressed state. Hiding cancels that wait, clears the state and unsubscribes.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using DalteLix.Animotion;
using DalteLix.Chronos;
using DalteLix.Displayable;
using DalteLix.Singleton;
using UnityEngine;

public class LostTinyFeedback : PersistentDisplayable, IChronide
{
    [SerializeField] private Transform arrowPivot;
    [SerializeField] private ClipAnimotionController fillAnim;
    [SerializeField] private Animator animator;
    private CancellationTokenSource cts;
    private bool noFill;

    public void SetDuration(float value)
    {
        fillAnim.duration = value;
        // A negative duration, sent when there is no death countdown, leaves the fill paused at
        // zero, so the stressed state is never reached.
        noFill = value < 0f;
    }

    void IChronide.SetTimeScale(float value, float variationRate)
    {
        fillAnim.SetTimeScale(value);
    }

    public override UniTask DisplayAsyncAt(Transform target)
    {
        var displayTask = base.DisplayAsyncAt(target);

        fillAnim.Reset();
        fillAnim.Play();

        if (noFill)
        {
            fillAnim.Pause();
            fillAnim.SetProgress(0f);
        }

        SingletonMono<Chronos>.instance.Subscribe(this);
        ActivateStressModeWhenAlmostNoMoreTime().Forget();

        return displayTask;
    }

    private async UniTaskVoid ActivateStressModeWhenAlmostNoMoreTime()
    {
        cts = new CancellationTokenSource();
        await UniTask.WaitUntil(() => fillAnim.GetProgress() >= 0.7f, PlayerLoopTiming.Update, cts.Token);
        animator.SetBool("stressed", true);
    }

    public async override UniTask HideAsync()
    {
        cts?.Cancel();
        cts?.Dispose();

        animator.SetBool("stressed", false);

        SingletonMono<Chronos>.instance.Unsubscribe(this);
        await base.HideAsync();

        // The arrow's z rotation is cleared only after the hide animation has finished.
        arrowPivot.localEulerAngles = new Vector3(arrowPivot.localEulerAngles.x, arrowPivot.localEulerAngles.y, 0f);
    }

    protected override void LastPostLateUpdate()
    {
        base.LastPostLateUpdate();

        // The z angle is the signed angle in degrees from the right axis to the direction toward
        // the target; a target straight above gives 90.
        var dir = (Vector2)(target.position - transform.position).normalized;
        arrowPivot.localEulerAngles 
            = new Vector3(arrowPivot.localEulerAngles.x, arrowPivot.localEulerAngles.y,
                            Vector2.SignedAngle(Vector2.right, dir));
    }
}
