using UnityEngine;

/// <summary>
/// Capacity of a critter that takes others into its circus; a rescue also brings them to it.
/// </summary>
public class KappaToRecruit : MonoBehaviour
{
    public void Recruit(BrainBase[] members, bool rescue)
    {
        var circus = GetComponent<KappaCircusProxy>();
        foreach (var member in members)
        {
            circus.Add(member);
            if (rescue) member.spawnAt(transform.position);
        }
    }
}
