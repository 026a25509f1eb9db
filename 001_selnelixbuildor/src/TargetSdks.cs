namespace selnelix.buildor
{
/// <summary>
/// Store kit to include; none is the zero default value.
/// </summary>
public enum TargetSdks
{
	none,
    STEAM,
}

} // namespace selnelix.buildor
