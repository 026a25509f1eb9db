// Stand-in of the Cinemachine package (2.x, namespace Cinemachine), written for this project:
// virtual cameras keep their lens, priority and follow target; a brain makes the enabled one of
// highest priority (the latest enabled on a tie) live, raises its activation event when that
// changes, and puts its own camera where the live one is.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Cinemachine
{
	public interface ICinemachineCamera
	{
		string Name { get; }
		int Priority { get; set; }
		GameObject VirtualCameraGameObject { get; }
		bool IsValid { get; }
	}

	public struct LensSettings
	{
		public float FieldOfView;
		public float OrthographicSize;
		public float NearClipPlane;
		public float FarClipPlane;

		public static LensSettings Default => new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
	}

	public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
	{
		static int activations;
		internal static readonly List<CinemachineVirtualCameraBase> active = new List<CinemachineVirtualCameraBase>();
		internal int activatedAt;

		public int m_Priority = 10;

		public string Name => name;
		public int Priority { get => m_Priority; set => m_Priority = value; }
		public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
		public bool IsValid => this != null;

		protected virtual void OnEnable()
		{
			activatedAt = ++activations;
			if (!active.Contains(this)) active.Add(this);
		}

		protected virtual void OnDisable() => active.Remove(this);
	}

	public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
	{
		public LensSettings m_Lens = LensSettings.Default;
		public Transform m_Follow;
		public Transform m_LookAt;

		public Transform Follow { get => m_Follow; set => m_Follow = value; }
		public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
	}

	public class CinemachineBrain : MonoBehaviour
	{
		/// <summary>Raised with the camera that goes live, then the one it replaces (null at first).</summary>
		public class VcamActivatedEvent : UnityEvent<ICinemachineCamera, ICinemachineCamera> { }

		public VcamActivatedEvent m_CameraActivatedEvent = new VcamActivatedEvent();

		public ICinemachineCamera ActiveVirtualCamera { get; private set; }
		public Camera OutputCamera => GetComponent<Camera>();

		void LateUpdate()
		{
			CinemachineVirtualCameraBase live = null;
			foreach (var v in CinemachineVirtualCameraBase.active)
				if (v != null && v.isActiveAndEnabled && (live == null || v.m_Priority > live.m_Priority || (v.m_Priority == live.m_Priority && v.activatedAt > live.activatedAt)))
					live = v;
			if (live == null) return;

			if (!ReferenceEquals(live, ActiveVirtualCamera)) {
				var previous = ActiveVirtualCamera;
				ActiveVirtualCamera = live;
				m_CameraActivatedEvent.Invoke(live, previous);
			}

			transform.SetPositionAndRotation(live.transform.position, live.transform.rotation);
			var cam = OutputCamera;
			if (cam != null && live is CinemachineVirtualCamera vcam) {
				cam.fieldOfView = vcam.m_Lens.FieldOfView;
				cam.orthographicSize = vcam.m_Lens.OrthographicSize;
				cam.nearClipPlane = vcam.m_Lens.NearClipPlane;
				cam.farClipPlane = vcam.m_Lens.FarClipPlane;
			}
		}
	}
}
