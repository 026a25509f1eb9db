/*
 * Acts as the cooking overlay, mediating a recipe grid, an ingredient picker and a kitchen
 * switcher for the kitchen set through SetKitchen. On opening it closes at once if the kitchen
 * offers nothing; otherwise it shows both pickers with the recipe grid focused. Panels report back
 * through Notify event names that move focus, refresh for a new kitchen, or submit a recipe. A
 * submission compares the recipe matching the chosen ingredients with the selected tiny's recipe,
 * records a success, and runs DisplayResult while input is blocked.
 */
using Cysharp.Threading.Tasks;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Singleton;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.UI;
 

public class OverlayCooking : OverlayMediator
{ 
    /// <summary>
    /// While set, blocks Notify, stick and trigger input, and interactability.
    /// </summary>
    [SerializeField][ReadOnly]
    bool switchingSub;
    /// <summary>
    /// Set for the whole DisplayResult run. It blocks stick and trigger input and interactability,
    /// but not Notify or button releases.
    /// </summary>
    [SerializeField][ReadOnly]
    bool inputDisabled;

    [Tooltip("part : select tinies")]
    public UIRecipeSelection uiRecipies;
    [Tooltip("part : select ingredients")]
    public UIIngredientSelection uiIngredients;
    public UIKitchenSelection uiKitchens;
    /// <summary>
    /// FEEDBACK : heart animator
    /// </summary>
    [Header("result screen")]
    public UIComponentText resultMsg;
    public Animator heartFeedback;
    [SerializeField]
    private UIComponentImage failImage;

    public const string cooking_recipe_completed = "recipe_completed";
    public const string cooking_kitchen_updated = "kitchen_updated";

    public const string on_focus_ingredients = "on_focus_ingredients";
    public const string on_focus_recipies = "on_focus_recipies";

    public override bool isVerbose
    {
        get
        {
            return base.isVerbose || Terbosity.IsToggled(TerbositySection.village);
        }
    }

    /// <summary>
    /// Re-evaluated on every read from the tiny currently selected in the recipe grid.
    /// </summary>
    private SignatureRecipe TargetedRecipe
    {
        get
        {
            return GetKnownRecipeOf( this.uiRecipies.GetSelected().GetId() );
        }
    }

    public void SetKitchen(SignatureKitchen kitchen)
    {
        Debug.Log("opening kitchen:" + kitchen);
        this.uiKitchens.SetCurrentKitchen(kitchen);
    }

    /// <summary>
    /// Each picker is initialised before it receives its mediator, and both are disposed in
    /// reactAfterClosing.
    /// </summary>
    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        log("kitchen.starting:" + this.uiKitchens.GetCurrentKitchen());
        uiRecipies.Init();
        uiRecipies.SetMediator(this);
        uiIngredients.Init();
        uiIngredients.SetMediator(this);
    }
    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();

        SignatureKitchen targetKitchen = this.uiKitchens.GetCurrentKitchen();

        // An empty kitchen closes through the same Close event path that panels use.
        if (SpecificKitchenHasContent(targetKitchen) == false)
        {
            log("cooking:NO available content : " + targetKitchen );
            Debug.LogWarning("[Cooking] kitchen has no available content -> close");
            Notify( null, "Close" );
            return;
        }

        log("cooking:availabel content : " + targetKitchen);

        // Both pickers appear, but only the recipe grid takes focus until on_focus_ingredients
        // arrives.
        uiRecipies.Appear().Forget();
        uiRecipies.Select();
        uiIngredients.Appear().Forget();
        uiIngredients.Deselect();


        // The resurrection UI is optional. Without it, opening simply skips showing it.
        ResurrectionUI resUI = Object.FindAnyObjectByType<ResurrectionUI>();
        if (resUI == null)
            return;
        resUI.Show().Forget();
    }
    protected override void reactAfterClosing()
    {
        base.reactAfterClosing();

        ResurrectionUI resUI = Object.FindAnyObjectByType<ResurrectionUI>();
        if (resUI != null)
            resUI.Hide().Forget();

        uiRecipies.Deselect();
        uiIngredients.Deselect();

        uiRecipies.Dispose();
        uiIngredients.Dispose();
    }

    /// <summary>
    /// Closing is refused while the ingredient picker has focus, whatever the base class allows.
    /// </summary>
    protected override bool canClose()
    {
        if (uiIngredients.Selected)
            return false;
        return base.canClose();
    }

    public override void Notify(UIComponent sender, string eventName)
    {
        if ( switchingSub == true )
        {
            log("active animation : can't react to notification");
            return;
        }
        if (eventName == on_focus_ingredients)
        {
            log("select.ingredients");
            // The active tiny's recipe is read for logging, so this event needs a tiny that has a
            // recipe.
            SignatureTiny signatureTiny = uiRecipies.ActiveCellTinySignature;
            log("tiny:" + signatureTiny.Identity);
            log("recipe:" + signatureTiny.recipe.Identity);
            foreach (var i in signatureTiny.recipe.ingredients)
            {
                log(" > " + i.Identity);
            }
            uiRecipies.Deselect();
            uiIngredients.Select();
            return;
        }

        if (eventName == on_focus_recipies)
        {
            setFocusChoiceRecipies();
            return;
        }

        if (eventName == cooking_kitchen_updated)
        {
            uiRecipies.RefreshTiniesGrid();
            RefreshIngredients();
            // Presets are applied only after the new kitchen's types and locks are set.
            uiIngredients.PresetIngredients();
            // refresh who can be cooked in new kitchen
            return;
        }

        if(eventName == cooking_recipe_completed )
        {
            OnRecipeCompleted();
            return;
        }

        if ( "Close".Equals(eventName) == true )
        {
            close();
            return;
        }
    }
    void setFocusChoiceRecipies()
    {
        log("select.recipies");
        uiRecipies.Select();
        uiIngredients.Deselect();
    }

    
    public void RefreshIngredients()
    {
        SetIngredients(this.uiKitchens.GetCurrentKitchen());
    }

    void SetIngredients(SignatureKitchen kitchen)
    {
        this.uiIngredients.SetIngredientTypes(kitchen.type1, kitchen.type2, kitchen.type3);
        this.uiIngredients.SetLockedIngredients(kitchen.LockedIngredients);
    }



    /// <summary>
    /// True only when the chosen ingredients resolve to the very recipe object being targeted. An
    /// unmatched list leaves r null, which fails against any non-null target.
    /// </summary>
    bool ProcessResult()
    {
        SignatureRecipe target = this.TargetedRecipe;
        log("result.process ? target recipe:" + target);

        List<string> ingredients = uiIngredients.GetIngredientsSubs();
        log("result.searching matching recipe");
        foreach (var i in ingredients)
        {
            log("> ingredient:"+i);
        }
        GuardianData.Instance.library.getBookByMeta<BookRecipes>(MetaType.recipe).IsRecipeExist(ingredients, out SignatureRecipe r);
        if (r == null)
            log("result.process: <b>can't locate recipe for ingredients</b>");
        else
            log("result.process: recipe matching ingredients is:" + r);

        return (r == target);
    }

    /// <summary>
    /// qty is the heart-piece count sent to the animator. Either outcome waits three seconds before
    /// input returns: two for the feedback and one after the message leaves.
    /// </summary>
    IEnumerator DisplayResult(bool correct, int qty)
    {
        ResurrectionTokens resTokens = Object.FindAnyObjectByType<ResurrectionTokens>();
        ResurrectionUI resUI = Object.FindAnyObjectByType<ResurrectionUI>();

        inputDisabled = true;

        string msg = TiniesLocalizationQuery.extractLocalization(correct == true ? "kitchen_new_heartpiece" : "kitchen_new_failure");

        this.resultMsg.SetContent(msg);

        this.resultMsg.Appear().Forget();


        #region screen mockery or heart acquisition
        log("correct?" + correct);
        if (correct == true)
        {
            // Keeps the resurrection UI visible through RefreshUI. The flag is restored to true at
            // the end.
            if(resUI != null)
                resUI.hideAfterUpdateVisual = false;
            log( "result.<color=green>CORRECT</color> quarter:" + qty );
            // With qty 0, the animation, sound and wait are skipped and the refresh happens at
            // once.
            if(qty > 0)
            {
                log("set animator to " + qty);
                heartFeedback.SetInteger("heart_piece", qty);
                FmodWrapper.Instance.playGlobalEmitter("heart_success");
                yield return new WaitForSeconds(2);
            }
            resUI?.RefreshUI();
        }
        else
        {
            log("result.<color=red>NOT CORRECT</color>");
            failImage.Appear().Forget();
            FmodWrapper.Instance.playGlobalEmitter("heart_fail");
            yield return new WaitForSeconds(2);
            failImage.Disappear().Forget();
        }

        this.resultMsg.Disappear().Forget();
        #endregion

        yield return new WaitForSeconds(1);
        log("result.resovled");
        if (resUI != null)
            resUI.hideAfterUpdateVisual = true;

        setFocusChoiceRecipies();
        inputDisabled = false;
    }

    #region static methods

    /// <summary>
    /// True when some known tiny with an unsolved recipe in this kitchen has a solvable recipe.
    /// </summary>
    public static bool KitchenHasSolvables( SignatureKitchen k )
    {
        foreach (var tiny in Encyclopedia.Instance.GetSignatures<SignatureTiny>().Where(s => s.HasRecipe == true && s.recipe.kitchen == k && s.recipe.IsSolved() == false).ToList())
        {
            if (tiny.recipe.IsSolvable())
                return true;
        }
        return false;
    }
    /// <summary>
    /// partial limits the check to tinies in the encyclopedia; otherwise every tiny in the
    /// library's tiny book is checked. Any unsolved recipe in the kitchen gives false, so a kitchen
    /// with no recipes gives true.
    /// </summary>
    public static bool KitchenHasFoundAll( SignatureKitchen k, bool partial )
    {
        List<SignatureTiny> subTinies;
        if (partial == true)
            subTinies = Encyclopedia.Instance.GetSignatures<SignatureTiny>();
        else
            subTinies = GuardianData.Library.getBookByMeta(MetaType.tiny).getSignatures<SignatureTiny>().ToList();

        subTinies = subTinies.Where(s => s.HasRecipe && s.recipe.kitchen == k).ToList();
        foreach( var tiny in subTinies)
        {
            if (tiny.HasRecipe == true && tiny.recipe.IsSolved() == false )
                return false;
        }
        return true;
    }
    /// <summary>
    /// Content means a known tiny with a recipe in this kitchen whose recipe is unlocked in the
    /// save or is solvable now. A single such recipe is enough.
    /// </summary>
    public static bool SpecificKitchenHasContent(SignatureKitchen kitchen)
    {
        IList<SignatureTiny> subTinies = Encyclopedia.Instance.GetSignatures<SignatureTiny>()
            .Where(s => 
                    s.HasRecipe == true 
                    // specifical kitchen has recipe 
                    && s.recipe.kitchen == kitchen // current kitchen
            ).ToList(); // tiny has sehipe in this kitchen

        foreach( var sub in subTinies )
        {
            if (sub.HasRecipe == false) // empty recipe not accepted
                continue;

            if (SaveViewEncyclopedia.IsUnlocked(sub.recipe))
                return true;

            if (sub.recipe.IsSolvable())
                return true;

        }
        return false;
    }
    /// <summary>
    /// Checks cook, juicer and kebab in that order and stops at the first one with content.
    /// </summary>
    public static bool AnyKitchenHasContent()
    {
        if (SpecificKitchenHasContent(GuardianData.Instance.kitchens.cook))
            return true;
        if ( SpecificKitchenHasContent( GuardianData.Instance.kitchens.juicer))
            return true;
        if (SpecificKitchenHasContent(GuardianData.Instance.kitchens.kebab))
            return true;
        return false;
    }
    /// <summary>
    /// Counts known tinies whose recipe belongs to this kitchen and has at least one ingredient,
    /// then counts how many of those recipes are unlocked. For example, two unlocked out of five
    /// gives 2/5. The query runs once for each count.
    /// </summary>
    public static string GetKitchenCompletionRatio(SignatureKitchen kitchen)
    {
        // Signatures with recipe in the current kitchen
        IEnumerable<SignatureTiny> subTinies = Encyclopedia.Instance.GetSignatures<SignatureTiny>()
            .Where(signature => signature.recipe != null
                                && signature.recipe.kitchen == kitchen
                                && signature.recipe.ingredients.Length > 0);
        int total = subTinies.Count();
        int completion = subTinies.Count(tiny => SaveViewEncyclopedia.IsUnlocked(tiny.recipe));
        return $"{completion}/{total}";
    }
    #endregion

    #region methods
    /// <summary>
    /// Takes the recipe of the first known tiny whose isSub accepts the id. First throws when
    /// nothing matches, so the selected id must belong to a known tiny.
    /// </summary>
    private static SignatureRecipe GetKnownRecipeOf(string tiny) //Targeted Signature
    {
        return Encyclopedia.Instance.GetSignatures<SignatureTiny>()
            .Where(signature => signature.isSub(tiny))
            .Select(signature => signature.recipe)
            .First();
    }

    void OnRecipeCompleted()
    {
        bool correct = ProcessResult();

        // The random value 0 to 2 survives only in a debug context; otherwise it is replaced by
        // the calculated token quarter.
        int qty = UnityEngine.Random.Range(0, 3);

        ResurrectionTokens resTokens = Object.FindAnyObjectByType<ResurrectionTokens>();

        if (this.isDebugContext() == false)
        {
            resTokens.Calculate();
            qty = resTokens.tokenQuarter;
        }

        // A correct result is added to the encyclopedia before the second Calculate, so that
        // calculation includes it.
        if (correct == true)
        {
            Encyclopedia.Instance.AddItem(TargetedRecipe);
            uiRecipies.ApplyTinyRecipeCompletedFeedback();
        }

        resTokens.Calculate();
        // mandatory correct => because delta is calculated from save data
        StartCoroutine(DisplayResult(correct, qty + 1));
    }
    #endregion

    #region references

    /// <summary>
    /// Stick input goes to each focused picker and then to the base class, but nothing is forwarded
    /// while input is blocked.
    /// </summary>
    protected override void inputHorizontal(InputJoystickSide joy, int direction)
    {
        if (switchingSub == true || inputDisabled == true )
            return;
        if (this.uiRecipies.Selected == true)
            this.uiRecipies.processInputHorizontal(joy, direction);
        if (this.uiIngredients.Selected == true)
            this.uiIngredients.processInputHorizontal(joy, direction);

        base.inputHorizontal(joy, direction);
    }
    protected override void inputVertical(InputJoystickSide joy, int direction)
    {
        if (switchingSub == true || inputDisabled == true)
            return;
        if (this.uiRecipies.Selected == true)
            this.uiRecipies.processInputVertical(joy, direction);
        if (this.uiIngredients.Selected == true)
            this.uiIngredients.processInputVertical(joy, direction);

        base.inputVertical(joy, direction);
        
    }

    protected override void reactTriggerBump(bool left, bool right)
    {
        if (switchingSub == true || inputDisabled == true )
            return;
        this.uiKitchens.processTriggerBump(left, right);
        base.reactTriggerBump(left, right);
    }

    protected override bool isInteractable()
    {
        if (switchingSub == true || inputDisabled == true)
            return false;
        return base.isInteractable();
    }
    /// <summary>
    /// Button releases ignore the blocking flags. The recipe grid is tried first, and a picker
    /// returning true consumes the release before the base class sees it.
    /// </summary>
    protected override bool OnButtonReleased(InputButtons type )
    {
        if (this.uiRecipies.Selected == true && this.uiRecipies.processButtonRelease(type) == true)
            return true;

        if (this.uiIngredients.Selected == true && this.uiIngredients.processButtonRelease(type) == true)
            return true;
        
        return base.OnButtonReleased(type);
    }
    #endregion
}
