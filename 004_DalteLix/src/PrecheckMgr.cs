using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// runs the precheck chain then boots the game.
/// - lives in the precheck scene (index 0, single attach)
/// - steps are its children, in hierarchy order (GetComponentsInChildren)
/// - a step can fail without being fatal (blocking off) : only blocking failures raise
///   the debug screen ; either way the game always loads
/// </summary>
public class PrecheckMgr : MonoBehaviour
{
    private List<PrecheckStep> steps = new List<PrecheckStep>();
    
    [SerializeField,Tooltip("canvas in precheck scene, searched if empty")]
    private PrecheckDebugScreen debugScreen;


    /// <summary>
    /// Boot sequence: wait, run every step, show the report on a blocking failure, then always load
    /// scene 1.
    /// </summary>
    private IEnumerator Start()
    {
        Terbosity.flow("precheck","start");
        
        // A scaled-time wait of one second comes before any step runs.
        yield return new WaitForSeconds(1.0f);
        
        yield return execSteps();

        if (HasFailure)
        {
            if (debugScreen == null)
            {
                // Exclude skips inactive objects, so a screen whose object is disabled is not
                // found.
                debugScreen = FindAnyObjectByType<PrecheckDebugScreen>(FindObjectsInactive.Exclude);
            }
            if (debugScreen == null)
            {
                Debug.LogError("precheck> failure but no PrecheckDebugScreen in scene : continue");
            }
            else
            {
                Terbosity.flow("precheck","failure : debug screen");
                
                bool resume = false;
                // show may call the callback before returning when the screen isn't set up; the
                // wait then ends at once.
                debugScreen.show(steps, ()=>resume = true);
                yield return new WaitUntil(() => resume);
            }
        }

        lockCursor();
        Terbosity.flow("precheck","load");
        // Single-mode load by build index 1, which unloads the precheck scene.
        SceneManager.LoadScene(1);
    }

    private IEnumerator execSteps()
    {
        // Cleared so a rerun doesn't double the list; inactive children are not collected.
        steps.Clear();
        steps.AddRange(this.GetComponentsInChildren<PrecheckStep>());
        Terbosity.flow("precheck","steps x"+steps.Count);
        foreach (var step in steps)
        {
            // Steps run strictly one after another, and each step's own timeout bounds its wait.
            yield return step.run();
        }
    }

    /// <summary>blocking failure after all steps : debug screen gets the report instead of the game</summary>
    public bool HasFailure
    {
        get
        {
            foreach (var step in steps)
            {
                // Only failed counts. A non-blocking step's failure is stored as a warning and
                // never raises the screen.
                if (step.IsFailure)
                {
                    return true;
                }
            }
            return false;
        }
    }
    
    /// <summary>
    /// completely lock and hide the mouse on device - mouse visible in editor
    /// </summary>
    public static void lockCursor()
    {
        // Editor and non-release builds keep the cursor free.
        if (Application.isEditor)
        {
            return;
        }
        if (!TiniesStatics.IsRelease)
        {
            return;
        }
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
