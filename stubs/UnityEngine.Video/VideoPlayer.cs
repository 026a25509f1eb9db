// Stand-in of Unity's video module (UnityEngine.Video), written for this project: no frame is
// decoded; a player prepares on the frame after it is asked, then its time runs on the simulated
// clock (unscaled, as the audio clock is) to its clip's length, where it raises loopPointReached
// and stops, or starts over when it loops.
using System.Collections.Generic;

namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip = 0, Url = 1 }
	public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

	public sealed class VideoClip : Object
	{
		/// <summary>Host: a clip of the given length, in seconds.</summary>
		public VideoClip(double length) { this.length = length; }

		public double length { get; }
	}

	public sealed class VideoPlayer : MonoBehaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		/// <summary>Host: the length (seconds) of the videos played by url; an unknown url plays for no time.</summary>
		public static readonly Dictionary<string, double> UrlLengths = new Dictionary<string, double>();

		public event EventHandler prepareCompleted;
		public event EventHandler started;
		public event EventHandler loopPointReached;

		public VideoSource source { get; set; } = VideoSource.VideoClip;
		public VideoClip clip { get; set; }
		public string url { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isLooping { get; set; }
		public VideoRenderMode renderMode { get; set; } = VideoRenderMode.RenderTexture;
		public RenderTexture targetTexture { get; set; }

		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public bool isPaused => isPrepared && !isPlaying && wanted == Want.Pause;
		public double time { get; set; }

		public double length => source == VideoSource.Url
			? (url != null && UrlLengths.TryGetValue(url, out var l) ? l : 0.0)
			: clip != null ? clip.length : 0.0;

		enum Want { None, Prepare, Play, Pause }
		Want wanted;
		bool HasContent => source == VideoSource.Url ? !string.IsNullOrEmpty(url) : clip != null;

		void OnEnable()
		{
			if (playOnAwake) Play();
		}

		void OnDisable() => Stop();

		public void Prepare()
		{
			if (!HasContent || isPrepared) return;
			if (wanted == Want.None) wanted = Want.Prepare;
		}

		public void Play()
		{
			if (!HasContent) return;
			wanted = Want.Play;
			if (time >= length) time = 0.0;
			if (isPrepared && !isPlaying) Begin();
		}

		public void Pause()
		{
			if (!HasContent) return;
			wanted = Want.Pause;
			isPlaying = false;
		}

		public void Stop()
		{
			wanted = Want.None;
			isPlaying = false;
			isPrepared = false;
			time = 0.0;
		}

		void Begin()
		{
			isPlaying = true;
			started?.Invoke(this);
		}

		void Update()
		{
			if (wanted == Want.None) return;
			if (!isPrepared) {
				isPrepared = true;
				prepareCompleted?.Invoke(this);
				if (wanted == Want.Play && !isPlaying) Begin();
				return;
			}
			if (!isPlaying) return;
			time += Time.unscaledDeltaTime;
			if (time < length) return;
			if (isLooping) {
				time = 0.0;
				loopPointReached?.Invoke(this);
				return;
			}
			time = length;
			isPlaying = false;
			wanted = Want.None;
			loopPointReached?.Invoke(this);
		}
	}
}
