namespace DalteLix.Debug {

/// <summary>
/// Most severe first: Winston lets a message through when its level is at or below Winston.level.
/// </summary>
public enum LogLevel {
	Error,
	Warning,
	Info,
	Verbose,
	Debug,
	Silly,
}

}
