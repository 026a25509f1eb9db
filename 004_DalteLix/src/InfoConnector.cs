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

    public InfoConnector()
    {
    }

    public InfoConnector(string destination)
    {
        this.destination = destination;
    }

    public virtual string stringify()
    {
        return "connector>" + (string.IsNullOrEmpty(destination) ? "-none-" : destination);
    }
}
