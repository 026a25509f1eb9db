/// <summary>
/// Something a selector can list: it gives the signature it stands for.
/// </summary>
public interface iSelectorItem
{
    DataSignature getSignature();
}
