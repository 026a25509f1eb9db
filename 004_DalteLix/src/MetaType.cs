/// <summary>
/// Kind of a collectable, the first half of a TinyIdentity. Books and factories are picked by it.
/// </summary>
public enum MetaType
{
    none,
    tiny,
    building,
    flower,
    sculpture,
    ornament,
    ingredient,
    recipe,
    seed,
    artefact,
    fossil,
    treasure,
    portable,
    cairn,
    vanguardia,
}
