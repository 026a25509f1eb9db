using System.Collections.Generic;
using fwp.industries.facebook;
using UnityEngine;

/// <summary>
/// The radar of the fossils left to dig up around (the radar discoverables not yet picked up), and
/// the mark it shows near the inventor.
/// </summary>
public class UiFossilRadar : MonoBehaviour
{
    readonly List<MeldalinDiscoverable> fossils = new List<MeldalinDiscoverable>();

    public int FossilCount => fossils.Count;
    public bool IsNearInventor { get; private set; }

    public void TryFindFossils()
    {
        fossils.Clear();
        foreach (var fossil in TinyFacebook.getGroup<MeldalinDiscoverable>())
        {
            if (!fossil.IsPickedUp())
            {
                fossils.Add(fossil);
            }
        }
    }

    public void UpdateFossilCount(MeldalinDiscoverable picked)
    {
        fossils.Remove(picked);
    }

    public void OnFossilDemat(MeldalinDiscoverable fossil)
    {
        fossils.Remove(fossil);
    }

    public void DisplayNearInventor()
    {
        IsNearInventor = true;
    }

    public void HideNearInventor()
    {
        IsNearInventor = false;
    }
}
