/// <summary>
/// Something of the world that stands for a signature of the encyclopedia.
/// </summary>
public interface iSignaturable
{
    DataSignature GetSignature();
}
