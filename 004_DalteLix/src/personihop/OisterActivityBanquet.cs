/*
 * A conditional dialogs activity that adds nothing to its base.
 */
namespace personihop
{
    public class OisterActivityBanquet : OisterActivityDialogsCond
    {
    }
}
