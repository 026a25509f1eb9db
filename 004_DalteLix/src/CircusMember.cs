using System;

/// <summary>
/// A critter that belongs to a circus (a group of critters moving together).
/// </summary>
[Serializable]
public class CircusMember
{
    public BrainBase brain;
}
