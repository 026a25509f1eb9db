/*
 * Publish targets a build can be made for.
 */
namespace selnelix.buildor
{

public enum TargetPublish
{
	release,
	demo,
	festival,
	custom,
}

} // namespace selnelix.buildor
