using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public abstract partial class DebugLogCatcher
{
    /// <summary>
    /// Waits for the request that sends the logs to end, then hands on its answer.
    /// </summary>
    private IEnumerator processSendCheck(UnityWebRequest www)
    {
        yield return new WaitUntil(() => www.isDone);
        onAnswer(www.error ?? string.Empty, www.result != UnityWebRequest.Result.Success);
    }
}
