using UnityEngine;
using UnityEngine.InputSystem;

namespace debugor {
// USAGE : add to display touch reset
//		mods.Add(new ModuleTapScreen(this, new Vector2(0f, 0f), new Vector2(.25f, .25f)));		// bottom left
public class ModuleTapScreen : DebugLayerModule
{
	private int cnt;
	
	// max duration between 2 clicks ( reset cnt )
	private float timer;
	private const float timeoutTime = 1f;

	private const int default_max_taps = 5;

	/// <summary>
	/// Zone in normalized screen coordinates 0..1, origin bottom-left like the pointer position.
	/// </summary>
	Bounds zone;
	int maxClick = default_max_taps;
	public ModuleTapScreen(DebugLayer layer, Vector2 bottomLeft, Vector2 topRight, int tapCount = default_max_taps) : base(layer) {
		zone = new Bounds();
		zone.SetMinMax(bottomLeft, topRight);
		overrideTapCount(tapCount);
	}
	public void overrideTapCount(int maxClick) { this.maxClick = maxClick; }
	protected override void updateModule() {
		base.updateModule();
		// test pointer hit inside desired zone
		if (tapThisFrame())
		{
			var pos = tapScreenPosition();
			// Tap (100,50) on 1920x1080 -> (0.052, 0.046), inside the (0,0)-(.25,.25) zone.
			pos.x /=  1f * Screen.width; pos.y /= 1f * Screen.height; // relative to screen ratio
			// Strict comparisons, so taps on the zone edge don't count.
			bool hit = pos.x > zone.min.x &&  pos.x < zone.max.x && pos.y > zone.min.y && pos.y < zone.max.y;
			if (hit)
			{
				///////////
				// count
				cnt++;
				// Each hit restarts the 1 s window, so taps must come less than a second apart.
				timer = timeoutTime;
				if (cnt >= maxClick)
				{
					Debug.Log($"{GetType()} +tap +toggle");
					// Focuses this layer through the view, which hides the other tabs.
					layer.queryVisibility(true);
					// reset counter
					cnt = 0;
				} else {
					Debug.Log($"{GetType()} +tap {cnt}/{maxClick}");
				}
			}
		}

		// reset count by timeout
		if (cnt > 0 && timer > 0f) {
			timer -= Time.deltaTime;
			if (timer <= 0f) { cnt = 0; Debug.Log("DebugTap :: timeout reset count"); }
		}
	}

	/// <summary>
	/// Virtual so another input, such as touch, can replace the mouse.
	/// </summary>
	public virtual bool tapThisFrame() {
				return Mouse.current.leftButton.wasReleasedThisFrame;
	}

	public virtual Vector2 tapScreenPosition() {
				return Mouse.current.position.ReadValue();
	}

	public void drawGizmos() {
		Debug.Log(zone);
		var min = zone.min;
		var max = zone.max;

		// Converts back to screen px. Debug.DrawLine draws in world space for 3 s.
		min.x *= Screen.width;
		min.y *= Screen.height;
		max.x *= Screen.width;
		max.y *= Screen.height;
		Debug.DrawLine(min,max,Color.yellow, 3f);
	}
}

}
