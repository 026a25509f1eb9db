// Stand-in of the Unity engine (UnityEngine.Networking.UnityWebRequest), written for this
// project: there is no network here, so a request ends at once with a connection error.
using System;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
		public string url { get; set; }
		public string method { get; set; } = "GET";
		public Result result { get; private set; } = Result.InProgress;
		public string error { get; private set; }
		public long responseCode => 0;
		public bool isDone => result != Result.InProgress;
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
		public AsyncOperation SendWebRequest()
		{
			result = Result.ConnectionError;
			error = "Cannot resolve destination host";
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
		public void Dispose() { }
	}
}
