using debugor;
using UnityEngine;

public class DebugFpsCounter : DebugLayer {

	public static DebugFpsCounter instance;

	private float accum;   // FPS accumulated over the interval
	private int frames;    // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private float fps; // Average fps of the last interval

    string[] numbers;
    const string label_neg = "NeG";

    float updateInterval = 0.5f;

    protected override string GetTabDescription() => "fps counter";

    public DebugFpsCounter() {
        instance = this;
        // Strings 0 to 499 are built once so the label allocates nothing per frame.
        numbers = new string[500];
        for(int i=0; i < numbers.Length; i++) {
            numbers[i] = i.ToString();
        }
        timeleft = updateInterval;
        mods.Add(new debugor.ModuleTapScreen(this, new Vector2(0,0.75f), new Vector2(0.25f,1),2));
	}

	public override string getTabName() {
		return "fps counter";
	}

	public override void updateTab() {
		base.updateTab();

		// Interval ended - update GUI text and start new interval
        timeleft -= Time.unscaledDeltaTime;
		// Each frame adds its real rate, whatever the timeScale; 30 frames at 1/60 s sum to 1800,
		// averaging 60.
		accum += 1f/Time.unscaledDeltaTime;
		++frames;

        // The average is published every half second, then the interval restarts.
        if (timeleft <= 0.0) {
            fps = accum / frames;
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    protected override void drawContent() {
        base.drawContent();
        guiPosition.y = debugor.DebugorDrawHelper.VirtualScreen.y - 30;
        drawLabel(solveFpsLabel(), 300, 20);
    }

    protected override DebugGuiLog solveOutput(DebugGuiLog gui) {
        base.solveOutput(gui);
        gui.Statics.clear();
        gui.Statics.append(solveFpsLabel());
        return gui;
    }

    private string solveFpsLabel() {
        int ind = Mathf.FloorToInt(fps);
        // Rates of 500 and above show as 499.
        if (ind >= numbers.Length) {
            return numbers[numbers.Length - 1];
        } else if (ind < 0) {
            return label_neg;
        }
        return numbers[ind];
    }
}
