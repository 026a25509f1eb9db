using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using fwp.localizator;
using UnityEngine;

/// <summary>
/// Plays the dialogs, one at a time: each line stays until the player validates (south button
/// pressed then released), then the next one comes; after the last line the caller is told.
/// Dialogs called meanwhile wait their turn. Remembers the dialogs played during the run.
/// </summary>
public class TiniesDialogMgr
{
    private static TiniesDialogMgr instance;

    public static TiniesDialogMgr Instance => instance ??= new TiniesDialogMgr();

    private class Call
    {
        public string uid;
        public Action onEnd;
    }

    private readonly Queue<Call> calls = new Queue<Call>();
    private readonly HashSet<string> played = new HashSet<string>();

    private Call current;
    private string[] lines;
    private int lineIndex;
    private bool validationPressed;

    public void callDialogByUid(string uid, Action onEnd)
    {
        calls.Enqueue(new Call { uid = uid, onEnd = onEnd });
        if (current == null)
        {
            next();
        }
    }

    public bool IsAnyDialogLive => current != null;

    /// <summary>
    /// The same, played with its parameters: the caller is told delayAfter seconds after its end.
    /// </summary>
    public void callDialogByUid(string uid, DataDialogParameters parameters, Action onEnd)
    {
        callDialogByUid(uid, () => endAfter(parameters.delayAfter, onEnd).Forget());
    }

    private static async UniTaskVoid endAfter(float delay, Action onEnd)
    {
        await UniTask.Delay(TimeSpan.FromSeconds(delay));
        onEnd?.Invoke();
    }

    /// <summary>
    /// The same, to yield on in a coroutine: it ends with the dialog.
    /// </summary>
    public IEnumerator callDialogByUidAsync(string uid)
    {
        bool done = false;
        callDialogByUid(uid, () => done = true);
        while (!done)
        {
            yield return null;
        }
    }

    public bool isDialogPlayed(string uid)
    {
        return played.Contains(uid);
    }

    /// <summary>
    /// Starts the next dialog waiting; a dialog without lines ends at once.
    /// </summary>
    private void next()
    {
        while (current == null && calls.Count > 0)
        {
            var call = calls.Dequeue();
            TiniesLocalizatorMinds.Presence();
            string[] callLines = LocalizatorMinds.Dialogs.getLines(call.uid);
            if (callLines.Length == 0)
            {
                Debug.LogWarning("dialog : no lines for " + call.uid);
                end(call);
                continue;
            }
            current = call;
            lines = callLines;
            lineIndex = 0;
            validationPressed = false;
            TiniesInput.subButtons(true, onButton);
            showLine();
        }
    }

    private void showLine()
    {
        Debug.Log($"dialog {current.uid} [{lineIndex + 1}/{lines.Length}] {lines[lineIndex]}");
    }

    private void onButton(InputButtons type, bool status)
    {
        if (type != InputButtons.PAD_SOUTH || current == null)
        {
            return;
        }
        if (status)
        {
            validationPressed = true;
            return;
        }
        // a release without its press (held from before the dialog) does not count
        if (!validationPressed)
        {
            return;
        }
        validationPressed = false;

        lineIndex++;
        if (lineIndex < lines.Length)
        {
            showLine();
            return;
        }

        TiniesInput.subButtons(false, onButton);
        var ended = current;
        current = null;
        lines = null;
        end(ended);
        next();
    }

    private void end(Call call)
    {
        if (!string.IsNullOrEmpty(call.uid))
        {
            played.Add(call.uid);
        }
        call.onEnd?.Invoke();
    }
}
