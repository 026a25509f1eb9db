using UnityEngine;

namespace DalteLix.Debug {

// loads settings from an asset - in this case, the log level (instead of in code)

public class WinstonSettingsController : MonoBehaviour {

	[SerializeField] LogLevel logLevel = LogLevel.Info;

	/// <summary>
	/// Applied in Start, so logs emitted before this run use the previous level.
	/// </summary>
	void Start() {
		Winston.level = logLevel;
	}

}

}
