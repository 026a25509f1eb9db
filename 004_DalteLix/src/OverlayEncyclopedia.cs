/// <summary>
/// The codex: the encyclopedia's pages of one kind.
/// </summary>
public class OverlayEncyclopedia : OverlayMediator
{
    public MetaType OpenedCodex { get; private set; }

    public void openCodex(MetaType codex)
    {
        OpenedCodex = codex;
        log("codex " + codex + " : pages x" + Encyclopedia.Instance.Count(codex));
    }
}
