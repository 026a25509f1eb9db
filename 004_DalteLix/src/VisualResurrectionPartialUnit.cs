/*
 * Sets the animator count parameter and the image fill ratio that show partial quarter progress;
 * either part may be left unassigned.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Anify;
using UnityEngine;
using UnityEngine.UI;

public class VisualResurrectionPartialUnit : TiniesObject
{
    [SerializeField] private Animator animator;
    [SerializeField, AnimatorInt(nameof(animator))] private string countParameter;
    [SerializeField] private Image filledImage;

    public void SetPartCount(int count, float ratio)
    {
        animator?.SetInteger(countParameter, count);
        if (filledImage != null) filledImage.fillAmount = ratio;
    }
}
