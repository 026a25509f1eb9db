/*
 * Base for text labels whose text a subclass supplies through solveLabel. The label is filled and
 * shown once startup settles. When timeOnScreen is positive it hides itself after that many
 * seconds. It joins iUiFilterable.list on start and leaves it on destroy. With filterInRelease
 * set, outside debug it starts hidden and its text stays blank.
 */
using System.Collections;
using DalteLix.UIComponent;
using UnityEngine;
using TMPro;

public abstract class UiLabelTemp : MonoBehaviour, iUiFilterable {
    [SerializeField] private bool filterInRelease;
    [SerializeField] private TextMeshProUGUI label;
    [SerializeField] private float timeOnScreen;
    private float timer;

    protected abstract string solveLabel();

    void Awake() {
        label.SetText(string.Empty);
        if ( filterInRelease && !TiniesStatics.IsDebug ) { hide(); }
    }

    IEnumerator Start() {
        // Waits for a frame shorter than one second, so a long loading frame cannot eat the whole
        // timer.
        yield return new WaitUntil(()=>Time.deltaTime<1f);
        updateLabel();
        iUiFilterable.list.Add(this);
        call();
    }

    public void call () {
        // A zero or negative timeOnScreen leaves the timer alone, so the label stays until hide is
        // called.
        if ( timeOnScreen > 0f ) { timer = timeOnScreen; }
        gameObject.SetActive(true);
    }

    void OnDestroy() {
        iUiFilterable.list.Remove(this);
    }

    /// <summary>
    /// Update runs only while the object is active, so the countdown stops once it is hidden.
    /// </summary>
    void Update() {
        if ( timer > 0f ) {
            timer -= Time.deltaTime;
            if ( timer <= 0f ) {
                hide();
            }
        }
    }

    [ContextMenu("apply to textfield")]
    private void cmApply () {
        updateLabel();
    }

    private void updateLabel() {
        if ( label == null ) { return; }
        if ( filterInRelease && !TiniesStatics.IsDebug ) {
            label.SetText(string.Empty);
            return;
        }

        string solvedLabel = solveLabel();
        label.SetText(solvedLabel);
    }

    public bool isVisible() {
        return gameObject.activeSelf;
    }

    public void show() {
        updateLabel();
        gameObject.SetActive(true);
    }
    public void hide() {
        gameObject.SetActive(false);
    }
}
