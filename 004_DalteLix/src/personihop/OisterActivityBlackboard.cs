/*
 * Another conditional dialogs activity, with no members beyond its base.
 */
namespace personihop
{
    public class OisterActivityBlackboard : OisterActivityDialogsCond
    {
    }
}
