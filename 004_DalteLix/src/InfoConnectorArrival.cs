using System;

/// <summary>
/// A connector that also names where the team arrives in the destination.
/// </summary>
[Serializable]
public class InfoConnectorArrival : InfoConnector
{
    public string arrival;

    /// <summary>
    /// The way back to the village, at its default arrival.
    /// </summary>
    public static InfoConnectorArrival ToVillage => new InfoConnectorArrival(MiomesStreamer.miome_village, null);

    public InfoConnectorArrival()
    {
    }

    public InfoConnectorArrival(string destination, string arrival) : base(destination)
    {
        this.arrival = arrival;
    }

    public override string stringify()
    {
        return base.stringify() + (string.IsNullOrEmpty(arrival) ? string.Empty : " @" + arrival);
    }
}
