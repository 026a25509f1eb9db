/*
 * Keeps the map cameras on only while the map is open. On opening it enables them and pushes
 * cameraStack onto the main URP camera's stack. On closure it undoes both, driven by the map's
 * opening and closure events.
 */
using DalteLix.Map;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class MapCameraActivator : TiniesObject
{
	[SerializeField] private Camera[] cameras;
	[SerializeField] private Camera cameraStack;
	UniversalAdditionalCameraData mainCameraData;

	protected override void build()
	{
		base.build();
		foreach (var camera in cameras)
		{
			camera.enabled = false;
		}
	}

	protected override void setupInternal()
	{
		base.setupInternal();
		Map.instance.opening += OnMapOpening;
		Map.instance.closure += OnMapClosure;
	}

	protected override void onDestroy()
	{
		base.onDestroy();
		Map.instance.opening -= OnMapOpening;
		Map.instance.closure -= OnMapClosure;
	}

	void OnMapOpening()
	{
		foreach (var camera in cameras)
		{
			camera.enabled = true;
		}

		TiniesCameraMgr.eye?.onMapActivity(true);

		if (null == mainCameraData)
		{
			// The main camera data is resolved on the first opening and cached for later openings
			// and closures.
			mainCameraData = SingletonMono<CameraResourcesLocator>.instance.mainCamera.GetUniversalAdditionalCameraData();
		}

		mainCameraData?.cameraStack.Add(cameraStack);
	}

	void OnMapClosure()
	{
		TiniesCameraMgr.eye?.onMapActivity(false);
		// If the map closes before it has ever opened, mainCameraData is still null and nothing is
		// removed from the stack.
		mainCameraData?.cameraStack.Remove(cameraStack);

		foreach (var camera in cameras)
		{
			camera.enabled = false;
		}
	}
}
