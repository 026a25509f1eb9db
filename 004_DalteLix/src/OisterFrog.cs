using UnityEngine;

/// <summary>
/// A frog of the world that tinies feed: it is completed once it has eaten the flies it needs.
/// </summary>
public class OisterFrog : OisterBase
{
    public int nbrFliesToEat = 1;

    int nbEaten;

    public int NbEaten => nbEaten;

    public bool IsCompleted => nbEaten >= nbrFliesToEat;

    public void eatFly()
    {
        nbEaten++;
    }
}
