/*
 * Spawns an NPC tiny of the chosen job at delayed setup when every spawn condition holds, and
 * otherwise dematerializes. Interacting plays the first available dialog through TiniesDialogMgr,
 * and the NPC stays unfindable until that dialog finishes. Whenever it becomes findable again the
 * next dialog is resolved, and findability then follows whether one exists. The expression hooks
 * play the next dialog's phyla on the talker.
 */
using System;
using DalteLix.Tico;
using DalteLix.Phyla;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// props to let a tiny say some dialogs
/// </summary>
public class MeldalinNpcDialogs : MeldalinConditionalTouchable
{
    /// <summary>
    /// An empty job means no talker is spawned and the NPC dematerializes.
    /// </summary>
    [Header("job npc")] [TinyStringPicker] public string job = string.Empty;
    [Header("spawn npc")] 
        [SerializeReference, SubclassSelector] public Ticond[] spawnConditions;
        /// <summary>
        /// Run from the spawn callback, even when no brain could be resolved.
        /// </summary>
        [Tooltip("after talker spawned")]  [SerializeReference, SubclassSelector] Ticout[] spawnTicouts;
        public bool facingLeft;
    /// <summary>
    /// Assigned inside the spawner callback; it stays null until then, and interaction does nothing
    /// while it is null.
    /// </summary>
    [ReadOnly] [SerializeField] protected BrainCritterTiny critterToTalkTo;
    protected KappaToExpress kCritterExpress;
    public BrainCritterTiny Talker { get { return critterToTalkTo; } }
    /// <summary>
    /// Passed to TinySpawner.generate along with the callback.
    /// </summary>
    [SerializeField] bool allowTinySharing;

    protected override Ticond[] GetTiconds() { return null; }

    [Header("dialogs")] public NpcDialog[] dialogs;
    /// <summary>
    /// Refreshed by solveNextDialog, which findability changes call; StartInteraction looks the
    /// dialog up again instead of reading this field.
    /// </summary>
    [SerializeField] [ReadOnly] NpcDialog nextDialog;
    public bool HasNextDialog { get
    {
        if (nextDialog == null) return false;
        // A dialog entry with an empty duid counts as no dialog.
        return !string.IsNullOrEmpty(nextDialog.duid);
    } }


    #region init

    protected override void setupInternal()
    {
        base.setupInternal();
    }
    protected override void setupDelayed()
    {
        base.setupDelayed();
        if (!spawnTalker()) dematerialize();
    }

    bool spawnTalker()
    {
        if (string.IsNullOrEmpty(job)) return false;
        if (null != spawnConditions && spawnConditions.Length > 0)
        {
            // Any unsatisfied condition stops the spawn, so setupDelayed dematerializes the NPC.
            foreach (var ticond in spawnConditions)
                if (!ticond.IsSatisfied()) return false;
        }

        TinySpawner spawner = new TinySpawner(job, transform); // we spawn in local, so it follows us when we teleport
        spawner.attach(this);

        spawner.generate((BrainCritterTiny brain) =>
        {
            critterToTalkTo = brain;
            if (null == critterToTalkTo)
                Debug.LogError("NpcDialog : can't solve brain (job=" + job + ")");
            else
            {
                kCritterExpress = critterToTalkTo.GetCapacityOfType<KappaToExpress>();
                ReevalExpressivity();
            }

            // facingLeft flips the talker only once, right after it spawns.
            if (facingLeft && null != critterToTalkTo) critterToTalkTo.Appearance.FlipVisual(true);

            execTicouts();
        }, allowTinySharing);
        return true;
    }

    void execTicouts()
    {
        if (null == spawnTicouts || spawnTicouts.Length == 0) return;
        foreach (var ticout in spawnTicouts)
            ticout.Execute();
    }

    #endregion
    #region delayed events
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        if (null != kCritterExpress) ReevalExpressivity();
    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        // si jamais on a fait le petit spawn instable dans l'éditeur, on détruit le tiny associé :)
        // sinon il va pas être clear comme il faut au prochain spawn... lorsque celui-ci est attaché légitimement au npc
        if (null != critterToTalkTo) critterToTalkTo.dematerialize();
    }
    protected void solveNextDialog()
    {
        nextDialog = getFirstAvailableDialog();
        // Findability follows the result, so an NPC with nothing left to say cannot be selected.
        SetFindable(HasNextDialog);

    }
    protected override void ReactFindableStateChange()
    {
        if (Verbosity > veb.silent) setStampDebug();
        base.ReactFindableStateChange();
        // The next dialog is recomputed only on becoming findable, which includes after each
        // dialog finishes.
        if (IsFindable()) solveNextDialog();
    }
    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        // if can express on selection, do it
        if (null == Talker) return;
        // On selection the talker's expression is re-evaluated when it has the capacity.
        if (null != kCritterExpress) ReevalExpressivity();
    }
    #endregion
    #region interactions

    public override void StartInteraction(BrainBase brain, string action)
    {
        if (Verbosity > veb.silent) setStampDebug();
        if (null == Talker)
        {
            if (Verbosity > veb.silent) setStampDebug();// ? not yet spawned
            return;
        }
        NpcDialog availableDialog = getFirstAvailableDialog();
        if (null == availableDialog)
        {
            if (Verbosity > veb.silent) setStampDebug();
            // not available dialog
            return;
        }
        // Hidden during the dialog; OnDialogFinished makes it findable again, which in turn
        // resolves the next dialog.
        SetFindable(false);
        DataDialogParameters dsett = availableDialog.Settings;
        // Settings builds a new object on each call, so forcing delayAfter here never changes the
        // stored entry.
        dsett.delayAfter = 0.5f;
        TiniesDialogMgr.Instance.callDialogByUid(availableDialog.duid, dsett, OnDialogFinished);
    }
    void OnDialogFinished() { SetFindable(true); }
    #endregion
    #region NpcDialog

    NpcDialog getFirstAvailableDialog()
    {
        // The array order is the priority order; the first available entry wins, and null means
        // none is available.
        foreach (var dialog in dialogs) if(dialog.IsAvailable) return dialog;
        return null;
    }

    [System.Serializable]
    public class NpcDialog
    {
        public string duid;
        public DataDialogCondition condition;
        public bool facingSelected;
        public bool replay;
        [SerializeField, SerializeReference, SubclassSelector] public Phyla expressOnActivity;

        public bool IsAvailable
        {
            get
            {
                // A non-replay dialog is skipped once played; a null condition counts as
                // satisfied.
                if(!replay && TiniesDialogMgr.Instance.isDialogPlayed(duid)) return false;
                return (null == condition || condition.IsSatisfied);
            }
        }
        public DataDialogParameters Settings { get
        {
            return new DataDialogParameters() { facingSelected = facingSelected, canBeReplayed = replay};
        } }
    }
    #endregion
    #region anim

    protected override void OnExpressingStart()
    {
        // The next dialog's phyla is cloned before being expressed.
        if (null != kCritterExpress && null != nextDialog && null != nextDialog.expressOnActivity)
            kCritterExpress.Express(nextDialog.expressOnActivity.Clone());
    }

    protected override void OnExpressingStop()
    {
        if (null != kCritterExpress) kCritterExpress.Stop();
    }
    #endregion
    #region logic

    public void Teleport(Transform destination)
    {
        if (null == critterToTalkTo)
        {
            Debug.LogError(getStamp() + " /! no critter to teleport @" + destination, this);
            return;
        }
        // The order targets this exact talker by reference rather than by a search.
        BrainSelector sel = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference, reference = critterToTalkTo };
        critterToTalkTo.Appearance.SetBool("sideSitting", true);
        critterToTalkTo.Appearance.FlipVisual(true);
        // The sideSitting pose and the flip set above stay as they are, because resetState and
        // overrideFlip are false.
        TicoutOrderToTeleport tOrder = new TicoutOrderToTeleport()
        {
            brainToOrder = sel,
            destination = destination,
            resetState = false,
            overrideFlip = false,
            flip = TicoutOrder.Flip.Right
        };

        tOrder.Execute();
    }
    #endregion

    #region debug
    public override string stringify()
    {
        string ret = base.stringify();
        // Shows the next dialog's duid or a marker when none is available.
        if(!HasNextDialog) ret += "[no dialog]";
        else ret += "\nnext dialog : "+nextDialog.duid;        
        return ret;
    }

    #endregion
}
