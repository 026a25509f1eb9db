/*
 * One token visual: Consume plays its animation forward and Fill rewinds it, so the animation runs
 * from filled to consumed. The overloads without a token never cancel.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using DalteLix.Anify;
using UnityEngine;

public class VisualResurrectionUnit : TiniesObject
{
    [SerializeField]
    [SerializeReference, SubclassSelector] 
    private UniversalAnimator animator;

    public UniTask Fill() => Fill(CancellationToken.None);
    public UniTask Fill(CancellationToken token) => animator.RewindAsync(token);
    public UniTask Consume() => Consume(CancellationToken.None);
    public UniTask Consume(CancellationToken token) => animator.PlayAsync(token);
}
