/*
 * Landlord building that says one dialog chosen from an ordered list. PrewarmInteractivityCheck
 * picks nextDialog, the activity expresses while that dialog is unplayed, and running it plays
 * that dialog. Uids starting with "!" pile an interruption, which makes MustExpress return false
 * once the first dialog is played.
 */
using System.Collections;

public class OisterActivityDialogsCond : OisterActivityBuilding
{
    [System.Serializable]
    public struct DialogCondition
    {
        public DataCondevMajor condev;

        [Localization(TiniesLanguages.SheetIdentity.chara)]
        public string dialUID;
    }

    [UnityEngine.Tooltip("first satisfied is selected (condev = still at this step, null = always)")]
    public DialogCondition[] dialogs;

    private const string exclamation = "!";

    /// <summary>
    /// Recomputed on each PrewarmInteractivityCheck; serialized so it appears in the inspector.
    /// </summary>
    [UnityEngine.SerializeField]
    private string nextDialog;


    protected override void PrewarmInteractivityCheck()
    {
        base.PrewarmInteractivityCheck();
        nextDialog = getDialogToSay();
    }

    protected override bool EvalMustExpress()
    {
        if (!TiniesDialogMgr.Instance.isDialogPlayed(nextDialog))
        {
            return true;
        }

        return base.EvalMustExpress();
    }

    protected override void evalInterruptions()
    {
        base.evalInterruptions();
        pileInterruption(nextDialog, nextDialog.StartsWith("!"));
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        yield return ExecDialog(nextDialog);
    }

    /// <summary>
    /// Returns the first entry whose condev is null or satisfied. Example: [A with an unsatisfied
    /// condev, B with null] gives B. It returns "!missing-inte" for an empty list and "!end" when
    /// no entry matches.
    /// </summary>
    private string getDialogToSay()
    {
        if (dialogs.Length == 0)
        {
            return "!missing-inte";
        }

        for (int i = 0; i < dialogs.Length; i++)
        {
            DataCondevMajor condev = dialogs[i].condev;
            if (!(condev != null) || condev.IsSatisfied)
            {
                return dialogs[i].dialUID;
            }
        }

        return "!end";
    }

    public override string stringify()
    {
        return base.stringify() + "\ndialog?" + nextDialog;
    }
}
