using System;

/// <summary>
/// The identity of the object a spawner of the world makes.
/// </summary>
[Serializable]
public class TicoutSpawnObjectByIdentity
{
    public TinyIdentity identity;
}
