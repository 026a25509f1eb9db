namespace selnelix.buildor
{
/// <summary>
/// Unity stores enums as integers, so release stays the zero default.
/// </summary>
public enum TargetDebug
{
	release,
	debug,
}

} // namespace selnelix.buildor
