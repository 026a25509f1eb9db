/// <summary>
/// Exposes watering and pruning inputs for the flower it belongs to. Once placed,
/// SolveInteractableInput offers watering only while the flower is not fully grown, greys it out
/// while already watered this cycle, and offers pruning only while leaves exist. StartInteraction
/// locks input with itself as locker, plays the matching tiny animation, and on completion unlocks
/// and calls setWatered or setPruned. If the condition no longer holds at that moment, or the
/// action id is unknown, it does nothing. stringify reports both states only while playing and
/// ready.
/// </summary>
public class OisterFlowerInteractor : OisterBuildableMember {

    protected override bool isVerbose() { return base.isVerbose() || Flower.IsLocalVerbose; }

    public const string anim_trig_water = "water";
    public const string anim_trig_prune = "prunePlant";

    public const string input_action_watering = "WATERING";
    public const string input_action_pruning = "PRUNING";

    OisterFlower Flower => buildable as OisterFlower;

    protected override void build() {
        base.build();
    }

    protected override InteractableInput SolveInteractableInput() {
        base.SolveInteractableInput();
        if (!IsPlaced) { return interaction; }

        if( Flower != null) {
            interaction.setInputAvailable(input_action_watering, !Flower.IsFullyGrown);
            interaction.setInputAvailable(input_action_pruning, Flower.NeedPruning);

            interaction.setInputDisable( input_action_watering, !Flower.CanBeWatered);
        }
        return interaction;
    }


    public override void StartInteraction(BrainBase brain, string actionUid) {
        if ( actionUid == input_action_watering) {
            if ( Flower.CanBeWatered) {
                noInput.noInputLocker = this;
                brain.LockUntilAnimationIsOver(anim_trig_water, "TINY_Water", 1, () => { noInput.unlock(); Flower.setWatered(); } );
            }
            return;
        }

        // pruning ---------------------------------------
        if (actionUid == input_action_pruning) {
            if ( Flower.NeedPruning) {
                noInput.noInputLocker = this;
                brain.LockUntilAnimationIsOver(anim_trig_prune, "TINY_PrunePlant", 1, () => { noInput.unlock(); Flower.setPruned(); });
                return;
            }
        }
    }

    public override string stringify() {
        var s = base.stringify();
        if ( Flower == null) { s += "flower: -none-"; } else {
            if ( UnityEngine.Application.isPlaying && IsReadyDelayed) {
                s += stringifyFormatStatus( Flower.CanBeWatered, "can.water");
                s += stringifyFormatStatus( Flower.NeedPruning, "need.prune");
            }
        }
        return s;
    }
}
