/*
 * Plays one splash slide through an Animator trigger named "play" and ends when the animator
 * leaves the state of that name. Without a usable animator, it waits a fixed time instead.
 */
using UnityEngine;

public class SlideAnimated : SplashSlide
{
    [SerializeField]
    private Animator animator;
    private bool HasTrigger(Animator anim, string name)
    {
        foreach(AnimatorControllerParameter param in anim.parameters) {
            if(param.type == AnimatorControllerParameterType.Trigger && param.name == name) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Needs an animator with a Trigger parameter named exactly "play" and a controller; otherwise
    /// the slide waits 3 seconds and ends.
    /// </summary>
    private bool IsAnimatorSetupProperly()
    {
        if(animator == null) {
            return false;
        }
        if(!HasTrigger(animator, "play")) {
            return false;
        }
        if(animator.runtimeAnimatorController == null) {
            return false;
        }
        return true;
    }
    protected override System.Collections.IEnumerator execSlideSpecifics()
    {
        if(!IsAnimatorSetupProperly()) {
            yield return new WaitForSeconds(3f);
            yield break;
        }
        animator.SetTrigger("play");
        // Layer 0 must first enter a state named "play" and then leave it. Waiting for the entry
        // first keeps the second wait from passing before the trigger takes effect.
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("play"));
        yield return new WaitUntil(() => !animator.GetCurrentAnimatorStateInfo(0).IsName("play"));
    }
}
