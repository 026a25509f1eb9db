/*
 * Shows a pooled LostTinyFeedback on each team member the killer reports as lost, and removes it
 * when that member is reunited or killed. The feedbacks dictionary pairs each lost brain with its
 * marker. The killer reports a loss only for brains not yet lost, and reunion or death only for
 * lost ones, so Add and the indexer lookup stay consistent.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using DalteLix.Factory;
using UnityEngine;

public class LostTinyFeedbackTrigger : TiniesObject
{
    [SerializeField] private LostTiniesKiller lostTiniesKiller;
    [SerializeField] private LostTinyFeedback lostFeedbackPrefab;

    private Factory<LostTinyFeedback> lostFeedbackFactory;
    private Dictionary<BrainBase, LostTinyFeedback> feedbacks;

    protected override void build()
    {
        base.build();
        lostFeedbackFactory = new GameObjectFactory<LostTinyFeedback>(lostFeedbackPrefab);

        feedbacks = new Dictionary<BrainBase, LostTinyFeedback>();
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        // Puts five markers in the pool ahead of the first loss.
        lostFeedbackFactory.StoreProducts(5);

        lostTiniesKiller.onTeamMemberLoss += OnTeamMemberLoss;
        lostTiniesKiller.onTeamMemberReunion += OnTeamMemberReunion;
        lostTiniesKiller.onTeamMemberDeath += OnTeamMemberDeath;
    }

    protected override void onDestroy()
    {
        base.onDestroy();

        if (lostTiniesKiller is not null)
        {
            lostTiniesKiller.onTeamMemberLoss -= OnTeamMemberLoss;
            lostTiniesKiller.onTeamMemberReunion -= OnTeamMemberReunion;
            lostTiniesKiller.onTeamMemberDeath -= OnTeamMemberDeath;
        }

        // Markers still shown at teardown are hidden and returned before the factory is disposed.
        foreach(var feedback in feedbacks)
        {
            feedback.Value.Hide();
            lostFeedbackFactory.Recycle(feedback.Value);
        }

        lostFeedbackFactory.Dispose();
    }

    void OnTeamMemberLoss(BrainBase brain, float timeBeforeDeath)
    {
        var lostFeedback = lostFeedbackFactory.GetProduct();
        lostFeedback.SetDuration(timeBeforeDeath);
        lostFeedback.DisplayAt(brain.transform);
        feedbacks.Add(brain, lostFeedback);
    }

    void OnTeamMemberReunion(BrainBase brain)
    {
        RemoveFeedbackOf(brain);
    }

    void OnTeamMemberDeath(BrainBase brain)
    {
        RemoveFeedbackOf(brain);
    }

    void RemoveFeedbackOf(BrainBase brain)
    {
        var feedback = feedbacks[brain];
        HideAndRecycle(feedback).Forget();
        // Removed at once, so a new loss of the same brain can be added while the old marker is
        // still hiding.
        feedbacks.Remove(brain);
    }

    async UniTaskVoid HideAndRecycle(LostTinyFeedback feedback)
    {
        await feedback.HideAsync();
        lostFeedbackFactory.Recycle(feedback);
    }
}
