using System;

/// <summary>
/// Where a travel leads: the miome to reach (its scene has the same name).
/// </summary>
[Serializable]
public class InfoConnector
{
    [MiomeStringPicker]
    public string destination;

    public string Destination => destination;

    /// <summary>
    /// The biome of the destination (the part of its uid before '_').
    /// </summary>
    public string Biome => string.IsNullOrEmpty(destination) ? string.Empty : destination.Split('_')[0];

    /// <summary>
    /// The sound of the travel: a biome other than prologue sets the music biome there.
    /// </summary>
    public Sound sound = new Sound();

    [Serializable]
    public class Sound
    {
        public FMODBiome biome;
    }

    public InfoConnector()
    {
    }

    public InfoConnector(string destination)
    {
        this.destination = destination;
    }

    public void setupMiomeSignature(string uid)
    {
        destination = uid;
    }

    public virtual string stringify()
    {
        return "connector>" + (string.IsNullOrEmpty(destination) ? "-none-" : destination);
    }
}
