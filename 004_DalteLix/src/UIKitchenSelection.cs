using DalteLix.UIComponent;

/// <summary>
/// The kitchen the cooking overlay shows; the bumpers switch among the game's kitchens. Each
/// change is told to the overlay around it.
/// </summary>
public class UIKitchenSelection : UIComponent
{
    SignatureKitchen current;

    public SignatureKitchen GetCurrentKitchen() => current;

    public void SetCurrentKitchen(SignatureKitchen kitchen)
    {
        current = kitchen;
        transform.parent?.GetComponentInParent<IUIComponentMediator>(true)?.Notify(this, OverlayCooking.cooking_kitchen_updated);
    }

    public void processTriggerBump(bool left, bool right)
    {
        var k = GuardianData.Instance.kitchens;
        SignatureKitchen[] all = { k.cook, k.juicer, k.kebab };
        int i = System.Array.IndexOf(all, current);
        int step = left ? -1 : right ? 1 : 0;
        if (step == 0) return;
        SetCurrentKitchen(all[((i < 0 ? 0 : i) + step + all.Length) % all.Length]);
    }
}
