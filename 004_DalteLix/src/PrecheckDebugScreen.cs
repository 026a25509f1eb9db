using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// full-screen report when the chain has a blocking failure.
/// the canvas stays hidden until asked.
///
/// - show(steps, onContinue) : builds the report, logs it in full and displays it
/// - keys : Enter / A continue anyway, C copy to clipboard (desktop only), Esc quit (desktop only)
/// - button wires are optional : unwired buttons are ignored, input stays usable
/// - text is assigned in the inspector rather than created at runtime
/// </summary>
public class PrecheckDebugScreen : MonoBehaviour
{
    [SerializeField,Tooltip("hidden on awake, shown on failure")]
    private Canvas canvas;
    [SerializeField,Tooltip("receives the step list (rich text)")]
    private TMP_Text text;
    
    [SerializeField,Tooltip("optional")]
    private Button btnContinue;
    [SerializeField,Tooltip("optional")]
    private Button btnCopy;
    [SerializeField,Tooltip("optional")]
    private Button btnQuit;

    [SerializeField, Tooltip("seconds before input is read : player mashing through boot won't skip the screen")]
    private float inputDelay = 1f;
    
    
    /// <summary>
    /// Holds a reference to the caller's list, which is read at show time to build both texts.
    /// </summary>
    private List<PrecheckStep> steps;
    private Action onContinue;
    private string report;
    private float shownAt;
    
    /// <summary>
    /// Showing is tied to holding a callback. doContinue clears it, so every input path goes quiet
    /// after the first continue.
    /// </summary>
    private bool IsShown => onContinue != null;
    //no clipboard, no quit on switch : copy and quit do nothing there
    private static bool IsConsole => TiniesStatics.IsSwitchPlatform;



    /// <summary>
    /// Editor-only autofill that runs when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        canvas = this.GetComponentInParent<Canvas>(true);
        text = this.GetComponentInChildren<TMP_Text>(true);
    }

    private void Awake()
    {
        if (canvas == null)
        {
            canvas = this.GetComponentInParent<Canvas>(true);
        }

        if (canvas != null)
        {
            // Only the canvas is hidden, not the object, so show can turn it back on.
            canvas.enabled = false;
        }
        if (btnContinue != null)
        {
            // Buttons route to the same handlers as keys, so the IsShown and console guards apply
            // to clicks too.
            btnContinue.onClick.AddListener(doContinue);
        }
        if (btnCopy != null)
        {
            btnCopy.onClick.AddListener(doCopy);
        }
        if (btnQuit != null)
        {
            btnQuit.onClick.AddListener(doQuit);
        }
    }

    /// called by PrecheckMgr : report the steps, then make the player choose what to do
    public void show(List<PrecheckStep> steps, Action onContinue)
    {
        this.steps = steps;
        this.onContinue = onContinue;
        // The report is built before the setup check, so the log always gets it, even when nothing
        // can be displayed.
        report = buildReport();

        //full report in the log
        Debug.LogError(report);
        
        // Activate first, since isActiveAndEnabled below reads the object's active state.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        if (canvas != null && !canvas.gameObject.activeSelf)
        {
            canvas.gameObject.SetActive(true);
        }

        //not set up : the report was already logged above, continue and boot anyway
        if (canvas == null || text == null || !isActiveAndEnabled)
        {
            Debug.LogError("precheck> debug screen not setup (canvas ? text ? active ?) : continue",this);
            // Falling back to continue means a broken screen never blocks boot; the callback can
            // fire before show returns.
            doContinue();
            return;
        }

        text.text = buildDisplay();

        if (IsConsole)
        {
            //no clipboard, no quit on console
            if (btnCopy != null)
            {
                btnCopy.gameObject.SetActive(false);
            }
            if (btnQuit != null)
            {
                btnQuit.gameObject.SetActive(false);
            }
        }

        canvas.enabled = true;

        // The cursor is freed so buttons can be clicked; PrecheckMgr locks it again before loading
        // the game.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Uses real time, so the input delay holds even with a zero timeScale.
        shownAt = Time.realtimeSinceStartup;
    }
    
    private void Update()
    {
        if (!IsShown)
        {
            return;
        }

        // For example, with the default 1 s delay, presses in the first second after show are
        // ignored.
        if (Time.realtimeSinceStartup - shownAt < inputDelay)
        {
            return;
        }

        var kb = Keyboard.current;
        // Submit is read before the console and keyboard guard, so gamepads can continue on every
        // platform and without a keyboard.
        if (isSubmitPressed(kb))
        {
            doContinue();
            return;
        }

        if (IsConsole || kb == null)
        {
            return;
        }

        // Order settles ties within one frame: continue wins over copy, and copy over quit.
        if (kb.cKey.wasPressedThisFrame)
        {
            doCopy();
            return;
        }

        if (kb.escapeKey.wasPressedThisFrame)
        {
            doQuit();
            return;
        }
        
    }

    /// <summary>
    /// A null keyboard only skips the keyboard keys; pads are still read.
    /// </summary>
    private static bool isSubmitPressed(Keyboard kb)
    {
        if (kb != null)
        {
            if (kb.enterKey.wasPressedThisFrame
                || kb.numpadEnterKey.wasPressedThisFrame
                || kb.spaceKey.wasPressedThisFrame)
            {
                return true;
            }
        }

        //xinput A, switch B, xinput start : any connected pad counts
        foreach (var pad in Gamepad.all)
        {
            if (pad.buttonSouth.wasPressedThisFrame
                || pad.buttonEast.wasPressedThisFrame
                || pad.startButton.wasPressedThisFrame)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Plain text for the log and clipboard: step.ToString carries no color tags, unlike StatusTag.
    /// </summary>
    private string buildReport()
    {
        var sb = new StringBuilder();
        sb.AppendLine("startup check failed");
        sb.AppendLine("version : "+Application.version+" / unity "+Application.unityVersion);
        sb.AppendLine("platform : "+Application.platform+" / "+SystemInfo.operatingSystem);
        sb.AppendLine("log : "+Application.consoleLogPath);
        sb.AppendLine();
        foreach (var step in steps)
        {
            sb.AppendLine(step.ToString());
        }
        return sb.ToString();
    }

    /// rich text for the prefab's text
    private string buildDisplay()
    {
        var sb = new StringBuilder();
        sb.AppendLine("<size=140%><b>The game may not run correctly on this device</b></size>");
        string meta = "version "+Application.version;
        if (!string.IsNullOrEmpty(Application.consoleLogPath))
        {
            meta += "   |   log : "+Application.consoleLogPath;
        }
        // noparse keeps the version and log path literal in TMP.
        sb.AppendLine("<size=60%><noparse>"+meta+"</noparse></size>");
        sb.AppendLine();
        foreach (var step in steps)
        {
            // StatusTag stays outside noparse so its color tag renders, while the label stays
            // literal.
            sb.AppendLine("<b>"+step.StatusTag+"</b>  <noparse>"+step.Label+"</noparse>");
            if (!string.IsNullOrEmpty(step.Details))
            {
                //details may hold "<" : TMP would eat the text as a tag
                sb.AppendLine("<size=70%><indent=4%><noparse>"+step.Details+"</noparse></indent></size>");
            }
        }
        sb.AppendLine();
        sb.Append("<size=70%>"+getHint()+"</size>");
        return sb.ToString();
    }

    private static string getHint()
    {
        if (IsConsole)
        {
            return "(A) : continue";
        }
        return "Enter / (A) : continue anyway      C : copy report      Esc : quit";
    }

    private void doContinue()
    {
        if (!IsShown)
        {
            return;
        }

        Debug.LogWarning("precheck> player chose : continue anyway");

        if (canvas != null)
        {
            canvas.enabled = false;
        }
        // The callback is cleared before it is invoked, so a repeated or re-entrant continue
        // cannot run it twice.
        var callback = onContinue;
        onContinue = null;
        callback?.Invoke();
    }

    private void doCopy()
    {
        // Guarded here too, since button clicks bypass the checks in Update.
        if (!IsShown || IsConsole)
        {
            return;
        }
        // Copies the plain report, not the rich-text display.
        GUIUtility.systemCopyBuffer = report;
        Debug.Log("precheck> report copied to clipboard");
    }

    private void doQuit()
    {
        if (!IsShown || IsConsole)
        {
            return;
        }
        Debug.LogWarning("precheck> player chose : quit");
        Application.Quit();
    }
}
