namespace DalteLix.UIComponent
{
    /// <summary>
    /// What UI components report to: the sender and the name of what happened.
    /// </summary>
    public interface IUIComponentMediator
    {
        void Notify(UIComponent sender, string eventName);
    }
}
