using FMODUnity;

/// <summary>
/// A global parameter of FMOD, set by value or by label; keeps the last one sent.
/// </summary>
public class FmodTrackerGlobalParameter
{
    public readonly string name;
    string last = "-";

    public FmodTrackerGlobalParameter(string name)
    {
        this.name = name;
    }

    public void setValue(float value)
    {
        RuntimeManager.StudioSystem.setParameterByName(name, value);
        last = value.ToString();
    }

    public void setValue(string label)
    {
        RuntimeManager.StudioSystem.setParameterByNameWithLabel(name, label);
        last = label;
    }

    public string stringify() => name + " = " + last;
}
